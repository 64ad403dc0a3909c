/// <summary>
/// A used word, kept in the game database with its language until RestoreUsedWords puts it back.
/// </summary>
public class CWordSchema
{
    public int Id { get; set; }
    public string Text { get; set; }
    public string First { get; set; }
    public string Category { get; set; }
    public string Lang { get; set; }

    public CWordSchema() { }

    public CWordSchema(WordSchema word, string lang)
    {
        Text = word.Text;
        First = word.First;
        Category = word.Category;
        Lang = lang;
    }

    public WordSchema GetWord()
    {
        return new WordSchema { Text = Text, First = First, Category = Category };
    }
}
