/*
 * Gives derived classes change notification through INotifyPropertyChanged. The generic overloads
 * compare the stored field with the new value, write it only when it differs and then call the
 * string overload, which delivers the event to each subscriber in turn. The lock-taking overload
 * does the compare and write under a ReaderWriterLockSlim and raises the event only after
 * releasing it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using JetBrains.Annotations;

namespace Haplous.Core
{
    [DebuggerDisplay( "NotifyObject" )]
    public abstract class NotifyObject : INotifyPropertyChanged
    {
        [NotifyPropertyChangedInvocator]
        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
        protected virtual void OnPropertyChanged( [NotNull] string propertyName )
        {
            if ( string.IsNullOrWhiteSpace( propertyName ) ) {
                throw new ArgumentOutOfRangeException( "propertyName", propertyName, Properties.Resources.Error_PropertyNameMustAlwaysBeSupplied );
            }

            // Copying the event into a local means a subscriber removed on another thread between
            // the null check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if ( handler == null ) {
                return;
            }

            Delegate[] delegates = handler.GetInvocationList();
            if ( delegates.Length <= 0 ) {
                return;
            }

            PropertyChangedEventArgs args = new PropertyChangedEventArgs( propertyName );
            // Calling each subscriber separately, rather than the combined handler, lets the
            // remaining subscribers still run when one throws; DynamicInvoke wraps a handler's
            // exception in a TargetInvocationException, which is what ErrorManager receives.
            foreach ( var @delegate in delegates ) {
                try {
                    @delegate.DynamicInvoke( this, args );
                }
                catch ( Exception ex ) {
                    ErrorManager.OnUnhandledException( ex );
                }
            }
        }

        [NotifyPropertyChangedInvocator]
        [SuppressMessage( "Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#" )]
        protected virtual bool OnPropertyChanged<T>( [NotNull] string propertyName, ref T field, T value )
        {
            // object.Equals boxes value types and treats two nulls as equal, so setting a null
            // field to null returns false and raises nothing.
            if ( object.Equals( field, value ) ) {
                return false;
            }
            field = value;
            OnPropertyChanged( propertyName );
            return true;
        }

        [SuppressMessage( "Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#" )]
        [NotifyPropertyChangedInvocator]
        protected virtual bool OnPropertyChanged<T>( [NotNull] string propertyName, ref T field, T value, [NotNull] ReaderWriterLockSlim slimLock )
        {
            Validation.ValidateArgument( slimLock, "slimLock" );
            // The upgradeable read lock lets the comparison run alongside ordinary readers, and
            // only the assignment itself takes the exclusive write lock.
            slimLock.EnterUpgradeableReadLock();
            try {
                if ( object.Equals( field, value ) ) {
                    return false;
                }
                slimLock.EnterWriteLock(); //The ExitWriteLock will occur in the finally block below
                try {
                    field = value;
                }
                finally {
                    slimLock.ExitWriteLock();
                }
            }
            finally {
                slimLock.ExitUpgradeableReadLock();
            }
            // Raised after both locks are released, so handlers run with no lock held by this
            // call.
            OnPropertyChanged( propertyName );
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
