public class Door : Container
{
	public string levelToLoad;
}
