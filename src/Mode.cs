/*
 * Holds the name of one game mode. Actor uses Mode as a dictionary key to keep a separate director
 * per mode.
 */
using Haplous.Core;
using JetBrains.Annotations;
using System.Diagnostics;

namespace Haplous
{
    [DebuggerDisplay("Mode: Name={Name}")]
    public sealed class Mode : ElementBase
    {
        [NotNull]
        private readonly string _name;

        internal Mode([NotNull]Game game, [NotNull]string name)
            : base(game)
        {
            // Rejects a name that is null, empty or only whitespace.
            Validation.ValidateArgument(
                name,
                "name",
                StringMustNotBe.NullOrEmptyOrWhiteSpace);

            _name = name;
        }

        #region Overrides of ElementBase
        public override string Name
        {
            get {return _name; }
        }

        #endregion
    }
}
