/*
 * Adds per-mode picture source and visualization to Block, which itself derives from ElementBase
 * rather than Graphic. CopyModeProperties first lets Block copy opacity, position and size, and
 * then copies these two properties. Each property is skipped when its name appears in
 * excludedProperties.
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
	[DebuggerDisplay("GraphicBlock: Name={Name}; Position={_position.X),{_position.Y); Size={_size.Width),{_size.Height)")]
	public class GraphicBlock : Block, IGraphicBlock
	{
		[NotNull]
		private readonly ModeProperty<PictureSource> _pictureSource;

		[NotNull]
		private readonly ModeProperty<Visualization> _visualization;

		public GraphicBlock([NotNull] Game game, [NotNull] string name)
			: base(game, name)
		{
			// Block's constructor has already validated the name and created its own mode
			// properties before these two are created.
			_pictureSource = new ModeProperty<PictureSource>(game, "PictureSource");
			_visualization = new ModeProperty<Visualization>(game, "Visualization");
		}

		public override void CopyModeProperties(Mode source, Mode destination, IEnumerable<string> excludedProperties)
		{
			// Because base runs first, a call with no exclusions copies Opacity, Position, Size,
			// PictureSource and Visualization, in that order.
			base.CopyModeProperties(source, destination, excludedProperties);

			if (excludedProperties == null || !excludedProperties.Contains("PictureSource"))
			{
				_pictureSource.CopyModeProperties(source, destination);
			}

			if (excludedProperties == null || !excludedProperties.Contains("Visualization"))
			{
				_visualization.CopyModeProperties(source, destination);
			}
		}

		[NotNull]
		public Visualization Visualization
		{
			get { return _visualization.Value; }
		}

		[NotNull]
		public PictureSource PictureSource
		{
			get { return _pictureSource.Value; }
		}
	}
}
