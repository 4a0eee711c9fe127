/// <summary>
/// Knows the room being played; switching it is broadcast as "Switched Room".
/// </summary>
public class RoomsHandler {
    public static bool isLowMemoryDevice;

    private static CRoom currentRoom;

    public static CRoom GetCurrentRoom() {
        return currentRoom;
    }

    public static string CurrentRoomName() {
        return currentRoom.name;
    }

    public static void SetCurrentRoom(CRoom room) {
        currentRoom = room;
        Messenger.Broadcast("Switched Room");
    }
}
