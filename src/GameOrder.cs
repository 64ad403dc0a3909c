/// <summary>
/// A player's place in the turn order, as the server sends it.
/// </summary>
[System.Serializable]
public class GameOrder
{
    public string playerId;
    public int order;
}
