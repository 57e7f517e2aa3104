/*
 * A base class that records disposal in an int flag. Dispose runs the virtual Dispose(bool) once
 * and suppresses finalization. Subclasses call EnforceNotDisposed to throw ObjectDisposedException
 * after disposal.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Haplous.Core
{
	[DebuggerDisplay("Disposable: IsDisposed={IsDisposed}")]
	public abstract class Disposable : IDisposable
	{
		private const int Disposed = 1;
		private const int NotDisposed = 0;
		private int _disposed;

		public bool IsDisposed
		{
			get { return _disposed != NotDisposed; }
		}

		[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
		public void Dispose()
		{
			// CompareExchange sets the flag and returns its old value atomically, so across
			// repeated or concurrent calls only the first caller sees 0 and goes on to
			// Dispose(true).
			if (Interlocked.CompareExchange(ref _disposed, Disposed, NotDisposed) == Disposed)
			{
				return;
			}

			Dispose(true);

			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		protected void EnforceNotDisposed()
		{
			if (_disposed != NotDisposed)
			{
				throw new ObjectDisposedException("Object cannot be accessed after 'Dispose()' has been called.");
			}
		}
	}
}
