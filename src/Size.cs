using System.Diagnostics;
using Haplous.Core;

namespace Haplous
{
	/// <summary>
	/// A width and a height, each announced when it changes.
	/// </summary>
	/// <typeparam name="T">The type of the measures.</typeparam>
	[DebuggerDisplay("Size: Width={Width}; Height={Height}")]
	public class Size<T> : NotifyObject
	{
		private T _height;
		private T _width;

		public Size()
		{
		}

		public Size(T width, T height)
		{
			_width = width;
			_height = height;
		}

		public T Width
		{
			get { return _width; }
			set { OnPropertyChanged("Width", ref _width, value); }
		}

		public T Height
		{
			get { return _height; }
			set { OnPropertyChanged("Height", ref _height, value); }
		}
	}
}
