/*
 * Drives MoveSmooth with synthetic VirtualTouch touches and steps it by hand through MoveLoop. It
 * checks where the ghost settles, the callbacks raised and the clamp to the view. It also checks
 * MoveToTransform jumping to a transform found by name or passed in. TryMove sets a goal from a
 * touch, and each MoveLoop carries the ghost part of the way there.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MoveSmoothTests : SceneTest {
    private readonly Transform ghost = new GameObject("Ghost").transform;

    /// <summary>
    /// Only the position is set on the touch, and every other field keeps its default.
    /// </summary>
    private static VirtualTouch.VTouch Touch(float x, float y) {
        VirtualTouch.VTouch touch = new VirtualTouch.VTouch();
        touch.position = new Vector2(x, y);
        return touch;
    }

    [Fact]
    public void EasesTowardATouchLiftedAboveTheFinger() {
        MoveSmooth moveSmooth = new MoveSmooth(ghost, 5f, 0.1f, 1f, 1f);
        List<Vector3> deltas = new List<Vector3>();
        int closeEnough = 0;
        moveSmooth.OnMovedDelta = delta => deltas.Add(delta);
        moveSmooth.OnDestinationKindOfReached = () => closeEnough++;
        // The expected lift is 160 / 768 × 5 / 2 ≈ 0.521, which GetScreenAndHeightRelativeOffset
        // must return for these constructor arguments.
        float lift = 160f / 768f * 5f / 2f;
        Assert.Equal(lift, moveSmooth.GetScreenAndHeightRelativeOffset(), 4);

        Assert.True(moveSmooth.TryMove(Touch(768f, 384f)));
        moveSmooth.MoveLoop();
        // After one loop the ghost has moved to positive x while the reported delta has negative
        // x.
        Assert.True(deltas[0].x < 0f && ghost.position.x > 0f);
        Assert.Equal(0, closeEnough);
        for (int i = 0; i < 200; i++) {
            moveSmooth.MoveLoop();
        }

        // Two hundred loops must reach the goal exactly, at x = 10/3 and y equal to the lift.
        // OnDestinationKindOfReached must have fired at least once by then.
        Assert.Equal(new Vector3(10f / 3f, lift, 0f), ghost.position);
        Assert.True(closeEnough > 0);
    }

    [Fact]
    public void KeepsInsideTheViewReportsFacingChangesAndCanBeRefused() {
        MoveSmooth moveSmooth = new MoveSmooth(ghost, 5f, 0.1f, 0f, 0f);
        List<MoveSmooth.HorizontalDirection> facings = new List<MoveSmooth.HorizontalDirection>();
        moveSmooth.ChangedHorizontalDirectionDelegate = facing => facings.Add(facing);
        moveSmooth.SetMaxX(2f);

        // All three touches arrive before any step, so only the last goal decides the end
        // position. The facing callback reports LEFT then RIGHT. The ghost ends at x = 2, clamped
        // by SetMaxX, and at y = -5.
        moveSmooth.TryMove(Touch(-500f, 2000f));
        moveSmooth.TryMove(Touch(0f, 384f));
        moveSmooth.TryMove(Touch(5000f, -100f));
        for (int i = 0; i < 200; i++) {
            moveSmooth.MoveLoop();
        }
        Assert.Equal(new[] { MoveSmooth.HorizontalDirection.LEFT, MoveSmooth.HorizontalDirection.RIGHT }, facings);
        Assert.Equal(new Vector3(2f, -5f, 0f), ghost.position);

        moveSmooth.movementAllowed = false;
        // With movementAllowed cleared, TryMove refuses and MoveLoop leaves the ghost where it
        // stood.
        Assert.False(moveSmooth.TryMove(Touch(0f, 384f)));
        moveSmooth.MoveLoop();
        Assert.Equal(new Vector3(2f, -5f, 0f), ghost.position);
    }

    [Fact]
    public void JumpsToANamedOrGivenTransform() {
        Transform spot = new GameObject("Bed Spot").transform;
        spot.position = new Vector3(3f, -2f, 0f);
        ghost.position = new Vector3(0f, 0f, -1f);
        MoveSmooth moveSmooth = new MoveSmooth(ghost, 5f, 0.1f, 1f, 1f);
        MoveToTransform direct = new MoveToTransform(ghost);

        // An unknown name leaves the ghost untouched. A known name moves it onto the spot, z
        // included.
        direct.MoveToTransformOfName("Nowhere");
        Assert.Equal(new Vector3(0f, 0f, -1f), ghost.position);
        direct.MoveToTransformOfName("Bed Spot");
        Assert.Equal(spot.position, ghost.position);

        ghost.position = new Vector3(0f, 0f, -1f);
        // Given a MoveSmooth, the jump goes through it: one MoveLoop reaches the spot's x and y
        // but keeps the ghost's z of -1.
        new MoveToTransform(ghost, moveSmooth).MoveToGivenTransform(spot);
        moveSmooth.MoveLoop();
        Assert.Equal(new Vector3(3f, -2f, -1f), ghost.position);
    }
}
