/// <summary>
/// A room of the house; it becomes the current room when enabled.
/// </summary>
public class CRoom : Container
{
	private void OnEnable()
	{
		RoomsHandler.SetCurrentRoom(this);
	}
}
