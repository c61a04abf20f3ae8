// Tests and tries begin behind the signature check: the first scene is loaded as the start does, its
// VerifyApp object is deactivated before its Start, and the player then reads typed commands.
// GAME_SCENE then opens another scene at once, as a developer opens one in the editor (the pool examples);
// GAME_TOOLS adds developer tools to scenes as a developer adds them: "Type+Type@Scene,..." puts a new object
// holding those components into that scene (default Login) each time it loads.
using System;
using System.Linq;
using UnityEngine;

public static class Harness
{
    public static void Main()
    {
        Boot.Register();
        foreach (string tool in (Environment.GetEnvironmentVariable("GAME_TOOLS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] at = tool.Split('@');
            string scene = at.Length > 1 ? at[1] : "Login";
            Type[] types = at[0].Split('+').Select(n => new[] { typeof(Boot).Assembly, typeof(GameObject).Assembly }
                .SelectMany(a => a.GetTypes()).First(t => t.Name == n && typeof(Component).IsAssignableFrom(t))).ToArray();
            Action setup = Player.Scenes[scene];
            Player.Scenes[scene] = () =>
            {
                setup();
                var go = new GameObject(types.Last().Name);
                foreach (Type t in types) go.AddComponent(t);
            };
        }
        Player.Load("Login");
        GameObject.Find("VerifyApp").SetActive(false);
        string open = Environment.GetEnvironmentVariable("GAME_SCENE");
        if (!string.IsNullOrEmpty(open)) Player.Load(open);
        Player.Play();
    }
}
