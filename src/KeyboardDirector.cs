namespace Haplous
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Input;
    using Core;
    using Properties;
    using JetBrains.Annotations;

    /// <summary>
    /// Represents a director which moves an actor based on the arrow keys of the Windows keyboard.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    [DebuggerDisplay("KeyboardDirector: Name={Name}")]
    public class KeyboardDirector : SynchronizedDirector
    {
        #region Synchronized Fields
        private readonly int _step;

        [NotNull]
        private readonly PositionInt32 _offset = new PositionInt32(0, 0);

        private bool _enabled = true;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardDirector"/> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="name">The name.</param>
        /// <param name="actor">The actor.</param>
        /// <param name="cue">The cue.</param>
        /// <param name="stepSize">The step size.</param>
        /// <exception cref="ArgumentNullException"><paramref name="game"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> is <see cref="String.Empty"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> is all white space.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="actor"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="cue"/> is <c>null</c> (<c>Nothing</c> in VB).</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="stepSize"/> is <c>0</c> or less.</exception>
        public KeyboardDirector([NotNull] Game game, [NotNull] string name, [NotNull] Actor actor, [NotNull] Cue cue, int stepSize)
            : base(game, name, actor, cue)
        {
            // A zero or negative step is refused; every key then moves the actor by a whole
            // positive step.
            if (stepSize <= 0)
            {
                throw new ArgumentOutOfRangeException("stepSize", stepSize, Resources.Error_StepSizeArgumentInvalid);
            }

            _step = stepSize;
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // OnPropertyChanged stores the value and raises the notification for "Enabled".
                OnPropertyChanged("Enabled", ref _enabled, value);
            }
        }

        protected override void OnTick()
        {
            if (!_enabled)
            {
                return;
            }

            // The offset is reset every tick so a key released since the last tick no longer moves
            // the actor.
            _offset.Set(0, 0);

            // Keyboard state is read on the dispatcher thread, since WPF keyboard queries need the
            // UI thread while the cue may tick elsewhere.
            Dispatcher.Invoke(() =>
            {
                if (Keyboard.IsKeyDown(Key.Down))
                {
                    _offset.Y = _step;
                }

                if (Keyboard.IsKeyDown(Key.Up))
                {
                    // Up subtracts from the Down value, so holding both cancels out to 0; for a
                    // step of 5, Down alone gives 5, both give 0.
                    _offset.Y -= _step;
                }

                if (Keyboard.IsKeyDown(Key.Left))
                {
                    _offset.X = -_step;
                }

                if (Keyboard.IsKeyDown(Key.Right))
                {
                    // Right adds to the Left value in the same way, so Left and Right together
                    // give no horizontal movement.
                    _offset.X += _step;
                }
            });

            // The position before the move is kept so the reported direction reflects the movement
            // actually made after confinement, not just the keys pressed.
            int previousX = Actor.Position.X;
            int previousY = Actor.Position.Y;
            // The offset is confined before moving, so a key pushing against the edge can give no
            // movement and a direction of None.
            ConfineToGameArea(_offset);
            Move(_offset);
            int x = Actor.Position.X;
            int y = Actor.Position.Y;
            var direction = DirectionKind.None;

            if (y > previousY)
            {
                direction = DirectionKind.Down;
            }
            else if (y < previousY)
            {
                direction = DirectionKind.Up;
            }

            // Horizontal movement is checked last and overrides vertical, so a diagonal move is
            // reported as Left or Right.
            if (x > previousX)
            {
                direction = DirectionKind.Right;
            }
            else if (x < previousX)
            {
                direction = DirectionKind.Left;
            }

            CurrentDirection.Value = direction;
        }
    }
}
