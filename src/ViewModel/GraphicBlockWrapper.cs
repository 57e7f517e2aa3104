/*
 * Adds image presentation to BlockWrapper, mapping a graphic block's picture source and
 * visualization settings onto tile-brush properties (Image, Stretch, Viewport, ViewportUnits,
 * TileMode) and onto Visibility. Relevant property changes only request a recalculation. A flag
 * merges the requests, so a pool thread waits 25 ms and then runs RecalculateImage on the
 * dispatcher, which claims the flag and recomputes everything. While the game is not playing, no
 * request is queued, and a pending request is dropped.
 */
using Haplous.Core;
using JetBrains.Annotations;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using SD = System.Drawing;

namespace Haplous.ViewModel
{
    [DebuggerDisplay("GraphicBlockWrapper: Name={Block.Name}")]
    internal class GraphicBlockWrapper : BlockWrapper
    {
        #region Private fields

        [NotNull]
        private readonly object _recalculationQueueLock = new object();

        [CanBeNull]
        private SD.Image _image;

        /// <summary>
        /// Is true from the moment a request is queued until RecalculateImage claims it. The flag
        /// is read without the lock for the quick path and changed under the lock for the claim.
        /// </summary>
        private volatile bool _recalculationQueued;
        private Stretch _stretch;
        private TileMode _tileMode;
        private Rect _viewport;
        private BrushMappingMode _viewportUnits;

        #endregion Private fields

        [SuppressMessage(
            "Microsoft.Usage",
            "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public GraphicBlockWrapper(
            [NotNull] GameAreaViewModel viewModel,
            [NotNull] IGraphicBlock block,
            int zOrder)
            : base(viewModel, block, zOrder)
        {
            // The image and visualization subscriptions were already added by the base constructor
            // through the overridden SubscribeToBlockCallbacks. Only the first calculation is
            // requested here.
            RequestImageRecalculation();
        }

        [NotNull]
        public IGraphicBlock Block
        {
            get { return (IGraphicBlock)base.Block; }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [UsedImplicitly]
        [CanBeNull]
        public SD.Image Image
        {
            get { return _image; }
            private set { OnPropertyChanged("Image", ref _image, value); }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [UsedImplicitly]
        public Rect Viewport
        {
            get { return _viewport; }
            private set { OnPropertyChanged("Viewport", ref _viewport, value); }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [UsedImplicitly]
        public BrushMappingMode ViewportUnits
        {
            get { return _viewportUnits; }
            private set { OnPropertyChanged("ViewportUnits", ref _viewportUnits, value); }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [UsedImplicitly]
        public TileMode TileMode
        {
            get { return _tileMode; }
            private set { OnPropertyChanged("TileMode", ref _tileMode, value); }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [UsedImplicitly]
        public Stretch Stretch
        {
            get { return _stretch; }
            private set { OnPropertyChanged("Stretch", ref _stretch, value); }
        }

        #region Overrides of BlockWrapper
        protected override void UnsubscribeFromBlockCallbacks()
        {
            // Removes this class's handlers before the base class removes its own.
            Block.PictureSource.PropertyChanged -= ImagePropertyChanged;
            Block.Visualization.PropertyChanged -= ImagePropertyChanged;
            base.UnsubscribeFromBlockCallbacks();
        }

        #endregion Overrides of BlockWrapper

        #region Helpers

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ImagePropertyChanged(
            [CanBeNull] object sender,
            [NotNull] System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                switch (e.PropertyName)
                {
                    // Other property names do not affect the brush and are ignored.
                    case "ActiveImage":
                    case "Origin":
                    case "Tiling":
                    case "Visible":
                    case "Scaling":
                        RequestImageRecalculation();
                        break;
                }
            }
            catch (Exception exception)
            {
                ErrorManager.OnUnhandledException(exception);
            }
        }

        private void RequestImageRecalculation()
        {
            // Return if playback stopped
            if (!Block.Game.IsPlaying)
                return;

            // If calculation already queued, return
            if (_recalculationQueued)
                return;

            // Enter lock, return if calculation already queued
            lock (_recalculationQueueLock)
            {
                // A second check under the lock. Two threads can both pass the unlocked check, but
                // only one sets the flag and queues work.
                if (_recalculationQueued)
                    return;

                _recalculationQueued = true;
            }

            // Return if playback stopped
            if (!Block.Game.IsPlaying)
            {
                // The game stopped after the flag was set. Clearing the flag keeps later requests
                // from being ignored forever.
                _recalculationQueued = false;
                return;
            }

            ThreadPool.QueueUserWorkItem(
                x =>
                {
                    // The delay lets a burst of changes merge into one recalculation. Example:
                    // three changes within 25 ms produce a single RecalculateImage.
                    Thread.Sleep(25);

                    // Return if playback stopped
                    if (!Block.Game.IsPlaying)
                    {
                        _recalculationQueued = false;
                        return;
                    }

                    // Runs on the dispatcher thread because it sets bound properties. Invoke
                    // blocks the pool thread until the recalculation finishes.
                    Dispatcher.Invoke(RecalculateImage);
                });
        }

        private void RecalculateImage()
        {
            // Return if playback stopped
            if (!Block.Game.IsPlaying)
            {
                // If the game stopped while the work waited, the flag is cleared so that a later
                // request can queue.
                _recalculationQueued = false;
                return;
            }

            // Return if calculation no longer required
            if (!_recalculationQueued)
                return;

            // Enter lock, return if calculation no longer required
            lock (_recalculationQueueLock)
            {
                // Clear recalculation-pending flag
                if (!_recalculationQueued)
                    return;

                _recalculationQueued = false;
            }

            // Set first because the switch below reads _image.
            Image = Block.PictureSource.ActiveImage;

            // With no image there is nothing to scale, so it is laid out as the original size.
            switch (_image == null ? PictureScalingKind.Original : Block.Visualization.Scaling)
            {
                // A 1x1 relative viewport covers the whole block, and Stretch.None leaves the
                // image at its own size.
                case PictureScalingKind.Original:
                    Stretch = Stretch.None;
                    Viewport = new Rect(0, 0, 1, 1);
                    break;

                // The viewport is the image size as a fraction of the block. Example: a 64x32
                // image on a 128x128 block gives width 0.5 and height 0.25.
                case PictureScalingKind.Stretch:
                    Stretch = Stretch.Uniform;
                    Viewport = new Rect(
                        0,
                        0,
                        (double)_image.Size.Width / Block.Size.Width,
                        (double)_image.Size.Height / Block.Size.Height);
                    break;

                case PictureScalingKind.Tile:
                    Stretch = Stretch.None;
                    Viewport = new Rect(
                        0,
                        0,
                        (double)_image.Size.Width / Block.Size.Width,
                        (double)_image.Size.Height / Block.Size.Height);
                    break;
            }

            // ViewportUnits is RelativeToBoundingBox in every case, so the Viewport fractions
            // above are taken against the block. All three repeat kinds use TileMode.Tile.
            switch (Block.Visualization.Tiling)
            {
                case TileKind.None:
                    TileMode = TileMode.None;
                    ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
                    break;

                case TileKind.HorizontalRepeat:
                    TileMode = TileMode.Tile;
                    ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
                    break;

                case TileKind.VerticalRepeat:
                    ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
                    TileMode = TileMode.Tile;
                    break;

                case TileKind.HorizontalAndVerticalRepeat:
                    ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
                    TileMode = TileMode.Tile;
                    break;
            }

            // Collapsed rather than Hidden, so the element takes no layout space when it is not
            // visible.
            if (Block.Visualization.Visible)
                Visibility = Visibility.Visible;
            else
                Visibility = Visibility.Collapsed;
        }

        #endregion Helpers

        /// <summary>
        /// Runs during the BlockWrapper constructor, before this constructor body. The field
        /// initializers have already run by then, so the lock object exists.
        /// </summary>
        protected override void SubscribeToBlockCallbacks()
        {
            Block.PictureSource.PropertyChanged += ImagePropertyChanged;
            Block.Visualization.PropertyChanged += ImagePropertyChanged;
            base.SubscribeToBlockCallbacks();
        }
    }
}
