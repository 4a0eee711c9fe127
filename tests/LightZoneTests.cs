/*
 * Checks that a light zone broadcasts "Ghost Spotted" on each frame while a ghost stands inside
 * the zone's 2 by 2 collider. The ghost carries a renderer, a collider and a GhostContainer. The
 * tests also check that timed and untimed inactivation silence the zone. Broadcasts are collected
 * through Listen and counted per Run window.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LightZoneTests : SceneTest {
    private readonly Transform ghost;
    private readonly VictimLightAnimatorContainer zone;
    /// <summary>
    /// Subscribed at construction, before any frame runs, so every broadcast during the test is
    /// captured.
    /// </summary>
    private readonly List<string> spotted = Listen("Ghost Spotted");

    public LightZoneTests() {
        GameObject ghostObject = new GameObject("Ghost");
        ghostObject.AddComponent<Renderer>();
        ghostObject.AddComponent<Collider2D>();
        ghostObject.AddComponent<GhostContainer>();
        ghost = ghostObject.transform;
        GameObject light = new GameObject("Lamp Light");
        light.AddComponent<Collider2D>().size = new Vector2(2f, 2f);
        zone = light.AddComponent<VictimLightAnimatorContainer>();
    }

    /// <summary>
    /// Clears first so the count covers only this window. Run steps seconds × 60 frames.
    /// </summary>
    private int SpottedDuring(float seconds) {
        spotted.Clear();
        Run(seconds);
        return spotted.Count;
    }

    [Fact]
    public void SpotsTheGhostEachFrameWhileInsideAndActive() {
        ghost.position = new Vector3(5f, 0f, 0f);
        Assert.Equal(0, SpottedDuring(0.5f));

        ghost.position = new Vector3(1f, 0.5f, 0f);
        // 0.5 s is 30 frames, so the expected 30 means one report per frame.
        Assert.Equal(30, SpottedDuring(0.5f));

        zone.InactivateForSeconds(1f);
        // During a one-second pause there are no reports for 0.9 s, and reports resume within the
        // next 0.2 s.
        Assert.Equal(0, SpottedDuring(0.9f));
        Assert.NotEqual(0, SpottedDuring(0.2f));

        zone.Inactivate();
        Assert.Equal(0, SpottedDuring(2f));
        zone.Activate();
        // 0.1 s is 6 frames, and reporting picks up on the first frame after Activate.
        Assert.Equal(6, SpottedDuring(0.1f));
    }

    [Fact]
    public void LeavingStopsTheReportsAndASecondPauseRestartsTheTimer() {
        ghost.position = Vector3.zero;
        Run(0.1f);
        ghost.position = new Vector3(0f, 3f, 0f);
        Assert.Equal(0, SpottedDuring(0.5f));

        ghost.position = Vector3.zero;
        zone.InactivateForSeconds(1f);
        Run(0.6f);
        // The pause is restarted after 0.6 s, when the first pause had 0.4 s left. Silence must
        // still last 0.9 s, so the timer starts over rather than keeping the old end.
        zone.InactivateForSeconds(1f);
        Assert.Equal(0, SpottedDuring(0.9f));
        Assert.NotEqual(0, SpottedDuring(0.2f));
    }
}
