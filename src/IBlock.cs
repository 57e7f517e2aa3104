/*
 * An element that has a position, a size and an opacity, with Reset and Snap operations left to
 * the implementer.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous
{
    public interface IBlock : IElement
    {
        [NotNull]
        PositionInt32 Position { get; }

        [NotNull]
        SizeInt32 Size { get; }

        [NotNull]
        Opacity Opacity { get; }

        void Reset();
        void Snap();
    }
}
