/// <summary>
/// A game's row; CurrentUserOrder holds the Order of the player on turn, and GameManager clears
/// IsStarted when one player is left.
/// </summary>
public class GameSchema
{
    public int Id { get; set; }
    public bool IsStarted { get; set; }
    public int RemoteId { get; set; }
    public bool Offline { get; set; }
    public int CurrentUserOrder { get; set; }
    public int TimeLeft { get; set; }
    public string Category { get; set; }
    public int Timer { get; set; }
    public string Lang { get; set; }
}
