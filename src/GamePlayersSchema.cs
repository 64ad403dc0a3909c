/// <summary>
/// A player's row in one game; Order is the turn place, and IsLose is set on giving up.
/// </summary>
public class GamePlayersSchema
{
    public int Id { get; set; }
    public int GameId { get; set; }
    public string PlayerId { get; set; }
    public string Name { get; set; }
    public int Order { get; set; }
    public bool IsLose { get; set; }
}
