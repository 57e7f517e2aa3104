/*
 * Gives a game actor a separate Director for each Mode and moves the actor while resolving
 * collisions with other solid blocks. Directors live in a mode-keyed dictionary guarded by a
 * reader-writer lock, and the Director property reaches it through the game's active mode.
 * CopyModeProperties carries the director from one mode to another, and Reset and Snap pass on to
 * the active director. Move gathers an outcome from every solid block the new bounds overlap,
 * corrects the position for any that bounce, applies the new size and position, and only then
 * raises each block's OnCollision.
 */
using Haplous.Core;
using Haplous.Properties;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Haplous
{
    [DebuggerDisplay("Actor: Name={Name}; Size={_position.X),{_position.Y); Size={_size.Width),{_size.Height)")]
    [SuppressMessage(
        "Microsoft.Maintainability",
        "CA1501:AvoidExcessiveInheritance")]
    public abstract class Actor : SolidGraphicBlock
    {
        /// <summary>
        /// Guards _directors. The upgradeable read lock lets one thread check for a key and then
        /// add it without another thread adding the same key in between.
        /// </summary>
        [NotNull]
        private readonly ReaderWriterLockSlim _directorsLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Maps each mode to its director. A key with a null value means the mode has been looked
        /// up but has no director.
        /// </summary>
        [NotNull]
        private readonly Dictionary<Mode, Director> _directors = new Dictionary<Mode, Director>();

        protected Actor([NotNull] Game game, [NotNull] string name)
            : base(game, name)
        {
        }

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        [CanBeNull]
        [SuppressMessage(
            "Microsoft.Design",
            "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public Director Director
        {
            // Throws ModeException when the game has no active mode, so callers such as Reset and
            // Snap also throw in that state.
            get
            {
                var mode = Game.ActiveMode;
                if (mode == null)
                    throw new ModeException(string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Error_CannotSetPropertyNoActiveMode,
                        Game.Name));

                return GetDirector(mode);
            }
            set
            {
                var mode = Game.ActiveMode;
                if (mode == null)
                    throw new ModeException(string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Error_CannotSetPropertyNoActiveMode,
                        Game.Name));

                SetDirector(mode, value);
            }
        }

        #region Overrides of SolidGraphicBlock
        public override void CopyModeProperties(
            Mode source,
            Mode destination,
            IEnumerable<string> excludedProperties)
        {
            base.CopyModeProperties(source, destination, excludedProperties);
            EnforceNotDisposed();

            // A null exclusion list copies the director. Only the exact name "Director" in the
            // list suppresses the copy.
            if (excludedProperties == null || !excludedProperties.Contains("Director"))
                SetDirector(destination, GetDirector(source));
        }

        #endregion

        [CanBeNull]
        public Director GetDirector([NotNull] Mode mode)
        {
            Validation.ValidateArgument(mode, "mode");
            EnforceNotDisposed();

            // Only one thread can hold the upgradeable lock at a time. Because of that, the
            // lookup-then-Add below cannot race with another Add of the same mode, which
            // Dictionary.Add would reject with an exception.
            _directorsLock.EnterUpgradeableReadLock();
            try
            {
                Director director;
                if (_directors.TryGetValue(mode, out director))
                    return director;

                _directorsLock.EnterWriteLock();
                try
                {
                    // The first lookup of an unknown mode records a null entry, so later lookups
                    // find it through TryGetValue and take no write lock.
                    _directors.Add(mode, null);
                    return null;
                }
                finally
                {
                    _directorsLock.ExitWriteLock();
                }
            }
            finally
            {
                _directorsLock.ExitUpgradeableReadLock();
            }
        }

        private void SetDirector([NotNull] Mode mode, [CanBeNull] Director value)
        {
            Validation.ValidateArgument(mode, "mode");
            EnforceNotDisposed();

            _directorsLock.EnterUpgradeableReadLock();
            try
            {
                Director oldDirector;
                if (_directors.TryGetValue(mode, out oldDirector))
                {
                    // Setting the same instance returns before the write lock is taken, so no
                    // PropertyChanged is raised.
                    if (oldDirector == value)
                        return;

                    _directorsLock.EnterWriteLock();
                    try
                    {
                        _directors[mode] = value;
                    }
                    finally
                    {
                        _directorsLock.ExitWriteLock();
                    }
                }
                else
                {
                    _directorsLock.EnterWriteLock();
                    try
                    {
                        _directors.Add(mode, value);
                    }
                    finally
                    {
                        _directorsLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                _directorsLock.ExitUpgradeableReadLock();
            }

            // Raised after every lock is released, both when a mode is added and when its director
            // is replaced.
            OnPropertyChanged("Director");
        }

        #region State method overrides
        public override void Reset()
        {
            base.Reset();

            var director = Director;
            if (director != null)
                director.ResetDirection();
        }

        public override void Snap()
        {
            base.Snap();

            var director = Director;
            if (director != null)
                director.SnapDirection();
        }
        #endregion

        /// <summary>
        /// Returns every solid block that overlaps the requested bounds, each with the outcome that
        /// block chose, whether or not it bounced.
        /// </summary>
        [NotNull]
        internal IDictionary<ISolidGraphicBlock, OutcomeKind> Move(
            [NotNull] PositionInt32 newPosition,
            [NotNull] SizeInt32 newSize)
        {
            // Create collision candidate dictionary for OnColliding event to fill with outcomes for OnColliding events. Events raised after the queue processed.
            var eventQueue = new Dictionary<ISolidGraphicBlock, OutcomeKind>();

            // Iterate all candidates, acquiring "response" to collision and filling event queue
            var bounce = false;

            foreach (var layer in Game.Layers)
                foreach (var element in layer.Elements)
                {
                    var other = element as ISolidGraphicBlock;
                    // Skips elements that are not solid blocks, skips the actor itself, and skips
                    // blocks that do not overlap the new position and size.
                    if (
                        other == null ||
                        other == this ||
                        !newPosition.IsOverlapping(newSize, other.Position, other.Size, Position))
                    continue;

                    // Each overlapping block picks its own outcome from the old and the new
                    // bounds. Position and Size still hold the old values here.
                    var outcome = other.OnColliding(this, Position, Size, newPosition, newSize);
                    // Dictionary.Add throws if the same block object is found twice, for example
                    // if it sits in two layers.
                    eventQueue.Add(other, outcome);
                    bounce = bounce || (outcome == OutcomeKind.Bounce);
                }

            // If any candidates want to bounce, correct otherwise acquired new collision position
            if (bounce)
            {
                // Corrects against each bouncing block in turn. CorrectOverlap is called for its
                // effect on newPosition, and no result is kept.
                foreach (var pair in from p in eventQueue where p.Value == OutcomeKind.Bounce select p)
                {
                    var candidate = pair.Key;
                    newPosition.CorrectOverlap(newSize, candidate.Position, candidate.Size, Position, Size);
                }
            }

            // Set new collision position.
            Size.Set(newSize);
            // Size is applied before position. The OnCollision events come after both, so handlers
            // see the final bounds.
            Position.Set(newPosition);

            // For all out come candidates, raise events
            foreach (var p in eventQueue)
                p.Key.OnCollision(this, p.Value);

            // Return the actual collisions
            return eventQueue;
        }
    }
}
