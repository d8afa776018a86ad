using StandIn;
using UnityEngine;

/// <summary>
/// The program's start, standing in for the engine loading the first scene: it makes the scene's
/// root objects from their prefabs under Resources/Scene (their scripts wake as in the scene) and
/// runs the player loop with the device's input. `--pc` starts the PC teaching client's scene.
/// </summary>
public static class GameStart
{
    public static readonly string[] SceneRoots = { "GameManager" };

    public static void Main(string[] args)
    {
        Boot(System.Array.IndexOf(args, "--pc") >= 0);
        Device.Run();
    }

    public static void Boot(bool pc)
    {
        Engine.Reset();
        foreach (string name in SceneRoots)
        {
            GameObject root = Object.Instantiate(Resources.Load<GameObject>("Scene/" + name));
            root.name = name;
        }
        CGameManager.instance.isH5 = pc;
    }
}
