/// <summary>
/// GameState holds the signed in player
/// </summary>
public static class GameState
{
    //0 while no player is signed in
    public static int PlayerId;
    public static string PasswordHash;
}
