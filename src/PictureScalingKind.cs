/*
 * How a picture is drawn: at its original size, stretched, or tiled; Visualization starts at
 * Original.
 */
namespace Haplous
{
    public enum PictureScalingKind
    {
        Original = 0,
        Stretch = 1,
        Tile = 2
    }
}
