/*
 * An abstract director that moves its actor along walls on each cue tick, keeping one side (left
 * or right) next to a wall. On each tick it hit-tests a strip beside the actor on the hugged side,
 * using the subclass's IsWall to decide which solid blocks count. If no wall is found there, it
 * turns toward that side. It then moves one step in the current direction, with the offset
 * confined to the game area. If the move bounces, it turns away from the wall and retries, up to
 * three attempts per tick. The two offset objects are reused on every tick.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using Haplous.Properties;

namespace Haplous
{
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance"), DebuggerDisplay("WallHuggingDirector: Name={Name}")]
    public abstract class WallHuggingDirector : SynchronizedDirector
    {
        /// <summary>
        /// Forward motion, stored as a Y offset of one step and passed through
        /// CurrentDirection.Translate before each move.
        /// </summary>
        [NotNull]
        private readonly PositionInt32 _offsetAhead = new PositionInt32(0, 0);
        /// <summary>
        /// The probe offset for the hugged side; its Y value is recomputed on every attempt from
        /// the actor's current width.
        /// </summary>
        [NotNull]
        private readonly PositionInt32 _offsetAside = new PositionInt32(0, 0);
        private readonly DirectionKind _huggingWall;
        private readonly int _step;

        protected WallHuggingDirector([NotNull] Game game, [NotNull] string name, [NotNull] Actor actor, [NotNull] Cue cue, DirectionKind initialDirection, DirectionKind huggingWall, int stepSize) : base(game, name, actor, cue)
        {
            // Only Left or Right is accepted; Up, Down, None or any other value reaches the
            // default branch and throws.
            switch (huggingWall)
            {
                default:
                    throw new ArgumentOutOfRangeException("huggingWall", huggingWall, Resources.Error_HuggingWallArgumentInvalid);

                case DirectionKind.Left:
                case DirectionKind.Right:
                    // stepSize must be at least 1; zero or a negative value throws.
                    if (stepSize <= 0)
                        throw new ArgumentOutOfRangeException("stepSize", stepSize, Resources.Error_StepSizeArgumentInvalid);

                    _step = stepSize;
                    _offsetAhead.Y = _step;
                    _huggingWall = huggingWall;

                    CurrentDirection.Value = initialDirection;
                    break;
            }
        }

        protected override void OnTick()
        {
            TryMove(0);
        }
        
        private void TryMove(int attempt)
        {
            // Attempts 0, 1 and 2 are allowed, so at most three moves are tried per tick; at the
            // third the method returns without moving.
            if (attempt >= 3)
                return;

            // Actor width plus half a step, using integer division; for example, width 20 and step
            // 5 give 20 + 2 = 22.
            _offsetAside.Y = Actor.Size.Width + (_step / 2);
            
            var blocksAside = CurrentDirection.HitTest(Game, Actor.Position, _offsetAside, _huggingWall, Actor.Size).ToArray();
            var nearestWalls = blocksAside.Where(IsWall).ToArray();

            // With no wall beside the actor, it turns toward the hugged side, so a director
            // hugging Left turns left when the wall ends.
            if (nearestWalls.Length <= 0)
                CurrentDirection.Rotate(_huggingWall);

            // With no direction set, no move is attempted on this tick.
            if (CurrentDirection.Value != DirectionKind.None)
            {
                var movementOffset = CurrentDirection.Translate(_offsetAhead);
                
                // The offset is clamped to the game area before the move is applied. A blocked move
                // turns away from the hugged wall and tries again.
                ConfineToGameArea(movementOffset);
                // A move counts as blocked if any outcome it returns is Bounce, even when other
                // outcomes are Permitted.
                if (Move(movementOffset).Values.Contains(OutcomeKind.Bounce))
                {
                    // Turns away from the wall: a director hugging Left rotates Right, and one
                    // hugging Right rotates Left, before the next attempt.
                    CurrentDirection.Rotate(_huggingWall == DirectionKind.Left ? DirectionKind.Right : DirectionKind.Left);
                    TryMove(attempt + 1);
                }
            }
        }

        /// <summary>
        /// Solid blocks that fail this test are ignored by the probe, so the actor behaves as if
        /// nothing were beside it.
        /// </summary>
        protected abstract bool IsWall([NotNull] SolidGraphicBlock candidate);
    }
}
