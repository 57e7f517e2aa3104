/*
 * A named message together with the object that sent it.
 */
using JetBrains.Annotations;

namespace Haplous
{
    public interface IMessage
    {
        [NotNull]
        object Source { get; }

        [NotNull]
        string Name { get; }
    }
}
