/*
 * Results of a collision check; WallHuggingDirector treats any Bounce as a blocked move.
 */
namespace Haplous
{
    public enum OutcomeKind
    {
        None = 0,
        Bounce = 1,
        Permitted = 2,
        Reactive = 3
    }
}
