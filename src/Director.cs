/*
 * Base for controllers that steer one actor while a particular game mode is active. Each instance
 * subscribes to the game's lifecycle and mode-change events. It forwards them to the overridable
 * OnStarting, OnStarted, OnStopping and OnStopped hooks only when its own mode is involved, and it
 * toggles IsActive along the way. Subclasses move the actor through the protected Move overloads,
 * which refuse to run while inactive and wrap each move in a director update on every other
 * actor's position. The direction is snapshotted at game start so that it can be restored later.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
    [DebuggerDisplay("Director: Name={Name}")]
    public abstract class Director : ElementBase
    {
        /// <summary>
        /// Zero offsets used by the single-argument Move overloads, so that the dimension not
        /// passed in stays unchanged.
        /// </summary>
        [NotNull] private static readonly SizeInt32 _emptySize = new SizeInt32(0, 0);
        [NotNull] private static readonly PositionInt32 _emptyPosition = new PositionInt32(0, 0);

        [NotNull] private readonly Actor _actor;
        /// <summary>
        /// The mode that was active when the director was constructed. Every handler compares
        /// against this fixed value, so a director created under one mode responds only to that
        /// mode.
        /// </summary>
        [NotNull] private readonly Mode _mode;
        [NotNull] private readonly string _name;
        [NotNull] private readonly Direction _currentDirection = new Direction();

        private bool _isActive;
        /// <summary>
        /// Written by SnapDirection and read back by ResetDirection.
        /// </summary>
        private DirectionKind _startingDirection;


        protected Director([NotNull] Game game, [NotNull] string name, [NotNull] Actor actor)
            : base(game)
        {
            Validation.ValidateArgument(name, "name", StringMustNotBe.NullOrEmptyOrWhiteSpace, null);
            Validation.ValidateArgument(actor, "actor");

            // Handlers for both the lifecycle and the mode-change events are attached here; this
            // class never detaches them.
            game.ModeChanging += ModeChanging;
            game.ModeChanged += ModeChanged;
            game.Starting += GameStarting;
            game.Started += GameStarted;
            game.Stopping += GameStopping;
            game.Stopped += GameStopped;

            _mode = game.ActiveMode;
            _name = name;
            _actor = actor;
        }


        [NotNull]
        public Direction CurrentDirection { get { return _currentDirection; } }

        [NotNull]
        public Mode Mode { get { return _mode; } }

        [NotNull]
        public Actor Actor { get { return _actor; } }

        public bool IsActive { get { return _isActive; } set { OnPropertyChanged("IsActive", ref _isActive, value); } }

        public override string Name { get { return _name; } }


        public void ResetDirection()
        {
            _currentDirection.Value = _startingDirection;
        }

        public void SnapDirection()
        {
            _startingDirection = _currentDirection.Value;
        }

        /// <summary>
        /// Captures the direction at game start so that ResetDirection later returns to it.
        /// </summary>
        protected override void OnGameStarting()
        {
            SnapDirection();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void GameStopped([CanBeNull] object sender, [NotNull] EventArgs e)
        {
            try
            {
                // Start and stop events are ignored unless the game's current mode is this
                // director's mode. IsActive changes only on the Started and Stopped events, not on
                // the Starting and Stopping ones.
                if (Game.ActiveMode == _mode)
                {
                    LogToDebug("Game stopped");

                    IsActive = false;

                    OnStopped();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from subclass hooks go to the error manager instead of escaping into
                // the game's event invocation, so one failing director does not prevent later
                // handlers from running.
                ErrorManager.OnUnhandledException(ex);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void GameStopping([CanBeNull] object sender, [NotNull] EventArgs e)
        {
            try
            {
                if (Game.ActiveMode == _mode)
                {
                    LogToDebug("Game stopping");

                    OnStopping();
                }
            }
            catch (Exception ex)
            {
                ErrorManager.OnUnhandledException(ex);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void GameStarted([CanBeNull] object sender, [NotNull] EventArgs e)
        {
            try
            {
                if (Game.ActiveMode == _mode)
                {
                    LogToDebug("Game started");

                    IsActive = true;

                    OnStarted();
                }
            }
            catch (Exception ex)
            {
                ErrorManager.OnUnhandledException(ex);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void GameStarting([CanBeNull] object sender, [NotNull] EventArgs e)
        {
            try
            {
                if (Game.ActiveMode == _mode)
                {
                    LogToDebug("Game starting");

                    OnStarting();
                }
            }
            catch (Exception ex)
            {
                ErrorManager.OnUnhandledException(ex);
            }
        }

        [NotNull]
        public IEnumerable<SolidGraphicBlock> HitTest([NotNull] PositionInt32 position, [NotNull] SizeInt32 size)
        {
            Validation.ValidateArgument(position, "position");
            Validation.ValidateArgument(size, "size");

            foreach (Layer layer in Game.Layers)
            {
                foreach (IElement element in layer.Elements)
                {
                    var solid = element as SolidGraphicBlock;

                    if (solid == null)
                    {
                        continue;
                    }

                    if (position.IsOverlapping(size, solid.Position, solid.Size, position))
                    {
                        yield return solid;
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ModeChanging([CanBeNull] object sender, [NotNull] ModeChangeEventArgs e)
        {
            try
            {
                // The two checks are independent, so when the previous and new modes are the same,
                // this director receives OnStopping followed by OnStarting.
                if (e.PreviousMode == _mode)
                {
                    OnStopping();
                }

                if (e.NewMode == _mode)
                {
                    OnStarting();
                }
            }
            catch (Exception ex)
            {
                ErrorManager.OnUnhandledException(ex);
            }
        }

        protected virtual void OnStarting()
        {
        }

        protected virtual void OnStopping()
        {
        }

        /// <summary>
        /// Runs once the switch completes: the leaving controller is deactivated first, then the
        /// entering one is activated.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ModeChanged([CanBeNull] object sender, [NotNull] ModeChangeEventArgs e)
        {
            try
            {
                if (e.PreviousMode == _mode)
                {
                    // IsActive is updated before each hook, so OnStopped and OnStarted see the new
                    // state.
                    IsActive = false;

                    OnStopped();
                }

                if (e.NewMode == _mode)
                {
                    IsActive = true;

                    OnStarted();
                }
            }
            catch (Exception ex)
            {
                ErrorManager.OnUnhandledException(ex);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected virtual void OnStarted()
        {
        }

        protected virtual void OnStopped()
        {
        }

        [NotNull]
        protected IDictionary<ISolidGraphicBlock, OutcomeKind> Move([NotNull] PositionInt32 relativePosition)
        {
            return Move(relativePosition, _emptySize);
        }

        [NotNull]
        protected IDictionary<ISolidGraphicBlock, OutcomeKind> Move([NotNull] SizeInt32 relativeSize)
        {
            return Move(_emptyPosition, relativeSize);
        }

        [NotNull, SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        protected IDictionary<ISolidGraphicBlock, OutcomeKind> Move([NotNull] PositionInt32 relativePosition, [NotNull] SizeInt32 relativeSize)
        {
            Validation.ValidateArgument(relativePosition, "relativePosition");
            Validation.ValidateArgument(relativeSize, "relativeSize");

            // Moving is allowed only while IsActive is true, which runs from just before OnStarted
            // until just before OnStopped; at any other time LockedException is thrown.
            if (!_isActive)
            {
                throw new LockedException("This controller is not active.");
            }

            // Every other actor's position enters director-update state before the move and leaves
            // it in the finally block, even when Actor.Move throws; the moving actor itself is
            // excluded.
            Lock();

            try
            {
                // Offsets are added component by component to clones of the actor's position and
                // size. For example, an actor at (10, 5) moved by (3, -2) with a zero size offset
                // is asked to go to (13, 3) at its current size.
                PositionInt32 newPosition = _actor.Position.Clone();
                newPosition.Set(newPosition.X + relativePosition.X, newPosition.Y + relativePosition.Y);

                SizeInt32 newSize = _actor.Size.Clone();
                newSize.Set(newSize.Width + relativeSize.Width, newSize.Height + relativeSize.Height);

                return _actor.Move(newPosition, newSize);
            }
            finally
            {
                Unlock();
            }
        }

        private void Unlock()
        {
            foreach (Layer layer in Game.Layers)
            {
                foreach (IElement element in layer.Elements)
                {
                    var actor = element as Actor;
                    if (actor == null || actor == _actor)
                    {
                        continue;
                    }

                    actor.Position.FinishDirectorUpdate();
                }
            }
        }

        private void Lock()
        {
            foreach (Layer layer in Game.Layers)
            {
                foreach (IElement element in layer.Elements)
                {
                    var actor = element as Actor;
                    if (actor == null || actor == _actor)
                    {
                        continue;
                    }

                    actor.Position.StartDirectorUpdate();
                }
            }
        }

        /// <summary>
        /// Clamps the offset in place so that the actor stays inside the game area on each axis,
        /// judged from the actor's current position, so call this before Move. For example, with a
        /// game width of 100, an actor at X 90 with width 8 and an offset of 5 would reach 103, so
        /// the offset becomes 100 - 98 = 2. An actor at X 3 with an offset of -5 gets -3 instead
        /// and lands on 0.
        /// </summary>
        protected virtual void ConfineToGameArea([NotNull] PositionInt32 relativePosition)
        {
            Validation.ValidateArgument(relativePosition, "relativePosition");

            // X

            if (Actor.Position.X + relativePosition.X < 0)
            {
                relativePosition.X = -Actor.Position.X;
            }
            else if (Actor.Position.X + relativePosition.X + Actor.Size.Width > Game.Size.Width)
            {
                relativePosition.X = Game.Size.Width - (Actor.Position.X + Actor.Size.Width);
            }

            // Y

            if (Actor.Position.Y + relativePosition.Y < 0)
            {
                relativePosition.Y = -Actor.Position.Y;
            }
            else if (Actor.Position.Y + relativePosition.Y + Actor.Size.Height > Game.Size.Height)
            {
                relativePosition.Y = Game.Size.Height - (Actor.Position.Y + Actor.Size.Height);
            }
        }
    }
}
