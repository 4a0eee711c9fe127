/*
 * Finds a route between two doors over the PathPoint graph of the current room. Points are found
 * once per room and reset before each search. MarkPath spreads the lowest cost outward from the
 * start point over repeated rounds, and the route is read back by following originatorPoint links
 * from the end point.
 */
using UnityEngine;
using System.Collections.Generic;


public class PathFinder : LightComponentBase {
    private string testRoomName;
    private PathPoint[] myPoints;
    
    public PathFinder() {
        
    }

    /// <summary>
    /// Rescans the scene only when the room name differs from the cached one. Every call resets
    /// each point's search state, so a previous search leaves nothing behind.
    /// </summary>
    private void SetupMyPoints (CRoom roomToTest) {
        if (roomToTest.name != testRoomName) {
            myPoints = Object.FindObjectsOfType<PathPoint>();
            testRoomName = RoomsHandler.CurrentRoomName();
        } 
        
        for (int i = 0; i < myPoints.Length; i++) {
            myPoints[i].originatorPoint = null;
            myPoints[i].searchFlag = false;
            myPoints[i].moveDistSqr = float.PositiveInfinity;
        }
    }

    public bool HasPoints(CRoom roomToTest) {

        if (roomToTest == null) {
            return false;
        }
        
        SetupMyPoints(roomToTest);
        
        return myPoints != null && myPoints.Length > 0;

    }

    private PathPoint FindPointByDoorName(string doorName) {
        for (int i = 0; i < myPoints.Length; i++) {
            PathPoint myPoint = myPoints[i];
            if ((myPoint.myDoor != null) && (myPoint.myDoor.levelToLoad == doorName)) {
                return myPoint;
            }
        }
        return null;
    }

    /// <summary>
    /// Each round collects the flagged points, clears their flags and offers each neighbour a lower
    /// cost. Improved neighbours are flagged for the next round, and the loop ends once a round
    /// improves nothing.
    /// </summary>
    void MarkPath( PathPoint startPoint) {
        startPoint.searchFlag = true;
        startPoint.moveDistSqr = 0f;

        List<PathPoint> searchablePoints;

        do {
            searchablePoints = new List<PathPoint>(4);

            for (int i = 0; i < myPoints.Length; i++) {
                if (myPoints[i].searchFlag) {
                    searchablePoints.Add(myPoints[i]);
                }
            }

            for (int i = 0; i < searchablePoints.Count; i++) {
                PathPoint myPoint = searchablePoints[i];
                myPoint.searchFlag = false;
                for (int i2 = 0; i2 < myPoint.points.Length; i2++) {
                    PathPoint neighbour = myPoint.points[i2];
                    // The cost adds squared segment lengths, so shorter hops win. Example: one
                    // 4-unit hop costs 16, while two 2-unit hops cost 8.
                    float distSqr = myPoint.moveDistSqr + (myPoint.myTransform.position - neighbour.myTransform.position).sqrMagnitude;
                    if (distSqr < neighbour.moveDistSqr) {
                        neighbour.searchFlag = true;
                        neighbour.originatorPoint = myPoint;
                        neighbour.moveDistSqr = distSqr;
                    }
                }
            }

        } while (searchablePoints != null && searchablePoints.Count > 0);
    }

    /// <summary>
    /// Returns the points in order from start to end and leaves each point's moveDistSqr set. An
    /// end point the search never reached comes back alone, because its originatorPoint stays null.
    /// </summary>
    public PathPoint[] GetPathAndSetDistance( string fromDoorName, string toDoorName) {
        SetupMyPoints(RoomsHandler.GetCurrentRoom());
        PathPoint startPoint = FindPointByDoorName( fromDoorName);
        if (startPoint == null) {
            Debug.LogError("No startpoint for path zomg D:");
        }
        
        PathPoint endPoint = FindPointByDoorName(toDoorName );
        
        if (endPoint == null) {
            Debug.LogError("No endpoint for path zomg D:");
        }

        MarkPath(startPoint);


        List<PathPoint> reversePath = new  List<PathPoint>(4);
        PathPoint currentPathPoint = endPoint;
        while (currentPathPoint != null) {
            // Inserting at the front turns the walk backward from the end into start-to-end order.
            reversePath.Insert( 0, currentPathPoint);
            currentPathPoint = currentPathPoint.originatorPoint;
        }

        return reversePath.ToArray();
    }
}
