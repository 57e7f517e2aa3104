using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous.Core
{
	/// <summary>
	/// Receives the exceptions that handlers threw where they must not stop the rest, and passes
	/// them on to the program using the library.
	/// </summary>
	public static class ErrorManager
	{
		/// <summary>
		/// Raised for every exception reported; its ExceptionObject is the exception.
		/// </summary>
		public static event EventHandler<UnhandledExceptionEventArgs> UnhandledException;

		/// <summary>
		/// Traces the exception and raises <see cref="UnhandledException"/>. It never rethrows, not
		/// even what a handler of that event throws.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static void OnUnhandledException([NotNull] Exception exception)
		{
			Trace.TraceError("Unhandled exception: {0}", exception);

			var handler = UnhandledException;
			if (handler == null)
			{
				return;
			}

			try
			{
				handler(null, new UnhandledExceptionEventArgs(exception, false));
			}
			catch (Exception ex)
			{
				Trace.TraceError("Unhandled exception in an UnhandledException handler: {0}", ex);
			}
		}
	}
}
