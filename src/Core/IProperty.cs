/*
 * Contract for a property object that can take over every value of another instance through Copy.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous.Core
{
    public interface IProperty<T>
    {
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Property")]
        void Copy([NotNull] IProperty<T> property);
    }
}
