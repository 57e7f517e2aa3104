/*
 * An element that draws a picture from its PictureSource using the display settings held in
 * Visualization.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous
{
    public interface IGraphic : IElement
    {
        [NotNull]
        Visualization Visualization { get; }
        
        [NotNull]
        PictureSource PictureSource { get; }
    }
}
