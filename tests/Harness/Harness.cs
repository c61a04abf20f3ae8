// Tests and tries begin behind the signature check: the first scene is loaded as the start does, its
// VerifyApp object is deactivated before its Start, and the player then reads typed commands.
using UnityEngine;

public static class Harness
{
    public static void Main()
    {
        Boot.Register();
        Player.Load("Login");
        GameObject.Find("VerifyApp").SetActive(false);
        Player.Play();
    }
}
