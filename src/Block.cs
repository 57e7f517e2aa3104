/*
 * A named, rectangular game element whose position, size and opacity are each stored per mode.
 * Snap copies the current values into the starting fields and Reset writes them back.
 * OnGameStarting calls Snap, so Reset returns the block to its state when the game last started.
 * CopyModeProperties runs the base chain first and then copies each of its own three properties
 * between modes unless that property's name is excluded.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	[DebuggerDisplay("Block: Name={Name}; Position={_position.X),{_position.Y); Size={_size.Width),{_size.Height)")]
	public class Block : ElementBase, IBlock
	{
		[NotNull]
		private readonly string _name;

		[NotNull]
		private readonly ModeProperty<Opacity> _opacity;

		[NotNull]
		private readonly ModeProperty<PositionInt32> _position;

		[NotNull]
		private readonly ModeProperty<SizeInt32> _size;

		/// <summary>
		/// These stay 0 until Snap runs, so a Reset before any Snap sets position (0,0), size 0x0
		/// and opacity 0.
		/// </summary>
		private int _startingHeight;
		private double _startingOpacity;
		private int _startingWidth;
		private int _startingX;
		private int _startingY;

		public Block([NotNull] Game game, [NotNull] string name)
			: base(game)
		{
			Validation.ValidateArgument(name, "name", StringMustNotBe.NullOrEmptyOrWhiteSpace, null);

			_name = name;

			_position = new ModeProperty<PositionInt32>(game, "Position");
			_size = new ModeProperty<SizeInt32>(game, "Size");
			_opacity = new ModeProperty<Opacity>(game, "Opacity");
		}

		/// <summary>
		/// The names "Opacity", "Position" and "Size" are the keys callers pass in
		/// excludedProperties to skip a property.
		/// </summary>
		public override void CopyModeProperties(Mode source, Mode destination, IEnumerable<string> excludedProperties)
		{
			base.CopyModeProperties(source, destination, excludedProperties);

			// A null exclusion list means every property is copied.
			if (excludedProperties == null || !excludedProperties.Contains("Opacity"))
			{
				_opacity.CopyModeProperties(source, destination);
			}

			if (excludedProperties == null || !excludedProperties.Contains("Position"))
			{
				_position.CopyModeProperties(source, destination);
			}

			if (excludedProperties == null || !excludedProperties.Contains("Size"))
			{
				_size.CopyModeProperties(source, destination);
			}
		}

		public PositionInt32 Position
		{
			get { return _position.Value; }
		}

		public SizeInt32 Size
		{
			get { return _size.Value; }
		}

		/// <summary>
		/// Reset and Snap both throw once the element is disposed.
		/// </summary>
		public virtual void Reset()
		{
			EnforceNotDisposed();

			_position.Value.Set(_startingX, _startingY);
			_size.Value.Set(_startingWidth, _startingHeight);
			_opacity.Value.Value = _startingOpacity;
		}

		public virtual void Snap()
		{
			EnforceNotDisposed();

			_startingX = _position.Value.X;
			_startingY = _position.Value.Y;
			_startingWidth = _size.Value.Width;
			_startingHeight = _size.Value.Height;
			_startingOpacity = _opacity.Value.Value;
		}

		public Opacity Opacity
		{
			get { return _opacity.Value; }
		}

		public override string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// The snapshot is taken as the game starts, so later Reset calls restore these values.
		/// </summary>
		protected override void OnGameStarting()
		{
			Snap();
		}
	}
}
