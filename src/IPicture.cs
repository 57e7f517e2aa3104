/*
 * A named picture that exposes its current System.Drawing image and reports changes through
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous
{
    public interface IPicture : INotifyPropertyChanged
    {
        [NotNull]
        System.Drawing.Image ActiveImage { get; }

        [NotNull]
        string Name { get; }
    }
}
