/*
 * An element that takes part in collisions. OnColliding gets a block's old and new position and
 * size and returns an outcome, and OnCollision gets a block with an anticipated outcome.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous
{
    public interface ISolid : IElement
    {
        OutcomeKind OnColliding([NotNull] SolidGraphicBlock item, [NotNull] PositionInt32 oldPosition, [NotNull] SizeInt32 oldSize, [NotNull] PositionInt32 newPosition, [NotNull] SizeInt32 newSize);
        void OnCollision([NotNull] SolidGraphicBlock item, OutcomeKind anticipatedOutcome);
    }
}
