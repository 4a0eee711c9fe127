/*
 * Checks PathFinder's route search over PathPoints that link to each other through their points
 * arrays, with door points carrying a room name. Routes are looked up by start and end room name
 * and come back as the sequence of points. A Hallway CRoom is created for each test so that a
 * current room exists.
 */
using UnityEngine;
using Xunit;

public class PathFinderTests : SceneTest {
    private readonly PathFinder pathFinder = new PathFinder();

    public PathFinderTests() {
        new GameObject("Hallway").AddComponent<CRoom>();
    }

    [Fact]
    public void FindsTheRouteFromOneDoorToAnother() {
        // HasPoints is false for a null room, and it is true for the current room once points
        // exist.
        Assert.False(pathFinder.HasPoints(null));
        PathPoint kitchen = Program.AddPathPoint("kitchen door", -4f, 0f, "Kitchen");
        PathPoint middle = Program.AddPathPoint("middle", 0f, 0f, null);
        PathPoint bedroom = Program.AddPathPoint("bedroom door", 0f, 3f, "Bedroom");
        // Links are one-way arrays, so both directions are set between kitchen and middle.
        kitchen.points = new[] { middle };
        middle.points = new[] { kitchen, bedroom };

        Assert.True(pathFinder.HasPoints(RoomsHandler.GetCurrentRoom()));
        Assert.Equal(new[] { kitchen, middle, bedroom }, pathFinder.GetPathAndSetDistance("Kitchen", "Bedroom"));
    }

    [Fact]
    public void CheapestBySquaredLengthsMissingAndUnreachableEnds() {
        PathPoint kitchen = Program.AddPathPoint("kitchen door", 0f, 0f, "Kitchen");
        PathPoint middle = Program.AddPathPoint("middle", 3f, 0f, null);
        PathPoint bedroom = Program.AddPathPoint("bedroom door", 6f, 0f, "Bedroom");
        PathPoint attic = Program.AddPathPoint("attic door", 0f, 5f, "Attic");
        kitchen.points = new[] { bedroom, middle };
        middle.points = new[] { bedroom };

        // The direct kitchen–bedroom link costs 6² = 36 while the detour costs 3² + 3² = 18, so
        // under squared lengths the route goes through middle.
        Assert.Equal(new[] { kitchen, middle, bedroom }, pathFinder.GetPathAndSetDistance("Kitchen", "Bedroom"));
        // An unknown room name yields an empty route.
        Assert.Empty(pathFinder.GetPathAndSetDistance("Kitchen", "Garden"));
        // The attic door has no links, yet the result holds the attic point alone rather than
        // being empty.
        Assert.Equal(new[] { attic }, pathFinder.GetPathAndSetDistance("Kitchen", "Attic"));
    }
}
