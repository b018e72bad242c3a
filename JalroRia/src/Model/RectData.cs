namespace JalroRia.Model
{
    /// <summary>
    /// Symbol rectangle of OriginalSymbol.rect; no member of it is read.
    /// </summary>
    public class RectData
    {
    }
}
