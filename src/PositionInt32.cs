using System;
using System.Collections.Generic;
using System.Diagnostics;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
	/// <summary>
	/// A position in whole game units, kept per mode by blocks. Rectangles placed at positions are
	/// half-open, so rectangles whose edges only touch do not overlap.
	/// </summary>
	[DebuggerDisplay("PositionInt32: X={X}; Y={Y}")]
	public class PositionInt32 : Position<int>, IProperty<PositionInt32>
	{
		[NotNull]
		private readonly object _directorUpdateLock = new object();

		[NotNull]
		private readonly List<string> _heldNotices = new List<string>();

		private int _directorUpdates;

		public PositionInt32()
		{
		}

		public PositionInt32(int x, int y)
			: base(x, y)
		{
		}

		public void Set(int x, int y)
		{
			X = x;
			Y = y;
		}

		public void Set([NotNull] PositionInt32 position)
		{
			Validation.ValidateArgument(position, "position");

			Set(position.X, position.Y);
		}

		[NotNull]
		public PositionInt32 Clone()
		{
			return new PositionInt32(X, Y);
		}

		/// <summary>
		/// The cast throws InvalidCastException if given another IProperty&lt;PositionInt32&gt;
		/// implementation.
		/// </summary>
		public void Copy(IProperty<PositionInt32> property)
		{
			Set((PositionInt32) property);
		}

		/// <summary>
		/// Tells whether a rectangle of the given size, moved in a straight line from the previous
		/// position to this one, overlaps the other rectangle anywhere on its way. Given this
		/// position as the previous one, it is a plain overlap test.
		/// </summary>
		public bool IsOverlapping([NotNull] SizeInt32 size, [NotNull] PositionInt32 otherPosition, [NotNull] SizeInt32 otherSize, [NotNull] PositionInt32 previousPosition)
		{
			Validation.ValidateArgument(size, "size");
			Validation.ValidateArgument(otherPosition, "otherPosition");
			Validation.ValidateArgument(otherSize, "otherSize");
			Validation.ValidateArgument(previousPosition, "previousPosition");

			// The rectangles overlap while the moving corner lies strictly inside the other
			// rectangle grown by the moving size up and to the left. Enter and leave bound the
			// fractions of the way for which that holds on every axis.
			var enter = double.NegativeInfinity;
			var leave = double.PositiveInfinity;

			return Narrow(previousPosition.X, X, otherPosition.X - size.Width, otherPosition.X + otherSize.Width, ref enter, ref leave)
				&& Narrow(previousPosition.Y, Y, otherPosition.Y - size.Height, otherPosition.Y + otherSize.Height, ref enter, ref leave)
				&& enter < leave && enter < 1 && leave > 0;
		}

		/// <summary>
		/// Narrows enter and leave to the fractions of the way from one coordinate to the other that
		/// lie strictly between low and high; false when a coordinate that does not move is never
		/// between them.
		/// </summary>
		private static bool Narrow(int from, int to, int low, int high, ref double enter, ref double leave)
		{
			if (from == to)
			{
				return low < from && from < high;
			}

			var atLow = (double) (low - from) / (to - from);
			var atHigh = (double) (high - from) / (to - from);

			enter = Math.Max(enter, Math.Min(atLow, atHigh));
			leave = Math.Min(leave, Math.Max(atLow, atHigh));
			return true;
		}

		/// <summary>
		/// Moves this position back so that a rectangle of the given size touches the other
		/// rectangle on the side where the previous rectangle was: across X when the previous
		/// rectangle was clear of it on X, else across Y.
		/// </summary>
		public void CorrectOverlap([NotNull] SizeInt32 size, [NotNull] PositionInt32 otherPosition, [NotNull] SizeInt32 otherSize, [NotNull] PositionInt32 previousPosition, [NotNull] SizeInt32 previousSize)
		{
			Validation.ValidateArgument(size, "size");
			Validation.ValidateArgument(otherPosition, "otherPosition");
			Validation.ValidateArgument(otherSize, "otherSize");
			Validation.ValidateArgument(previousPosition, "previousPosition");
			Validation.ValidateArgument(previousSize, "previousSize");

			if (previousPosition.X + previousSize.Width <= otherPosition.X)
			{
				X = otherPosition.X - size.Width;
			}
			else if (previousPosition.X >= otherPosition.X + otherSize.Width)
			{
				X = otherPosition.X + otherSize.Width;
			}
			else if (previousPosition.Y + previousSize.Height <= otherPosition.Y)
			{
				Y = otherPosition.Y - size.Height;
			}
			else if (previousPosition.Y >= otherPosition.Y + otherSize.Height)
			{
				Y = otherPosition.Y + otherSize.Height;
			}
		}

		/// <summary>
		/// Starts a director update: until the matching <see cref="FinishDirectorUpdate"/>, changes
		/// are made but their notices are held. Updates nest, and may come from several threads.
		/// </summary>
		public void StartDirectorUpdate()
		{
			lock (_directorUpdateLock)
			{
				_directorUpdates++;
			}
		}

		/// <summary>
		/// Ends a director update; the one that ends the last update raises each held notice once.
		/// </summary>
		public void FinishDirectorUpdate()
		{
			string[] notices;

			lock (_directorUpdateLock)
			{
				if (--_directorUpdates > 0)
				{
					return;
				}

				notices = _heldNotices.ToArray();
				_heldNotices.Clear();
			}

			// Raised outside the lock, so handlers never run while it is held.
			foreach (var notice in notices)
			{
				base.OnPropertyChanged(notice);
			}
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			lock (_directorUpdateLock)
			{
				if (_directorUpdates > 0)
				{
					if (!_heldNotices.Contains(propertyName))
					{
						_heldNotices.Add(propertyName);
					}

					return;
				}
			}

			base.OnPropertyChanged(propertyName);
		}
	}
}
