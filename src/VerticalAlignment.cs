namespace Haplous
{
    /// <summary>
    /// Vertical placement of text within its block.
    /// </summary>
    public enum VerticalAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
    }
}
