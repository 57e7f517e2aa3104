/*
 * Names one layer of a game and holds its elements in a RootDictionary. Code that walks the game's
 * layers reads them in order, and the view model uses that order for z-order.
 */
using Haplous.Core;
using JetBrains.Annotations;
using System.Diagnostics;

namespace Haplous
{
    [DebuggerDisplay("Layer: Name={Name}")]
    public sealed class Layer : ElementBase
    {
        //Settings
        [NotNull]
        private readonly string _name;

        /// <summary>
        /// Holds the layer's elements. The view model and Actor.Move iterate this collection to
        /// find blocks and backgrounds.
        /// </summary>
        [NotNull]
        private readonly RootDictionary<IElement> _elements =
            new RootDictionary<IElement>("Elements");

        internal Layer([NotNull] Game game, [NotNull] string name)
            : base(game)
        {
            // Rejects a name that is null, empty or only whitespace.
            Validation.ValidateArgument(
                name,
                "name",
                StringMustNotBe.NullOrEmptyOrWhiteSpace);

            _name = name;
        }

        [NotNull]
        public RootDictionary<IElement> Elements
        {
            get { return _elements; }
        }

        #region Overrides of ElementBase
        public override string Name
        {
            get { return _name; }
        }

        #endregion
    }
}
