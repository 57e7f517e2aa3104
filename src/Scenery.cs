/*
 * Scenery is a solid graphic block named within a game, adding no behaviour of its own; the define
 * keeps the suppression attribute below compiled.
 */
#define CODE_ANALYSIS

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous {
	[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
	[DebuggerDisplay("Scenery: Name={Name}; Size={Size.Width},{Size.Height}; Size={Size.Width},{Size.Height}")]
	public class Scenery: SolidGraphicBlock {
		/// <summary>
		/// Passes both arguments unchanged to the base constructor.
		/// </summary>
		public Scenery([NotNull] Game game, [NotNull] string name) : base(game, name) { }
	}
}
