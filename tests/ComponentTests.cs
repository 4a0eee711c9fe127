/*
 * Exercises small per-object behaviours on a "Victim" transform made fresh for each test: a
 * looping step sound whose volume and pitch follow movement, an on/off flag, eased scaling toward
 * a goal, scale chosen from height against a tagged floor edge, and the victim lookup tables. Each
 * test builds its objects with constructors, then drives them by calling their update methods or
 * stepping the player loop. It then checks transform or audio values.
 */
using UnityEngine;
using Xunit;

public class ComponentTests : SceneTest {
    /// <summary>
    /// xUnit builds a new instance for each fact, so scale and position changes never carry over
    /// between facts.
    /// </summary>
    private readonly Transform victim = new GameObject("Victim").transform;

    [Fact]
    public void MovementSoundFadesTowardTheSpeedInsideItsRanges() {
        AudioSource steps = victim.gameObject.AddComponent<AudioSource>();
        steps.volume = 0f;
        // The expected end values 0.8 and 1.5 are the upper ends of the two Vector2 ranges, 0..0.8
        // and 0.5..1.5. Construction alone must start the source playing and looping.
        MovementSound sound = new MovementSound(victim, 1f, 1f, new Vector2(0f, 0.8f), new Vector2(0.5f, 1.5f), 10f, steps);
        Assert.True(steps.isPlaying && steps.loop);

        // One 0.1 s step runs before the first MoveSound. From volume 0, this velocity is expected
        // to give volume 0.1 and pitch 0.9.
        PlayerLoop.Step(0.1f);
        sound.MoveSound(new Vector3(0.05f, 3f, 0f));
        Assert.Equal(0.1f, steps.volume, 4);
        Assert.Equal(0.9f, steps.pitch, 4);

        // Twenty calls with this velocity must pin both values at the top of their ranges, 0.8 and
        // 1.5, exactly.
        for (int i = 0; i < 20; i++) {
            sound.MoveSound(new Vector3(-1f, 0f, 0f));
        }
        Assert.Equal(0.8f, steps.volume);
        Assert.Equal(1.5f, steps.pitch);
    }

    [Fact]
    public void OnOffStateSwitches() {
        OnOffState state = new OnOffState();
        // SwitchState returns the new state, and the first switch on a fresh OnOffState yields
        // true.
        Assert.True(state.SwitchState());
        Assert.True(state.IsTurnedOn());
        state.SetTurnedOn(false);
        Assert.False(state.IsTurnedOn());
    }

    [Fact]
    public void ScaleOnTouchEasesTowardTheGoal() {
        ScaleOnTouch scaleOnTouch = new ScaleOnTouch(victim, 10f);
        scaleOnTouch.SetScale(new Vector3(2f, 2f, 2f));
        // One loop with rate 10 takes scale x from 1 to 1.2 toward the goal of 2. A hundred more
        // loops must land on the goal exactly, not just near it.
        scaleOnTouch.ScaleLoop();
        Assert.Equal(1.2f, victim.localScale.x, 4);
        for (int i = 0; i < 100; i++) {
            scaleOnTouch.ScaleLoop();
        }
        Assert.Equal(new Vector3(2f, 2f, 2f), victim.localScale);
    }

    [Fact]
    public void ScaleFromHeightRunsFromTheFloorEdgeToTheViewBottom() {
        GameObject edge = new GameObject("Floor Edge");
        // SetScaleFromHeight looks the edge up by this tag, so the tag has to be set before
        // SetScale runs.
        edge.tag = "FloorEdge";
        edge.transform.position = new Vector3(0f, 1f, 0f);
        SetScaleFromHeight scaleFromHeight = new SetScaleFromHeight(victim, new Vector2(0.5f, 1.5f));

        victim.position = new Vector3(0f, 1f, 0f);
        // At the edge height y = 1 the scale is the low end, 0.5. At y = -5 it is the high end,
        // 1.5.
        scaleFromHeight.SetScale();
        Assert.Equal(0.5f, victim.localScale.x, 4);
        victim.position = new Vector3(0f, -5f, 0f);
        scaleFromHeight.SetScale();
        Assert.Equal(1.5f, victim.localScale.x, 4);
    }

    [Fact]
    public void ScaleFromHeightUsesTheViewTopUntilARoomWithAnEdge() {
        SetScaleFromHeight scaleFromHeight = new SetScaleFromHeight(victim, new Vector2(0.5f, 1.5f));
        victim.position = new Vector3(0f, 5f, 0f);
        // With no tagged edge in the scene, y = 5 still gives the low end, 0.5.
        scaleFromHeight.SetScale();
        Assert.Equal(0.5f, victim.localScale.x, 4);

        GameObject edge = new GameObject("Floor Edge");
        edge.tag = "FloorEdge";
        edge.transform.position = new Vector3(0f, -1f, 0f);
        // Once a CRoom exists and an edge sits at y = -1, standing at that edge's height gives 0.5
        // again.
        new GameObject("Kitchen").AddComponent<CRoom>();
        victim.position = new Vector3(0f, -1f, 0f);
        scaleFromHeight.SetScale();
        Assert.Equal(0.5f, victim.localScale.x, 4);
    }

    [Fact]
    public void EveryVictimHasAnEntryInEveryTable() {
        // victimNames is an instance field while the tables are static, and each name must be a
        // key in all six tables.
        foreach (string name in new VictimMetaData().victimNames) {
            Assert.True(VictimMetaData.walkSpeedXDictionary.ContainsKey(name) && VictimMetaData.walkSpeedYDictionary.ContainsKey(name));
            Assert.True(VictimMetaData.runSpeedXDictionary.ContainsKey(name) && VictimMetaData.runSpeedYDictionary.ContainsKey(name));
            Assert.True(VictimMetaData.bigScareAmounts.ContainsKey(name) && VictimMetaData.specialAnims.ContainsKey(name));
        }
        Assert.Contains("Breathing", VictimMetaData.animationNames);
        Assert.Contains("BedLoop", VictimMetaData.bedRoomAnimationNames);
    }
}
