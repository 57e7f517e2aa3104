/*
 * Hosts one Game for display and exposes a flat, read-only collection of wrapper objects, one per
 * graphic or text element. It derives ScaleX and ScaleY from the view's actual size divided by the
 * game's size. Assigning Game unhooks, tears down and stops the old game, then starts the new one,
 * builds its wrappers on the dispatcher, and raises the scale and size notifications. The wrappers
 * listen to this object for scale changes, so size changes reach them through PropertyChanged.
 * Background elements are not wrapped; instead they feed BackgroundImage.
 */
using Haplous.Core;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using SD = System.Drawing;

namespace Haplous.ViewModel
{
    [DebuggerDisplay("GameAreaViewModel: Size={_actualSize.Width},{_actualSize.Height}")]
    [UsedImplicitly]
    [SuppressMessage(
        "Microsoft.Performance",
        "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class GameAreaViewModel : DisposableNotifyObject
    {
        [NotNull]
        private readonly ReadOnlyObservableCollection<object> _visualElementsReadOnly;

        /// <summary>
        /// NaN until the view reports its size, so the scales are NaN until then as well.
        /// </summary>
        [NotNull]
        private readonly Size<double> _actualSize =
            new Size<double>(double.NaN, double.NaN);

        [NotNull]
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        [NotNull]
        private readonly ObservableCollection<object> _visualElements = new ObservableCollection<object>();

        private SD.Image _backgroundImage;
        [CanBeNull]
        private Game _game;

        public GameAreaViewModel()
        {
            // A read-only view over the same collection, so additions and clears show through to
            // bindings.
            _visualElementsReadOnly = new ReadOnlyObservableCollection<object>(_visualElements);

            // Subscribe to size changed events to recalculated scale and position
            _actualSize.PropertyChanged += SizeChanged;
        }

        public double ScaleX
        {
            get
            {
                // With no game, the scale is 1, so anything wrapped draws at game size.
                if (_game == null)
                    return 1;

                // Example: an actual width of 800 over a game width of 400 gives 2.0. This is
                // double division, so a game width of zero gives infinity rather than an
                // exception.
                return _actualSize.Width / _game.Size.Width;
            }
        }

        public double ScaleY
        {
            get
            {
                if (_game == null)
                    return 1;

                return _actualSize.Height / _game.Size.Height;
            }
        }

        public SizeInt32 GameSize
        {
            get
            {
                if (_game == null)
                    return null;

                return _game.Size;
            }
        }

        [NotNull]
        public ReadOnlyObservableCollection<object> VisualElements
        {
            get { return _visualElementsReadOnly; }
        }

        [NotNull]
        public Size<double> ActualSize
        {
            get { return _actualSize; }
        }

        [CanBeNull]
        public Game Game
        {
            get { return _game; }
            set
            {
                // Captured before the call below, which assigns value into _game through the ref.
                var oldValue = _game;

                // Return if unchanged
                if (!OnPropertyChanged("Game", ref _game, value))
                    return;

                // If old exists...
                if (oldValue != null)
                {
                    // Unsubscribe from game size changes
                    oldValue.Size.PropertyChanged -= SizeChanged;
                    // Detaches the background handlers added in InitializeBackground, one for each
                    // Background element in any layer.
                    foreach (var background in oldValue.Layers.SelectMany(layer => layer.Elements).OfType<Background>())
                        background.PictureSource.PropertyChanged -= BackgroundImageChanged;

                    // Disposes the wrappers first so their handlers come off before the old game
                    // is stopped.
                    Dispatcher.Invoke(TerminateVisualElements);
                    oldValue.Stop();
                }

                // If new exists...
                if (_game != null)
                {
                    // Starts the game before building wrappers, because a GraphicBlockWrapper only
                    // queues its first image calculation when the game is already playing.
                    _game.Start();
                    Dispatcher.Invoke(InitializeVisualElements);

                    // Subscribe to game size changes
                    _game.Size.PropertyChanged += SizeChanged;
                }

                // The scales and the game size are read from the game, so they change with it.
                OnPropertyChanged("ScaleX");
                OnPropertyChanged("ScaleY");
                OnPropertyChanged("GameSize");
            }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [UsedImplicitly]
        [CanBeNull]
        public SD.Image BackgroundImage
        {
            get { return _backgroundImage; }
            private set { OnPropertyChanged("BackgroundImage", ref _backgroundImage, value); }
        }

        /// <summary>
        /// Serves both ActualSize and the game's Size, since a change to either one changes the
        /// ratio.
        /// </summary>
        private void SizeChanged([CanBeNull] object sender, [NotNull] PropertyChangedEventArgs e)
        {
            // Optimize for nested properties
            switch (e.PropertyName)
            {
                case "Width":
                    OnPropertyChanged("ScaleX");
                    break;
                case "Height":
                    OnPropertyChanged("ScaleY");
                    break;
            }
        }

        private void InitializeVisualElements()
        {
            var initializedElements = new List<object>();

            _lock.EnterWriteLock();
            try
            {
                // Counts only wrapped elements across all layers in order. Backgrounds skip the
                // increment through continue. Example: layers A {background, x} and B {y} give x 0
                // and y 1.
                var index = 0;
                foreach (var layer in _game.Layers)
                    foreach (var element in layer.Elements)
                    {
                        var background = element as Background;
                        if (background != null)
                        {
                            // With several backgrounds, the last one read sets BackgroundImage,
                            // and each one stays subscribed.
                            InitializeBackground(background);
                            continue;
                        }

                        object wrapper;

                        var graphicBlock = element as IGraphicBlock;
                        if (graphicBlock != null)
                            wrapper = InitializeGraphicBlock(graphicBlock, index);
                        else
                        {
                            var text = element as ITextBlock;
                            if (text != null)
                                wrapper = InitializeTextBlock(text, index);
                            else
                                throw new HaplousException(string.Format(
                                    CultureInfo.InvariantCulture,
                                    "Unknown element type: \"{0}.{1}\".",
                                    element.GetType().Namespace,
                                    element.GetType().Name));
                        }

                        index ++;

                        if (wrapper != null)
                            initializedElements.Add(wrapper);
                        }

                // Added only after every element is handled, so an unknown element type throws
                // before anything reaches the visible collection.
                foreach (var element in initializedElements)
                    _visualElements.Add(element);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:Dispose objects before losing scope")]
        [NotNull]
        private object InitializeTextBlock([NotNull] ITextBlock text, int zOrder)
        {
            return new TextBlockWrapper(
                this,
                text,
                zOrder);
        }

        private void InitializeBackground([NotNull] Background background)
        {
            background.PictureSource.PropertyChanged += BackgroundImageChanged;
            // Takes the current image now, because the subscription above only reports later
            // changes.
            BackgroundImage = background.PictureSource.ActiveImage;
        }

        /// <summary>
        /// Only reacts when the sender is a background's PictureSource and its active image changed.
        /// </summary>
        private void BackgroundImageChanged(object sender, PropertyChangedEventArgs e)
        {
            var pictureSource = sender as PictureSource;
            if (pictureSource == null)
                return;

            if (e.PropertyName == "ActiveImage")
                BackgroundImage = pictureSource.ActiveImage;
        }
        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:Dispose objects before losing scope")]
        [NotNull]
        private object InitializeGraphicBlock([NotNull] IGraphicBlock graphicBlock, int zOrder)
        {
            return new GraphicBlockWrapper(
                this,
                graphicBlock,
                zOrder);
        }

        private void TerminateVisualElements()
        {
            _lock.EnterWriteLock();
            try
            {
                // Disposing a wrapper removes its handlers from the block, the game and this view
                // model.
                foreach (var element in _visualElements.OfType<System.IDisposable>())
                    element.Dispose();

                _visualElements.Clear();
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Stops the game but keeps it assigned and keeps its wrappers.
        /// </summary>
        public void Unloaded()
        {
            if (_game != null)
                _game.Stop();
        }
    }
}
