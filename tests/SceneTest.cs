using System.Collections.Generic;
using SagoEngine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a stand-in scene at time 0 that holds only a main camera, as every scene of
/// the game does (listeners left by earlier tests, such as SetScaleFromHeight's, read it), on a
/// device that is not low on memory.
/// </summary>
public abstract class SceneTest {
    protected SceneTest() {
        PlayerLoop.Clear();
        RoomsHandler.isLowMemoryDevice = false;
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    /// <summary>
    /// Steps frames for that long and returns, in order, each clip that a watched animator took.
    /// </summary>
    protected static List<string> Run(float seconds, params MeshAnimator[] watched) {
        List<string> clips = new List<string>();
        MeshAnimationAsset[] last = System.Array.ConvertAll(watched, animator => animator.Animation);
        for (int frame = 0; frame < seconds * 60f; frame++) {
            PlayerLoop.Step(Program.FrameTime);
            for (int i = 0; i < watched.Length; i++) {
                if (watched[i].Animation != last[i]) {
                    last[i] = watched[i].Animation;
                    clips.Add(last[i].name);
                }
            }
        }
        return clips;
    }

    protected static List<string> Listen(params string[] messages) {
        List<string> heard = new List<string>();
        foreach (string message in messages) {
            string name = message;
            Messenger.AddListener(name, () => heard.Add(name));
        }
        return heard;
    }
}
