using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous.Core
{
	/// <summary>
	/// A <see cref="NotifyObject"/> that is disposable in the same way as <see cref="Disposable"/>:
	/// only the first call to Dispose, even across threads, runs the cleanup.
	/// </summary>
	[DebuggerDisplay("DisposableNotifyObject: IsDisposed={IsDisposed}")]
	public abstract class DisposableNotifyObject : NotifyObject, IDisposable
	{
		[NotNull]
		private readonly Disposer _disposer;

		protected DisposableNotifyObject()
		{
			_disposer = new Disposer(this);
		}

		public bool IsDisposed
		{
			get { return _disposer.IsDisposed; }
		}

		[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
		public void Dispose()
		{
			_disposer.Dispose();
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Call at the start of members that must not run on a disposed object.
		/// </summary>
		protected void EnforceNotDisposed()
		{
			_disposer.EnforceNotDisposed();
		}

		/// <summary>
		/// Lends the once-only disposal of <see cref="Disposable"/> to its owner, which already
		/// derives from <see cref="NotifyObject"/>.
		/// </summary>
		private sealed class Disposer : Disposable
		{
			[NotNull]
			private readonly DisposableNotifyObject _owner;

			public Disposer([NotNull] DisposableNotifyObject owner)
			{
				_owner = owner;
			}

			public new void EnforceNotDisposed()
			{
				base.EnforceNotDisposed();
			}

			protected override void Dispose(bool disposing)
			{
				_owner.Dispose(disposing);

				base.Dispose(disposing);
			}
		}
	}
}
