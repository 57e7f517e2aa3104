/*
 * Movement directions, where None means no direction is set.
 */
namespace Haplous
{
    public enum DirectionKind
    {
        None = 0,
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4
    }
}
