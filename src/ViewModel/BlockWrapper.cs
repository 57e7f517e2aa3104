/*
 * Projects a block's position and size from game units into view units by multiplying them by the
 * view model's ScaleX and ScaleY. It listens to the block, the block's Position, Size and Opacity,
 * the game's mode events and the view model's own property changes. ModeChanging drops the block
 * subscriptions, and ModeChanged adds them back and recomputes everything. Exceptions in handlers
 * go to ErrorManager instead of back to whoever raised the event. Subclasses extend the subscribe
 * and unsubscribe hooks to track more block properties.
 */
using Haplous.Core;
using JetBrains.Annotations;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Haplous.ViewModel
{
    [DebuggerDisplay("BlockWrapper: Name={_block.Name}")]
    internal class BlockWrapper : DisposableNotifyObject
    {
        #region Private fields

        // Constructor fields
        [NotNull]
        private readonly IBlock _block;

        [NotNull]
        private readonly GameAreaViewModel _viewModel;

        /// <summary>
        /// The index the view model assigns in layer-and-element order. Later elements get higher
        /// values.
        /// </summary>
        private readonly int _zOrder;
        private Visibility _visibility;
        [NotNull]
        private readonly Position<double> _position = new Position<double>();

        [NotNull]
        private readonly Size<double> _size = new Size<double>();

        #endregion Private fields

        [SuppressMessage(
            "Microsoft.Usage",
            "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public BlockWrapper(
            [NotNull] GameAreaViewModel viewModel,
            [NotNull] IBlock block,
            int zOrder)
        {
            _viewModel = viewModel;
            _block = block;
            _zOrder = zOrder;

            // This virtual call runs a subclass override before the subclass constructor body. The
            // fields must be assigned first, because GraphicBlockWrapper's override reads Block.
            SubscribeToBlockCallbacks();

            // Subscribe to game events
            _viewModel.Game.ModeChanging += ModeChanging;
            _viewModel.Game.ModeChanged += ModeChanged;
            // The view model raises ScaleX and ScaleY here, and those names lead to a
            // recalculation in SizeOrPositionPropertyChanged.
            _viewModel.PropertyChanged += SizeOrPositionPropertyChanged;

            // Computes the initial view values, because the subscriptions only react to later
            // changes.
            RecalculateX();
            RecalculateY();
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [UsedImplicitly]
        public int ZOrder
        {
            get { return _zOrder; }
        }

        [NotNull]
        protected IBlock Block
        {
            get { return _block; }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [NotNull]
        [UsedImplicitly]
        protected GameAreaViewModel ViewModel
        {
            get { return _viewModel; }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [NotNull]
        [UsedImplicitly]
        public Position<double> Position
        {
            get { return _position; }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [NotNull]
        [UsedImplicitly]
        public Size<double> Size
        {
            get { return _size; }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [UsedImplicitly]
        public Visibility Visibility
        {
            get { return _visibility; }
            protected set { OnPropertyChanged("Visibility", ref _visibility, value); }
        }

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        [UsedImplicitly]
        public double Opacity
        {
            // Read live from the block. OpacityChanged only raises the notification so that
            // bindings re-read this value.
            get { return _block.Opacity.Value; }
        }

        /// <summary>
        /// Removes the handlers on the block, on its game and on the view model, whose game may by
        /// now be another one, then disposes the position.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnsubscribeFromBlockCallbacks();
                _block.Game.ModeChanging -= ModeChanging;
                _block.Game.ModeChanged -= ModeChanged;
                _viewModel.PropertyChanged -= SizeOrPositionPropertyChanged;
                _position.Dispose();
            }

            base.Dispose(disposing);
        }

        protected virtual void SubscribeToBlockCallbacks()
        {
            _block.PropertyChanged += SizeOrPositionPropertyChanged;
            _block.Size.PropertyChanged += SizeOrPositionPropertyChanged;
            _block.Position.PropertyChanged += SizeOrPositionPropertyChanged;
            _block.Opacity.PropertyChanged += OpacityChanged;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void ModeChanging(
            [CanBeNull] object sender,
            [CanBeNull] ModeChangeEventArgs e)
        {
            try
            {
                // Pairs with OnModeChanged, which subscribes again. Block changes between the two
                // events are not tracked, but OnModeChanged recomputes everything afterwards.
                UnsubscribeFromBlockCallbacks();
            }
            catch (Exception exception)
            {
                // Reports the exception instead of letting it escape into the code that raised the
                // event.
                ErrorManager.OnUnhandledException(exception);
            }
        }

        protected virtual void UnsubscribeFromBlockCallbacks()
        {
            _block.PropertyChanged -= SizeOrPositionPropertyChanged;
            _block.Position.PropertyChanged -= SizeOrPositionPropertyChanged;
            _block.Size.PropertyChanged -= SizeOrPositionPropertyChanged;
            _block.Opacity.PropertyChanged -= OpacityChanged;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void OpacityChanged(
            [NotNull] object sender,
            [NotNull] System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                OnPropertyChanged("Opacity");
            }
            catch (Exception exception)
            {
                ErrorManager.OnUnhandledException(exception);
            }
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void ModeChanged(
            [CanBeNull] object sender,
            [CanBeNull] ModeChangeEventArgs e)
        {
            try
            {
                OnModeChanged();
            }
            catch (Exception exception)
            {
                ErrorManager.OnUnhandledException(exception);
            }
        }

        protected virtual void OnModeChanged()
        {
            // Subscribes again and recomputes, because block changes made during the mode switch
            // were not observed.
            SubscribeToBlockCallbacks();
            RecalculateX();
            RecalculateY();
            OnPropertyChanged("Opacity");
        }

        protected void RecalculateY()
        {
            // Example: a block height of 20 with ScaleY 1.5 gives a view height of 30. The Y
            // position is scaled the same way.
            _size.Height = _block.Size.Height * _viewModel.ScaleY;
            _position.Y = _block.Position.Y * _viewModel.ScaleY;
        }

        protected void RecalculateX()
        {
            _size.Width = _block.Size.Width * _viewModel.ScaleX;
            _position.X = _block.Position.X * _viewModel.ScaleX;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void SizeOrPositionPropertyChanged(
            [CanBeNull] object sender,
            [NotNull] System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Optimise for nested properties
                switch (e.PropertyName)
                {
                    // One handler serves the block, its Position and Size, and the view model, and
                    // the sender is not checked. A change to X, Width or ScaleX redoes only the
                    // horizontal axis.
                    case "X":
                    case "Width":
                    case "ScaleX":
                        RecalculateX();
                        break;

                    case "Y":
                    case "Height":
                    case "ScaleY":
                        RecalculateY();
                        break;

                    // Any other name, such as the view model's "Game" or a block property, goes to
                    // the overridable hook.
                    default:
                        OnBlockPropertyChanged(e.PropertyName);
                        break;
                }
            }
            catch (Exception exception)
            {
                ErrorManager.OnUnhandledException(exception);
            }
        }

        /// <summary>
        /// Does nothing here. Subclasses override it to react to block properties that are not
        /// geometry.
        /// </summary>
        protected virtual void OnBlockPropertyChanged([NotNull] string propertyName)
        {
        }
    }
}
