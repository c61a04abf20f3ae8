// The start: what the engine does when the game is launched. It registers the scenes, prefabs, art
// placeholders, layers and animation events, loads the first scene and plays.
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Boot.Register();
        Player.Load("Login");
        Player.Play();
    }
}
