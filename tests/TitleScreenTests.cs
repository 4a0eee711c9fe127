/*
 * Drives the title scene from TitleScene.Build through the loader and ghost intro, the fade and UI
 * messages, and the victims' chase loop. It also checks what the start button does before and
 * after the scare. Run reports each clip an animator switches to after the call begins, and Listen
 * collects broadcast names. Tests therefore compare exact sequences of clips and messages over
 * stepped time.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TitleScreenTests : SceneTest {
    [Fact]
    public void IntroLoadsFadesThenLoopsTheChase() {
        TitleScene scene = TitleScene.Build();
        List<string> heard = Listen("For Parents Fade In", "Show Cross Promo");
        float music = 0f;
        Messenger.AddListener<float>("Music Start", volume => music = volume);

        List<string> ghostClips = Run(0.2f, scene.ghostAnimator);
        // By 0.2 s the loader sits on frame 7 with its renderer hidden, and the ghost has switched
        // to its intro clip.
        Assert.Equal(7, scene.loaderAnimator.CurrentFrame);
        Assert.False(scene.loaderAnimator.renderer.enabled);
        Assert.Equal(new[] { "ghost_Intro" }, ghostClips);

        // This runs on to 12 s in total. The clip list shows the old man's idle, reaction and
        // runs, then other victims taking turns.
        List<string> victimClips = Run(11.8f, scene.victimAnimator);

        Assert.Equal(0f, scene.fadeMaterial.color.a);
        Assert.Equal(new[] { "For Parents Fade In", "Show Cross Promo" }, heard);
        // The "Music Start" listener stores the volume it was sent.
        Assert.Equal(0.25f, music);
        Assert.Equal(0f, scene.intro.playButtonTransform.position.x);
        Assert.Equal(0f, scene.intro.logoTransform.position.x);
        Assert.Equal(new[] { "oldman_Idle_2", "oldman_Reaction_1", "oldman_RunningLeft", "oldman_RunningRight", "woman_RunningRight", "twins_RunningLeft", "boy_RunningRight", "oldman_RunningRight" }, victimClips);
    }

    [Fact]
    public void PlaySendsTheGhostToItsSpotAndEndsTheChaseAfterItsStep() {
        TitleScene scene = TitleScene.Build();
        Run(11f);
        List<string> heard = Listen("For Parents Fade Out", "Hide Cross Promo");

        // At 11 s the press switches the ghost to ghost_Boo at once, before any frame.
        Messenger.Broadcast("StartButtonPressed");
        Assert.Equal("ghost_Boo", scene.ghostAnimator.Animation.name);
        List<string> clips = Run(5f, scene.victimAnimator, scene.ghostAnimator);

        Assert.Equal(new[] { "For Parents Fade Out", "Hide Cross Promo" }, heard);
        // Neither animator changes clip over 5 s, and the ghost ends exactly on its goal spot at
        // scale 1.5.
        Assert.Empty(clips);
        Assert.Equal(scene.intro.ghostGoalSpot.position, scene.intro.introGhostTransform.position);
        Assert.Equal(1.5f, scene.intro.introGhostTransform.localScale.x);
    }

    [Fact]
    public void PlayBeforeTheScareMakesTheOldManRunLeftOnce() {
        TitleScene scene = TitleScene.Build();
        Run(3f);
        float startX = scene.intro.transform.position.x;

        Messenger.Broadcast("StartButtonPressed");
        // At 3 s the press makes the old man run left straight away. He keeps that clip for 8 s
        // while the intro moves more than 8 units left.
        Assert.Equal("oldman_RunningLeft", scene.victimAnimator.Animation.name);
        List<string> clips = Run(8f, scene.victimAnimator);

        Assert.Empty(clips);
        Assert.True(scene.intro.transform.position.x < startX - 8f);
    }

    [Fact]
    public void DisabledIntroNoLongerHearsPlay() {
        TitleScene scene = TitleScene.Build();
        Run(3f);

        // After the intro component is disabled, the button press has no effect: there is no
        // ghost_Boo and the ghost stays off its goal spot.
        scene.intro.enabled = false;
        Messenger.Broadcast("StartButtonPressed");
        List<string> clips = Run(1f, scene.ghostAnimator);

        Assert.DoesNotContain("ghost_Boo", clips);
        Assert.NotEqual(scene.intro.ghostGoalSpot.position, scene.intro.introGhostTransform.position);
    }

    [Fact]
    public void LowMemoryDeviceAsksForTheLowMemClips() {
        string lowMemClip = Path.Combine(System.AppContext.BaseDirectory, "Resources", "oldman_Idle_2_LowMem.asset");
        // An empty asset file named with the _LowMem suffix gives the low-memory lookup a clip to
        // find.
        File.WriteAllText(lowMemClip, "");
        try {
            RoomsHandler.isLowMemoryDevice = true;
            TitleScene scene = TitleScene.Build();

            Assert.Equal(new[] { "oldman_Idle_2_LowMem" }, Run(5f, scene.victimAnimator));
        } finally {
            // The file is deleted even when the test fails, so no other test loads the low-memory
            // clip.
            File.Delete(lowMemClip);
        }
    }
}
