using UnityEngine;

/// <summary>The registrations the engine holds before the first scene: scene setups, assets, layers, clips.</summary>
public static partial class Boot
{
    public static void Register()
    {
    }
}
