/// <summary>
/// The mode chosen in the menu, read by the Ludo scene when it starts.
/// </summary>
public static class GameManager
{
    public static E_GameType GameType = E_GameType.None;

    // Seats in a local or bot game.
    public static int LocalMaxPlayers = 2;

    public static void SetGameType(E_GameType Type)
    {
        GameType = Type;
    }
}
