public class GhostContainer : Container
{
	public static GhostContainer instance;
	
	private void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Called while the ghost is inside an active light zone; a visible ghost has been spotted.
	/// </summary>
	public void CheckVisibleWhenSpotted()
	{
		if (renderer.enabled)
		{
			Messenger.Broadcast("Ghost Spotted");
		}
	}
}
