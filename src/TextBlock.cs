/*
 * A block that displays text. Its text, font, colour and alignment are kept in ordinary fields
 * rather than per mode, and each setter raises change notification through the OnPropertyChanged
 * extension. On every mode change after the first, Block's mode properties are copied from the
 * previous mode to the new one, except Opacity.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
	[DebuggerDisplay("Solid: Name={Name}; Position={_position.X),{_position.Y); Size={_size.Width),{_size.Height); Text={Text}")]
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	public class TextBlock : Block, ITextBlock
	{
		[NotNull]
		private readonly Color _foreground = new Color();

		[NotNull]
		private string _fontFamily = "Tahoma";

		private double _fontSize = 12;
		private HorizontalAlignment _horizontalAlignment;

		[CanBeNull]
		private string _text;

		private VerticalAlignment _verticalAlignment;

		public TextBlock([NotNull] Game game, [NotNull] string name)
			: base(game, name)
		{
		}

		[CanBeNull]
		public string Text
		{
			get { return _text; }
			set { this.OnPropertyChanged("Text", ref _text, value); }
		}

		public double FontSize
		{
			get { return _fontSize; }
			set
			{
				// The check runs before any notification. For example, setting 3.5 throws and
				// leaves _fontSize unchanged, while 4 is accepted.
				if (value < 4)
				{
					throw new ArgumentOutOfRangeException("value", value, "'FontSize' must be at least 4 pixels.");
				}

				this.OnPropertyChanged("FontSize", ref _fontSize, value);
			}
		}

		[NotNull]
		public string FontFamily
		{
			get { return _fontFamily; }
			set
			{
				// The same string rule as the element name applies, so a font family must contain
				// non-whitespace text.
				Validation.ValidateArgument(value, "value", StringMustNotBe.NullOrEmptyOrWhiteSpace, null);

				this.OnPropertyChanged("FontFamily", ref _fontFamily, value);
			}
		}

		public Color Foreground
		{
			get { return _foreground; }
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return _verticalAlignment; }
			set { this.OnPropertyChanged("VerticalAlignment", ref _verticalAlignment, value); }
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get { return _horizontalAlignment; }
			set { this.OnPropertyChanged("HorizontalAlignment", ref _horizontalAlignment, value); }
		}

		protected override void OnModeChanged(Mode previousMode, Mode newMode)
		{
			// When there is no previous mode, nothing is copied.
			if (previousMode == null)
			{
				return;
			}

			// Only Position and Size are copied, since Block and ElementBase define no other
			// properties. For example, switching from mode A to mode B copies A's position and
			// size into B, and B keeps its own opacity.
			CopyModeProperties(previousMode, newMode, new[] {"Opacity"});
		}
	}
}
