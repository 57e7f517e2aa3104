/*
 * Base contract for game elements: each has a name, belongs to a Game, can be disposed and raises
 * property-change notifications. CopyModeProperties copies values from one Mode to another, and
 * excludedProperties may name properties to skip.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous
{
    public interface IElement : System.IDisposable, INotifyPropertyChanged
    {
        [NotNull]
        string Name { get; }

        [NotNull]
        Game Game { get; }

        bool IsDisposed { get; }

        void CopyModeProperties([NotNull] Mode source, [NotNull] Mode destination, [CanBeNull] IEnumerable<string> excludedProperties);
    }
}
