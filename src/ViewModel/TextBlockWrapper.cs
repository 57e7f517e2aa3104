/*
 * A view-model wrapper that exposes an ITextBlock's text, font, alignment and foreground for
 * binding. It turns model changes into its own notifications through Dispatcher.Invoke. Changes to
 * the block's Text, FontSize or FontFamily arrive through the OnBlockPropertyChanged override and
 * are re-raised under the same names. Changes to any channel of the Foreground Color are collapsed
 * into one "Foreground" notification. The handler attached to the Color in the constructor is
 * detached in Dispose.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using JetBrains.Annotations;

namespace Haplous.ViewModel
{
    using Dispatcher = Haplous.Core.Dispatcher;

    [DebuggerDisplay("TextBlockWrapper: Name={Block.Name}")]
    internal class TextBlockWrapper : BlockWrapper
    {
        public TextBlockWrapper([NotNull] GameAreaViewModel viewModel, [NotNull] ITextBlock block, int zOrder) : base(viewModel, block, zOrder)
        {
            // Changes inside the Color raise events on the Color object itself, not on the block,
            // so the wrapper subscribes to the Color directly.
            block.Foreground.PropertyChanged += ForegroundChanged;
        }
        
        [UsedImplicitly, NotNull, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Color Foreground
        {
            get { return Block.Foreground; }
        }

        [UsedImplicitly, NotNull, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public ITextBlock Block
        {
            // The constructor accepts only an ITextBlock, which it passes to the base constructor.
            get { return (ITextBlock)base.Block; }
        }

        [CanBeNull, UsedImplicitly, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string Text
        {
            get { return Block.Text; }
        }

        [UsedImplicitly, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public double FontSize
        {
            get { return Block.FontSize; }
        }

        /// <summary>
        /// The cast works because the HorizontalAlignment numbers match WPF TextAlignment; for
        /// example, Center (2) becomes TextAlignment.Center (2).
        /// </summary>
        [UsedImplicitly, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public TextAlignment TextAlignment
        {
            // ReSharper disable once PossibleInvalidCastException
            get { return (TextAlignment)Block.HorizontalAlignment; }
        }

        [UsedImplicitly, NotNull, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string FontFamily
        {
            get { return Block.FontFamily; }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the handler added in the constructor, so the Color no longer holds a
            // reference to this wrapper.
            if (disposing)
                Block.Foreground.PropertyChanged -= ForegroundChanged;

            base.Dispose(disposing);
        }

        private void ForegroundChanged([NotNull] object sender, [NotNull] PropertyChangedEventArgs e)
        {
            // Any of the four channel names maps to the single "Foreground" notification, so a
            // binding re-reads the whole Color.
            switch (e.PropertyName)
            {
                case "Alpha":
                case "Red":
                case "Green":
                case "Blue":
                    // Raised through Dispatcher.Invoke, as the block changes below are, rather
                    // than directly on the thread that changed the Color.
                    Dispatcher.Invoke(() => OnPropertyChanged("Foreground"));
                    break;
            }
        }
        
        protected override void OnBlockPropertyChanged(string propertyName)
        {
            // Only these three names are forwarded; any other block property raises nothing from
            // this override.
            switch (propertyName)
            {
                case "Text":
                case "FontSize":
                case "FontFamily":
                    // The wrapper's property names match the block's, so the incoming name is
                    // reused as is.
                    Dispatcher.Invoke(() => OnPropertyChanged(propertyName));
                    break;
            }
        }
    }
}
