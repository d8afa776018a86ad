using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

/// <summary>
/// The program's start, standing in for the engine loading the first scene: it makes the scene's
/// root objects from their prefabs under Resources/Scene (their scripts wake as in the scene) and
/// runs the player loop with the device's input. `--pc` starts the PC teaching client's scene;
/// `--scene NAME[,NAME]` adds the prefabs Resources/Scene/NAME as roots, as a developer plays a
/// scene of their own in the editor (Tools: the editor tools and debug scripts; LocalTest: the
/// local lesson test).
/// </summary>
public static class GameStart
{
    public static readonly string[] SceneRoots = { "GameManager" };

    /// <summary>
    /// The PC teaching client's scene adds the browser portal and the video player.
    /// </summary>
    public static readonly string[] PcSceneRoots = { "Main_H5_win", "VideoPlayer" };

    public static void Main(string[] args)
    {
        int scene = System.Array.IndexOf(args, "--scene");
        Boot(System.Array.IndexOf(args, "--pc") >= 0, scene >= 0 ? args[scene + 1].Split(',') : new string[0]);
        Device.Run();
    }

    public static void Boot(bool pc, params string[] scenes)
    {
        Engine.Reset();
        var roots = new Dictionary<string, GameObject>();
        foreach (string name in (pc ? SceneRoots.Concat(PcSceneRoots) : SceneRoots).Concat(scenes))
        {
            GameObject root = Object.Instantiate(Resources.Load<GameObject>("Scene/" + name));
            root.name = name;
            roots[name] = root;
        }
        CGameManager.instance.isH5 = pc;
        if (pc)
        {
            // The scene's reference from the portal to the video player in the other root.
            roots["Main_H5_win"].GetComponent<Main_H5_win>().videoCtrl_ = roots["VideoPlayer"].GetComponentInChildren<VCRX>(true);
        }
    }
}
