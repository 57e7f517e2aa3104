/*
 * Named orders for stepping through items: left-to-right or right-to-left loops, scan, or random.
 */
namespace Haplous
{
    public enum IterationKind
    {
        LoopLeftToRight = 0,
        LoopRightToLeft = 1,
        Scan = 2,
        Random = 3
    }
}
