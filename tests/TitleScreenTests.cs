using System.Collections.Generic;
using Xunit;

public class TitleScreenTests : SceneTest {
    [Fact]
    public void IntroLoadsFadesThenLoopsTheChase() {
        TitleScene scene = TitleScene.Build();
        List<string> heard = Listen("For Parents Fade In", "Show Cross Promo");
        float music = 0f;
        Messenger.AddListener<float>("Music Start", volume => music = volume);

        List<string> ghostClips = Run(0.2f, scene.ghostAnimator);
        Assert.Equal(7, scene.loaderAnimator.CurrentFrame);
        Assert.False(scene.loaderAnimator.renderer.enabled);
        Assert.Equal(new[] { "ghost_Intro" }, ghostClips);

        List<string> victimClips = Run(11.8f, scene.victimAnimator);

        Assert.Equal(0f, scene.fadeMaterial.color.a);
        Assert.Equal(new[] { "For Parents Fade In", "Show Cross Promo" }, heard);
        Assert.Equal(0.25f, music);
        Assert.Equal(0f, scene.intro.playButtonTransform.position.x);
        Assert.Equal(0f, scene.intro.logoTransform.position.x);
        Assert.Equal(new[] { "oldman_Idle_2", "oldman_Reaction_1", "oldman_RunningLeft", "oldman_RunningRight", "woman_RunningRight", "twins_RunningLeft", "boy_RunningRight", "oldman_RunningRight" }, victimClips);
    }
}
