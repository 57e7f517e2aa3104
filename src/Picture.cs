/*
 * Binds a validated name to one fixed image for a game. The image comes back both as Image and,
 * for the IPicture interface, as ActiveImage.
 */
using Haplous.Core;
using JetBrains.Annotations;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;

namespace Haplous
{
    [DebuggerDisplay("Picture: Name={Name}")]
    public class Picture : ElementBase, IPicture, INotifyPropertyChanged
    {
        #region Construction

        [NotNull]
        private readonly Image _image;

        [NotNull]
        private readonly string _name;

        internal Picture(
            [NotNull] Game game,
            [NotNull] string name,
            [NotNull] Image image)
            : base(game)
        {
            // Rejects a name that is null, empty or only whitespace, and rejects a null image.
            Validation.ValidateArgument(
                name,
                "name",
                StringMustNotBe.NullOrEmptyOrWhiteSpace);

            Validation.ValidateArgument(image, "image");

            _name = name;
            _image = image;
        }

        #endregion Construction

        [NotNull]
        public Image Image
        { get { return _image; } }

        #region IPicture Members

        [NotNull]
        public override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The image to be drawn on the screen.
        /// </summary>
        public Image ActiveImage
        {
            // Returns the same image as Image. The value is fixed at construction, so it never
            // changes.
            get { return _image; }
        }

        #endregion IPicture Members
    }
}
