using System;
using SagoEngine;
using UnityEngine;

/// <summary>
/// The title scene as the editor lays it out, with inspector-like values.
/// </summary>
public class TitleScene {
    public VictimIntroAnimatorContainer intro;
    public MeshAnimator victimAnimator;
    public MeshAnimator ghostAnimator;
    public MeshAnimator loaderAnimator;
    public Material fadeMaterial;

    public static TitleScene Build() {
        TitleScene scene = new TitleScene();
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject ghost = new GameObject("Ghost");
        scene.ghostAnimator = ghost.AddComponent<MeshAnimator>();
        GhostIntroAnimatorContainer ghostIntro = ghost.AddComponent<GhostIntroAnimatorContainer>();
        ghostIntro.introAnimation = Clip("ghost_Intro");
        ghostIntro.booAnimation = Clip("ghost_Boo");
        ghostIntro.boo2Animation = Clip("ghost_Boo2");
        ghostIntro.leftAnimation = Clip("ghost_Left");
        ghostIntro.leftReversedAnimation = Clip("ghost_LeftReversed");
        ghostIntro.rightAnimation = Clip("ghost_Right");
        ghostIntro.introTime = 1.5f;

        GameObject loader = new GameObject("Loader");
        loader.AddComponent<Renderer>();
        scene.loaderAnimator = loader.AddComponent<MeshAnimator>();

        Renderer fade = new GameObject("Ghost Fade").AddComponent<Renderer>();
        scene.fadeMaterial = new Material();
        fade.sharedMaterial = scene.fadeMaterial;

        GameObject victim = new GameObject("Victim");
        victim.AddComponent<Renderer>();
        scene.victimAnimator = victim.AddComponent<MeshAnimator>();
        VictimIntroAnimatorContainer intro = victim.AddComponent<VictimIntroAnimatorContainer>();
        intro.introGhostTransform = ghost.transform;
        intro.playButtonTransform = Spot("Play Button", 7f, -3f);
        intro.logoTransform = Spot("Logo", -7f, 3f);
        intro.ghostGoalSpot = Spot("Ghost Goal Spot", 2f, -1f);
        intro.ghostStartSpot = Spot("Ghost Start Spot", 1f, -1.5f);
        intro.victimStartSpot = Spot("Victim Start Spot", -1f, -1.5f);
        intro.ghostFadeRenderer = fade;
        intro.introFadeColor = new Color(0.1f, 0.1f, 0.2f, 1f);
        intro.loaderAsset = Clip("loader");
        intro.loaderAnimator = scene.loaderAnimator;
        intro.ghostAcceleration = 2f;
        intro.firstScareDelay = 0.5f;
        intro.beforeRunDelay = 0.8f;
        intro.oldManRunLeftTime = 1.5f;
        intro.oldManRunLeftSpeed = 6f;
        intro.oldManRunRightTime = 1.2f;
        intro.oldManRunRightSpeed = 12f;
        intro.oldManRunRightGhostDelay = 0.3f;
        intro.womanRunRightTime = 1.2f;
        intro.womanRunRightSpeed = 10f;
        intro.womanRunRightGhostDelay = 0.3f;
        intro.womanRunRightY = -1f;
        intro.womanRunRightScale = 1.2f;
        intro.twinsRunningLeftTime = 1.2f;
        intro.twinsRunningLeftSpeed = 10f;
        intro.twinsRunningLeftGhostDelay = 0.3f;
        intro.twinsRunningLeftY = -0.8f;
        intro.twinsRunningLeftScale = 1.1f;
        intro.boyRunningRightTime = 1.2f;
        intro.boyRunningRightSpeed = 12f;
        intro.boyRunningRightGhostDelay = 0.3f;
        scene.intro = intro;
        return scene;
    }

    static MeshAnimationAsset Clip(string name) {
        MeshAnimationAsset clip = new MeshAnimationAsset();
        clip.name = name;
        return clip;
    }

    static Transform Spot(string name, float x, float y) {
        Transform spot = new GameObject(name).transform;
        spot.position = new Vector3(x, y, 0f);
        return spot;
    }
}

/// <summary>
/// The start: does the host's part on the stand-in engine. Plays the title screen, presses play,
/// then walks a route between two doors of a room.
/// </summary>
public static class Program {
    public const float FrameTime = 1f / 60f;

    static string victimClip;
    static string ghostClip;

    public static void Main() {
        TitleScene scene = TitleScene.Build();
        foreach (string message in new[] { "For Parents Fade In", "Show Cross Promo", "For Parents Fade Out", "Hide Cross Promo", "StartButtonPressed" }) {
            string name = message;
            Messenger.AddListener(name, () => Print("broadcast \"" + name + "\""));
        }
        Messenger.AddListener<float>("Music Start", volume => Print("broadcast \"Music Start\" " + volume));

        Run(scene, 12f);
        Print("loader at frame " + scene.loaderAnimator.CurrentFrame + ", shown: " + scene.loaderAnimator.renderer.enabled + "; ghost fade alpha " + scene.fadeMaterial.color.a);
        Print("play button at " + scene.intro.playButtonTransform.position + ", logo at " + scene.intro.logoTransform.position);
        Messenger.Broadcast("StartButtonPressed");
        Run(scene, 2f);
        Print("ghost ends at " + scene.intro.introGhostTransform.position + ", scale " + scene.intro.introGhostTransform.localScale.x);

        WalkRoute();
    }

    static void Run(TitleScene scene, float seconds) {
        for (int frame = 0; frame < seconds * 60f; frame++) {
            PlayerLoop.Step(FrameTime);
            Watch("victim", scene.victimAnimator, ref victimClip);
            Watch("ghost", scene.ghostAnimator, ref ghostClip);
        }
    }

    static void Watch(string who, MeshAnimator animator, ref string lastClip) {
        string clip = animator.Animation == null ? null : animator.Animation.name + " from frame " + animator.CurrentFrame;
        if (clip != lastClip) {
            Print(who + " plays " + clip);
            lastClip = clip;
        }
    }

    static void WalkRoute() {
        PlayerLoop.Clear();
        Console.WriteLine();
        CRoom room = new GameObject("Hallway").AddComponent<CRoom>();
        PathPoint kitchen = AddPathPoint("kitchen door", -6f, -2f, "Kitchen");
        PathPoint middle = AddPathPoint("middle", 0f, -2f, null);
        PathPoint stairs = AddPathPoint("stairs", 0f, 2f, null);
        PathPoint bedroom = AddPathPoint("bedroom door", 6f, 2f, "Bedroom");
        PathPoint window = AddPathPoint("window", 6f, -2f, null);
        kitchen.points = new[] { middle };
        middle.points = new[] { kitchen, stairs, window };
        stairs.points = new[] { middle, bedroom };
        bedroom.points = new[] { stairs };
        window.points = new[] { middle };

        PathPoint[] route = new PathFinder().GetPathAndSetDistance("Kitchen", "Bedroom");
        Print("route from Kitchen to Bedroom: " + string.Join(" -> ", Array.ConvertAll(route, p => p.name)));

        Transform oldMan = new GameObject("Old Man").transform;
        Move move = new Move(oldMan, VictimMetaData.runSpeedXDictionary["oldman"], VictimMetaData.runSpeedYDictionary["oldman"], 1f, 1f);
        move.MovingLeft = speed => Print("old man walks left at " + oldMan.position);
        move.MovingRight = speed => Print("old man walks right at " + oldMan.position);
        move.MovingUp = speed => Print("old man walks up at " + oldMan.position);
        move.MovingDown = speed => Print("old man walks down at " + oldMan.position);
        move.ReachedFinalPathPoint = () => {
            Print("old man reached the final point at " + oldMan.position);
            move.StopMoving();
        };
        room.StartCoroutine(move.DoPathMove(0f, route));
        while (move.IsMoving()) {
            PlayerLoop.Step(FrameTime);
        }
    }

    public static PathPoint AddPathPoint(string name, float x, float y, string doorTo) {
        GameObject pointObject = new GameObject(name);
        pointObject.transform.position = new Vector3(x, y, 0f);
        PathPoint point = pointObject.AddComponent<PathPoint>();
        if (doorTo != null) {
            point.myDoor = new GameObject(doorTo + " Door").AddComponent<Door>();
            point.myDoor.levelToLoad = doorTo;
        }
        return point;
    }

    static void Print(string text) {
        Console.WriteLine("{0,6:F2}s  {1}", Time.time, text);
    }
}
