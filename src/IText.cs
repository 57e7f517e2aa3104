/*
 * An element that shows text. The text may be null, and the element also has a font size and
 * family, a foreground Color, and alignment on both axes.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous
{
    public interface IText : IElement
    {
        [CanBeNull]
        string Text { get; set; }

        double FontSize { get; set; }

        [NotNull]
        string FontFamily { get; set; }

        [NotNull]
        Color Foreground { get; }

        VerticalAlignment VerticalAlignment { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }
    }
}
