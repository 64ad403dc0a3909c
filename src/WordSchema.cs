/// <summary>
/// A word of a letter's database; First is its first letter.
/// </summary>
public class WordSchema
{
    public int Id { get; set; }
    public string Text { get; set; }
    public string First { get; set; }
    public string Category { get; set; }
}
