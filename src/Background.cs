/*
 * A named graphic element: it gets per-mode picture source and visualization from Graphic and adds
 * only a name, which is checked on construction.
 */
using System.Diagnostics;
using JetBrains.Annotations;

namespace Haplous
{
	[DebuggerDisplay("Background: Name={Name}")]
	public sealed class Background : Graphic
	{
		[NotNull]
		private readonly string _name;

		public Background([NotNull] Game game, [NotNull] string name)
			: base(game)
		{
			Validation.ValidateArgument(name, "name", StringMustNotBe.NullOrEmptyOrWhiteSpace, null);

			_name = name;
		}

		public override string Name
		{
			get { return _name; }
		}
	}
}
