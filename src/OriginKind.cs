namespace Haplous
{
    /// <summary>
    /// The point of a block that its picture is placed from.
    /// </summary>
    public enum OriginKind
    {
        TopLeft = 0
    }
}
