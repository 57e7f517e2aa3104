/*
 * Horizontal text placement for IText elements.
 */
namespace Haplous
{
    public enum HorizontalAlignment
    {
        Left = 0,
        /// <summary>
        /// Center is 2 and Right is 1 so the values match WPF's TextAlignment (Left 0, Right 1,
        /// Center 2, Justify 3), which TextBlockWrapper casts them to.
        /// </summary>
        Center = 2,
        Right = 1,
        Justify = 3
    }
}
