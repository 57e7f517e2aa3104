/*
 * Whether calling code is required to run on, or off, the dispatcher.
 */
namespace Haplous.Core
{
    internal enum DispatcherValidationKind
    {
        MustBeOnDispatcher,
        MustNotBeOnDispatcher
    }
}
