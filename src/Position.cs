using System.Diagnostics;
using System.Threading;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
	/// <summary>
	/// A point, changed from any thread: each coordinate is written under a lock and announced
	/// once the lock is released.
	/// </summary>
	/// <typeparam name="T">The type of the coordinates.</typeparam>
	[DebuggerDisplay("Position: X={X}; Y={Y}")]
	public class Position<T> : DisposableNotifyObject
	{
		[NotNull]
		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

		private T _x;
		private T _y;

		public Position()
		{
		}

		public Position(T x, T y)
		{
			_x = x;
			_y = y;
		}

		public T X
		{
			get { return _x; }
			set { OnPropertyChanged("X", ref _x, value, _lock); }
		}

		public T Y
		{
			get { return _y; }
			set { OnPropertyChanged("Y", ref _y, value, _lock); }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_lock.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
