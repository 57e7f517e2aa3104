/*
 * Tests WallHuggingDirector through Follower. In a box of 4-pixel walls, driven one ManualCue tick
 * at a time, the actor must move on every tick and lap the box. Bad construction arguments must be
 * refused.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Haplous.Tests
{
    public class WallHuggingTests
    {
        [Fact]
        public void AnActorFollowsTheWallsOfABoxRoundEveryCorner()
        {
            Layer layer;
            var game = TestWorld.Create(out layer);
            layer.Place(new Scenery(game, "Top"), 0, 0, 100, 4);
            layer.Place(new Scenery(game, "Bottom"), 0, 96, 100, 4);
            layer.Place(new Scenery(game, "Left"), 0, 0, 4, 100);
            layer.Place(new Scenery(game, "Right"), 96, 0, 4, 100);
            var actor = layer.Place(new TestActor(game, "Actor"), 4, 50, 10, 10);
            var cue = new ManualCue(game, "Manual");
            var director = new Follower(game, actor, cue, DirectionKind.Left, 2);
            game.Start();

            var turns = new List<DirectionKind> { DirectionKind.Up };
            // At 2 pixels a tick the actor needs about 23 ticks to climb from y=50 to the top.
            // Each side then takes about 41, across the 82 pixels left for a 10-wide actor in the
            // 92-pixel interior, so 170 ticks cover one lap and part of the next climb.
            for (var tick = 0; tick < 170; tick++)
            {
                var x = actor.Position.X;
                var y = actor.Position.Y;
                cue.SendTick();

                Assert.False(x == actor.Position.X && y == actor.Position.Y, "stood still at tick " + tick);
                var direction = director.CurrentDirection.Value;
                if (direction != turns[turns.Count - 1])
                    turns.Add(direction);
                // While going up, the actor must stay at x=4, against the left wall it hugs.
                if (direction == DirectionKind.Up)
                    Assert.Equal(4, actor.Position.X);
            }

            Assert.Equal(new[] { DirectionKind.Up, DirectionKind.Right, DirectionKind.Down, DirectionKind.Left, DirectionKind.Up }, turns.ToArray());
        }

        [Fact]
        public void HuggingSidesOtherThanLeftOrRightAndStepsUnderOneAreRefused()
        {
            Layer layer;
            var game = TestWorld.Create(out layer);
            var actor = new TestActor(game, "Actor");
            var cue = new ManualCue(game, "Manual");

            Assert.Throws<ArgumentOutOfRangeException>(() => new Follower(game, actor, cue, DirectionKind.Up, 2));
            Assert.Throws<ArgumentOutOfRangeException>(() => new Follower(game, actor, cue, DirectionKind.Right, 0));
        }
    }
}
