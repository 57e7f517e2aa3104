/*
 * The axes along which a tiled picture repeats; HorizontalAndVerticalRepeat (3) equals the two
 * single values ORed together.
 */
namespace Haplous
{
    public enum TileKind
    {
        None = 0,
        HorizontalRepeat = 1,
        VerticalRepeat = 2,
        HorizontalAndVerticalRepeat = 3
    }
}
