/*
 * Sets up a 100 by 100 game with four 4-unit walls on one layer and a 10 by 10 runner against the
 * left wall. The runner is given to a wall-hugging director driven by a manual cue. The program
 * prints the runner's position and heading every fourth of 80 ticks, then stops the game and
 * resets the runner. The game must be started before the ticks are sent, since the cue only starts
 * when its game does.
 */
using System;
using Haplous;

namespace Example
{
    /// <summary>
    /// Builds a walled game with one actor that follows the walls, drives it with manual ticks and
    /// prints where the actor goes.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var game = new Game("Example");
            game.Size.Set(100, 100);
            game.ActiveMode = game.CreateMode("Play");
            var layer = game.CreateLayer("Walls and actors");

            // The four walls leave an open inside from 4 to 96 on each axis.
            AddWall(game, layer, "Top", 0, 0, 100, 4);
            AddWall(game, layer, "Bottom", 0, 96, 100, 4);
            AddWall(game, layer, "Left", 0, 0, 4, 100);
            AddWall(game, layer, "Right", 96, 0, 4, 100);

            var runner = new Runner(game, "Runner");
            // At x 4 the runner's left edge meets the left wall's right edge; rectangles are
            // half-open, so touching is not an overlap.
            runner.Position.Set(4, 70);
            runner.Size.Set(10, 10);
            layer.Elements.Add(runner);

            var cue = new ManualCue(game, "Ticks");
            runner.Director = new WallFollower(game, runner, cue);

            game.Start();
            for (var tick = 1; tick <= 80; tick++)
            {
                cue.SendTick();
                if (tick % 4 == 0)
                {
                    Print("tick " + tick, runner);
                }
            }

            game.Stop();
            runner.Reset();
            Print("reset", runner);
        }

        private static void AddWall(Game game, Layer layer, string name, int x, int y, int width, int height)
        {
            var wall = new Scenery(game, name);
            wall.Position.Set(x, y);
            wall.Size.Set(width, height);
            layer.Elements.Add(wall);
        }

        private static void Print(string when, Actor actor)
        {
            // {0,-8} left-aligns the label in eight characters, and {1,2} and {2,2} right-align
            // the coordinates in two.
            Console.WriteLine("{0,-8} at ({1,2},{2,2}) going {3}", when, actor.Position.X, actor.Position.Y, actor.Director.CurrentDirection.Value);
        }

        private sealed class Runner : Actor
        {
            public Runner(Game game, string name)
                : base(game, name)
            {
            }
        }

        /// <summary>
        /// Keeps the wall on the runner's left, five units a tick.
        /// </summary>
        private sealed class WallFollower : WallHuggingDirector
        {
            public WallFollower(Game game, Actor actor, Cue cue)
                : base(game, "Wall follower", actor, cue, DirectionKind.Up, DirectionKind.Left, 5)
            {
            }

            protected override bool IsWall(SolidGraphicBlock candidate)
            {
                // Only Scenery instances, such as the four walls, count as walls.
                return candidate is Scenery;
            }
        }
    }
}
