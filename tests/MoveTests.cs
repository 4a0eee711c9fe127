/*
 * Checks Move's coroutines that walk a transform axis by axis. DoMove walks to a list of points.
 * DoPathMove follows PathPoint routes that can start part way by a time base, pause at panting
 * points and keep walking past the end until stopped. The coroutines run on a Container host and
 * frames are stepped with Run. Walker logs each direction and arrival delegate to one shared list,
 * so tests compare the exact order of events.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MoveTests : SceneTest {
    /// <summary>
    /// Coroutines need a component to run on, and this Container only hosts them.
    /// </summary>
    private readonly Container host = new GameObject("Room").AddComponent<Container>();
    private readonly Transform walker = new GameObject("Victim").transform;
    private readonly List<string> events = new List<string>();

    /// <summary>
    /// Logs a word for each direction callback, ignoring the speed, and logs the arrival callbacks
    /// with their point.
    /// </summary>
    private Move Walker(Move move) {
        move.MovingLeft = speed => events.Add("left");
        move.MovingRight = speed => events.Add("right");
        move.MovingUp = speed => events.Add("up");
        move.MovingDown = speed => events.Add("down");
        move.OnSubGoalReached = point => events.Add("sub " + point);
        move.ReachedDestination = () => events.Add("reached");
        move.ReachedFinalPathPoint = () => events.Add("final");
        move.PantingDelegate = () => events.Add("panting");
        return move;
    }

    private PathPoint[] Route(params Vector2[] points) {
        // Points are added with no room name, and their links stay unset.
        return System.Array.ConvertAll(points, p => Program.AddPathPoint("point", p.x, p.y, null));
    }

    [Fact]
    public void DoMoveWalksAxisByAxisAndReportsEachPoint() {
        // The arguments 2 and 1 match the x and y speeds the later timings imply: 2 units of x
        // take 1 s and 2 units of y take 2 s.
        Move move = Walker(new Move(walker, 2f, 1f, 1f, 1f));
        move.shouldSendReachedMessage = true;
        Messenger.AddListener<Vector2>("Reached", point => events.Add("Reached " + point));

        host.StartCoroutine(move.DoMove(new[] { new Vector2(2f, 1f), new Vector2(1f, 0f) }));
        Run(5f);

        // Each point is reached x first, then y. The "Reached" message goes out before the
        // ReachedDestination delegate.
        Assert.Equal(new[] { "right", "up", "sub (2.00, 1.00)", "left", "down", "sub (1.00, 0.00)", "Reached (1.00, 0.00)", "reached" }, events);
        Assert.Equal(new Vector3(1f, 0f, 0f), walker.position);
    }

    [Fact]
    public void DoMoveFixedYFirstAlreadyThereAndStopped() {
        // With the two extra arguments, the walk goes down first, ahead of the usual x-then-y
        // order.
        Move move = Walker(new Move(walker, 2f, 2f, 1f, 1f, -1f, 0f));
        host.StartCoroutine(move.DoMove(new[] { new Vector2(2f, 1f) }));
        Run(5f);
        Assert.Equal(new[] { "down", "right", "up", "sub (2.00, 1.00)", "reached" }, events);

        events.Clear();
        host.StartCoroutine(move.DoMove(new[] { new Vector2(5f, 5f), new Vector2(2f, 1f) }));
        // This is checked with no frame stepped, and both points are reported at once from the
        // walker's spot at (2, 1).
        Assert.Equal(new[] { "sub (5.00, 5.00)", "sub (2.00, 1.00)", "reached" }, events);

        events.Clear();
        move.shouldSendReachedMessage = true;
        Messenger.AddListener<Vector2>("Reached", point => events.Add("Reached"));
        host.StartCoroutine(move.DoMove(new[] { new Vector2(-3f, 1f), new Vector2(-3f, 3f) }));
        Run(0.5f);
        move.StopMoving();
        Run(3f);
        Assert.Equal(new[] { "left" }, events);
        // Half a second of walking left from x = 2 must leave x between 0.5 and 1.5. After
        // StopMoving, no further event or "Reached" message arrives.
        Assert.InRange(walker.position.x, 0.5f, 1.5f);
    }

    [Fact]
    public void DoPathMoveVisitsThePointsInOrderThenWalksOnUntilStopped() {
        Move move = Walker(new Move(walker, 2f, 1f, 1f, 1f));
        host.StartCoroutine(move.DoPathMove(0f, Route(new Vector2(0f, 0f), new Vector2(2f, 0f), new Vector2(2f, 2f))));
        // Time left is 2 / 2 + 2 / 1 = 3 s, for the x leg at speed 2 and the y leg at speed 1.
        Assert.Equal(3f, move.GetTimeLeftOnPath(), 3);
        Assert.True(move.IsMoving());

        Run(1.1f);
        Assert.Equal(2f, walker.position.x);
        // Doubling the multiplier mid-path lets the y leg finish within the next 1.1 s. The walk
        // then carries on past y = 2, and the time left goes negative.
        move.OverrideSpeedMultiplier(2f);
        Run(1.1f);
        Assert.Equal(new[] { "right", "up", "final" }, events);
        Assert.True(walker.position.y > 2f);
        Assert.True(move.GetTimeLeftOnPath() < 0f);

        move.StopMoving();
        Vector3 stoppedAt = walker.position;
        Run(0.5f);
        Assert.Equal(stoppedAt, walker.position);
        Assert.False(move.IsMoving());

        host.StartCoroutine(move.DoPathMove(0f, Route(new Vector2(0f, 0f), new Vector2(0f, 2f))));
        // StartCoroutine runs the coroutine up to its first yield, so "up" is logged without
        // stepping a frame.
        Assert.Equal(new[] { "right", "up", "final", "up" }, events);
    }

    [Fact]
    public void DoPathMoveStartsByTimeBase() {
        Move move = new Move(walker, 2f, 1f, 1f, 1f);
        PathPoint[] route = Route(new Vector2(0f, 0f), new Vector2(4f, 0f), new Vector2(4f, 2f));

        host.StartCoroutine(move.DoPathMove(-1.5f, route));
        // A time base of -1.5 places the walker 1.5 s before the first point: 1.5 × 2 = 3 units
        // back along x.
        Assert.Equal(new Vector3(-3f, 0f, 0f), walker.position);

        host.StartCoroutine(move.DoPathMove(3f, route));
        // With time base 3, the x leg takes 4 / 2 = 2 s and the remaining 1 s at speed 1 gives y =
        // 1.
        Assert.Equal(new Vector3(4f, 1f, 0f), walker.position);

        Move slowed = new Move(walker, 2f, 1f, 0.5f, 0.5f);
        // The last two constructor arguments halve the speeds to 1 and 0.5. The extra 3 here gives
        // -4.5, which is consistent with 1.5 s at speed 3 before the start.
        host.StartCoroutine(slowed.DoPathMove(-1.5f, route, 3f));
        Assert.Equal(new Vector3(-4.5f, 0f, 0f), walker.position);
        host.StartCoroutine(slowed.DoPathMove(3f, route));
        Assert.Equal(new Vector3(3f, 0f, 0f), walker.position);
        // At speed 1, 3 s reaches x = 3, leaving 1 / 1 + 2 / 0.5 = 5 s.
        Assert.Equal(5f, slowed.GetTimeLeftOnPath(), 3);

        host.StartCoroutine(move.DoPathMove(1f, Route(new Vector2(1f, 1f))));
        // With a single point and time base 1, the walker is placed on that point.
        Assert.Equal(new Vector3(1f, 1f, 0f), walker.position);
    }

    [Fact]
    public void PantingPointStopsTheWalkUntilReleasedButNotOnLowMemory() {
        Move move = Walker(new Move(walker, 2f, 1f, 1f, 1f, 0f, 1f));
        PathPoint[] route = Route(new Vector2(0f, 0f), new Vector2(2f, 0f), new Vector2(2f, 2f));
        // The middle point halts the walk until SetPanting(false).
        route[1].pantingPoint = true;

        host.StartCoroutine(move.DoPathMove(0f, route));
        Run(3f);
        // Within 3 s the walk stops on the panting point at (2, 0) and raises PantingDelegate,
        // without reaching the end.
        Assert.Equal(new[] { "right", "panting" }, events);
        Assert.Equal(new Vector3(2f, 0f, 0f), walker.position);
        move.SetPanting(false);
        Run(0.5f);
        Assert.True(walker.position.y > 0f);

        host.StartCoroutine(move.DoPathMove(0f, route));
        Run(1.5f);
        move.StopMoving();
        // Stopping and restarting mid-path, then releasing the pant, must still finish the route
        // and carry past y = 2.
        host.StartCoroutine(move.DoPathMove(0f, route));
        Run(1.5f);
        move.SetPanting(false);
        Run(3f);
        Assert.Equal(2f, walker.position.x);
        Assert.True(walker.position.y > 2f);

        // On a low-memory device the panting point does not stop the walk, so it goes straight on
        // up within 1.5 s.
        RoomsHandler.isLowMemoryDevice = true;
        events.Clear();
        host.StartCoroutine(move.DoPathMove(0f, route));
        Run(1.5f);
        Assert.Equal(new[] { "right", "up" }, events);
    }
}
