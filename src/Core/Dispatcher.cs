/*
 * Wraps the WPF application dispatcher with two helpers: one asserts whether the calling thread is
 * the UI thread, and the other runs an action on that thread, either directly or by marshalling.
 * Both read Application.Current on every call. Both throw InvalidOperationException when there is
 * no application or no dispatcher, except that a MustNotBeOnDispatcher check treats those cases as
 * passing.
 */
using System;
using System.Windows;
using JetBrains.Annotations;

namespace Haplous.Core
{
    internal static class Dispatcher
    {
        /// <summary>
        /// Without an application or dispatcher, only MustNotBeOnDispatcher returns quietly and
        /// every other kind throws. With a dispatcher, CheckAccess decides: on the UI thread
        /// MustNotBeOnDispatcher throws, off it MustBeOnDispatcher throws, and any other kind
        /// passes.
        /// </summary>
        public static void ValidateDispatcher(DispatcherValidationKind validation)
        {
            Validation.ValidateEnumArgument(validation, "validation");

            Application app = Application.Current;
            if (app == null)
            {
                if (validation == DispatcherValidationKind.MustNotBeOnDispatcher)
                {
                    return;
                }

                throw new InvalidOperationException("Unable to invoke on dispatcher if no application has been defined.");
            }

            System.Windows.Threading.Dispatcher target = app.Dispatcher;
            if (target == null)
            {
                if (validation == DispatcherValidationKind.MustNotBeOnDispatcher)
                {
                    return;
                }

                throw new InvalidOperationException("Unable to invoke on dispatcher if the application has no dispatcher defined.");
            }

            if (target.CheckAccess())
            {
                if (validation == DispatcherValidationKind.MustNotBeOnDispatcher)
                {
                    throw new InvalidOperationException("Unable to perform operation whilst on dispatcher thread.");
                }
            }
            else
            {
                if (validation == DispatcherValidationKind.MustBeOnDispatcher)
                {
                    throw new InvalidOperationException("Unable to perform operation unless on dispatcher thread.");
                }
            }
        }

        /// <summary>
        /// Helper method for invoking an action on the UI dispatcher.
        /// </summary>
        /// <param name="action">The action to invoke within the context of the dispatcher thread.</param>
        /// <remarks>
        /// If the executing code is already running on the dispatcher thread, we can
        /// just process the call normally.
        /// </remarks>
        public static void Invoke([NotNull] Action action)
        {
            Validation.ValidateArgument(action, "action");

            Application app = Application.Current;
            if (app == null)
            {
                throw new InvalidOperationException("Unable to invoke on dispatcher if no application has been defined.");
            }

            System.Windows.Threading.Dispatcher target = app.Dispatcher;
            if (target == null)
            {
                throw new InvalidOperationException("Unable to invoke on dispatcher if the application has no dispatcher defined.");
            }

            if (target.CheckAccess())
            {
                action.Invoke();
            }
            else
            {
                // Dispatcher.Invoke is synchronous, so the calling thread blocks at Normal
                // priority until the UI thread has run the action, and an exception thrown by the
                // action surfaces through this call.
                target.Invoke(System.Windows.Threading.DispatcherPriority.Normal, action);
            }
        }
    }
}
