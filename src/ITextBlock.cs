namespace Haplous
{
    /// <summary>
    /// A block showing text.
    /// </summary>
    public interface ITextBlock : IBlock, IText
    {
    }
}
