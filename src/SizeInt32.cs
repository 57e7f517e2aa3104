using System.Diagnostics;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
	/// <summary>
	/// A size in whole game units, kept per mode by blocks.
	/// </summary>
	[DebuggerDisplay("SizeInt32: Width={Width}; Height={Height}")]
	public class SizeInt32 : Size<int>, IProperty<SizeInt32>
	{
		public SizeInt32()
		{
		}

		public SizeInt32(int width, int height)
			: base(width, height)
		{
		}

		public void Set(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public void Set([NotNull] SizeInt32 size)
		{
			Validation.ValidateArgument(size, "size");

			Set(size.Width, size.Height);
		}

		[NotNull]
		public SizeInt32 Clone()
		{
			return new SizeInt32(Width, Height);
		}

		/// <summary>
		/// The cast throws InvalidCastException if given another IProperty&lt;SizeInt32&gt;
		/// implementation.
		/// </summary>
		public void Copy(IProperty<SizeInt32> property)
		{
			Set((SizeInt32) property);
		}
	}
}
