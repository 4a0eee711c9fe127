using UnityEngine;

/// <summary>
/// A waypoint of a room's walk graph. The last three fields are PathFinder's search state.
/// </summary>
public class PathPoint : Container
{
	public PathPoint[] points = new PathPoint[0];
	public bool pantingPoint;
	public Door myDoor;
	
	public PathPoint originatorPoint;
	public bool searchFlag;
	public float moveDistSqr;
	
	private void OnEnable()
	{
		myTransform = GetComponent<Transform>();
	}
}
