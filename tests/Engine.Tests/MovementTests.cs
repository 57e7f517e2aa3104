/*
 * Tests how a Director moves an actor among solid blocks: collision outcomes from walls,
 * confinement to the 100x100 game area, the locked state after stopping, hit testing and deferred
 * change notices. The Start helper builds a fresh started game for each scenario, with a 10x10
 * actor at the origin and one wall 10 high.
 */
using System.Collections.Generic;
using System.Linq;
using Haplous.Core;
using Xunit;

namespace Haplous.Tests
{
    public class MovementTests
    {
        /// <summary>
        /// A started game with a 10x10 actor at (0,0), moved by an active director, and one wall.
        /// </summary>
        private static StepDirector Start(out TestActor actor, out Wall wall, int wallX, int wallWidth, OutcomeKind outcome = OutcomeKind.Bounce)
        {
            Layer layer;
            var game = TestWorld.Create(out layer);
            actor = layer.Place(new TestActor(game, "Actor"), 0, 0, 10, 10);
            wall = layer.Place(new Wall(game, "Wall", outcome), wallX, 0, wallWidth, 10);
            var director = new StepDirector(game, actor);
            game.Start();
            return director;
        }

        [Fact]
        public void ABounceStopsTheActorAgainstTheWallAndPermittedLetsItThrough()
        {
            TestActor actor;
            Wall wall;

            // The actor spans 0..10 and the wall 20..24. A 15-pixel step would overlap the wall,
            // so the bounce stops the actor at x=10, flush against it.
            var outcomes = Start(out actor, out wall, 20, 4).Step(15, 0);
            Assert.Equal(new[] { 10, 0 }, new[] { actor.Position.X, actor.Position.Y });
            Assert.Equal(OutcomeKind.Bounce, wall.Told);
            Assert.Equal(OutcomeKind.Bounce, outcomes[wall]);

            Start(out actor, out wall, 20, 4, OutcomeKind.Permitted).Step(15, 0);
            Assert.Equal(15, actor.Position.X);
            Assert.Equal(OutcomeKind.Permitted, wall.Told);

            // The wall at 12..14 is thinner than the 20-pixel step, and the end position 20..30
            // would not overlap it. The actor still stops at 2, so the whole path is checked, not
            // just the end.
            Start(out actor, out wall, 12, 2).Step(20, 0);
            Assert.Equal(2, actor.Position.X);

            // This wall touches the actor's right edge at x=10 but does not block a move straight
            // down: touching is not overlap, so nothing is reported.
            var outcomesAlongside = Start(out actor, out wall, 10, 4).Step(0, 5);
            Assert.Empty(outcomesAlongside);
            Assert.Null(wall.Told);
        }

        [Fact]
        public void ConfiningKeepsTheActorInTheGameAndMovingWhileInactiveIsRefused()
        {
            TestActor actor;
            Wall wall;
            var director = Start(out actor, out wall, 50, 4);

            director.Step(-5, 0, true);
            Assert.Equal(new[] { 0, 0 }, new[] { actor.Position.X, actor.Position.Y });
            actor.Position.Set(85, 85);
            // From (85,85) a step of 8 would reach 93. Confining cuts it to 90, so the 10x10 actor
            // ends at the game's 100 edge, just as the earlier -5 step was cut to stay at 0.
            director.Step(8, 8, true);
            Assert.Equal(new[] { 90, 90 }, new[] { actor.Position.X, actor.Position.Y });

            actor.Game.Stop();
            // Once the game stops, the director is inactive and Move throws LockedException.
            Assert.Throws<LockedException>(() => director.Step(1, 0));
        }

        [Fact]
        public void HitTestFindsTheSolidsUnderAnAreaButNotThoseItOnlyTouches()
        {
            TestActor actor;
            Wall wall;
            var director = Start(out actor, out wall, 20, 4);

            Assert.Equal(new SolidGraphicBlock[] { actor, wall }, director.HitTest(new PositionInt32(5, 5), new SizeInt32(20, 1)).ToArray());
            // This area spans x 10..20, touching the actor's right edge and the wall's left edge
            // without overlapping either.
            Assert.Empty(director.HitTest(new PositionInt32(10, 0), new SizeInt32(10, 10)));
        }

        [Fact]
        public void AnotherActorMovedDuringAMoveIsAnnouncedOnceTheMoveEnds()
        {
            Layer layer;
            var game = TestWorld.Create(out layer);
            var mover = layer.Place(new TestActor(game, "Mover"), 0, 0, 10, 10);
            var other = layer.Place(new TestActor(game, "Other"), 20, 0, 10, 10);
            var director = new StepDirector(game, mover);
            var notices = new List<string>();
            other.Position.PropertyChanged += (s, e) => notices.Add(e.PropertyName);
            var heardDuringMove = -1;
            other.Collided = () =>
            {
                other.Position.X += 1;
                other.Position.X += 1;
                heardDuringMove = notices.Count;
            };
            game.Start();

            director.Step(15, 0);

            // No notice arrives while the move runs. Afterwards the two X changes, from 20 to 22,
            // are announced as a single X notice, and the mover still stops at 10 against Other's
            // original edge.
            Assert.Equal(0, heardDuringMove);
            Assert.Equal(new[] { "X" }, notices);
            Assert.Equal(22, other.Position.X);
            Assert.Equal(10, mover.Position.X);
        }
    }
}
