/*
 * An abstract element whose picture source and visualization are each stored per mode. The
 * constructor is internal, so only this assembly can derive from it. CopyModeProperties extends
 * the base chain by copying these two properties from one mode to another unless their names are
 * excluded.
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
	[DebuggerDisplay("Graphic: Name={Name}")]
	public abstract class Graphic : ElementBase, IGraphic
	{
		[NotNull]
		private readonly ModeProperty<PictureSource> _pictureSource;

		[NotNull]
		private readonly ModeProperty<Visualization> _visualization;

		internal Graphic([NotNull] Game game)
			: base(game)
		{
			// The strings passed here are the same names that CopyModeProperties checks against
			// excludedProperties.
			_pictureSource = new ModeProperty<PictureSource>(game, "PictureSource");
			_visualization = new ModeProperty<Visualization>(game, "Visualization");
		}

		public override void CopyModeProperties(Mode source, Mode destination, IEnumerable<string> excludedProperties)
		{
			base.CopyModeProperties(source, destination, excludedProperties);

			// A null exclusion list copies both properties. Otherwise each property is skipped
			// only when its exact name appears in the list.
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
