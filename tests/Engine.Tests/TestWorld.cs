/*
 * Supplies the shared setup for the engine tests. Create builds a 100x100 game with an active Play
 * mode and one Main layer. Place positions and sizes a block in the active mode before adding it.
 * ReportedErrors captures ErrorManager reports around an action. The subclasses expose engine
 * hooks to the tests: TestActor and Wall record collisions, StepDirector records lifecycle hooks
 * and moves on demand, CountingDirector counts ticks, and Follower treats any Scenery as a wall.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Haplous.Core;

namespace Haplous.Tests
{
    /// <summary>
    /// Builds games as a program does, and the small subclasses a program writes.
    /// </summary>
    internal static class TestWorld
    {
        /// <summary>
        /// A 100x100 game with a mode made active and one layer.
        /// </summary>
        public static Game Create(out Layer layer)
        {
            var game = new Game("Test game");
            // The 100x100 size is what the confining and wall-hugging tests measure against.
            game.Size.Set(100, 100);
            game.ActiveMode = game.CreateMode("Play");
            layer = game.CreateLayer("Main");
            return game;
        }

        public static T Place<T>(this Layer layer, T block, int x, int y, int width, int height) where T : Block
        {
            // Position and Size are per-mode values, so the game must have an active mode here or
            // they throw ModeException.
            block.Position.Set(x, y);
            block.Size.Set(width, height);
            layer.Elements.Add(block);
            return block;
        }

        /// <summary>
        /// Collects what ErrorManager reports while the action runs, other tests' reports among it.
        /// </summary>
        public static List<object> ReportedErrors(Action action)
        {
            var reported = new List<object>();
            // The list is locked because ErrorManager.UnhandledException is static, so reports
            // raised on other threads by tests running at the same time can arrive here.
            EventHandler<UnhandledExceptionEventArgs> handler = (sender, e) => { lock (reported) reported.Add(e.ExceptionObject); };
            ErrorManager.UnhandledException += handler;
            try
            {
                action();
            }
            finally
            {
                // Unsubscribing in finally stops the handler from collecting after this call, even
                // when the action throws.
                ErrorManager.UnhandledException -= handler;
            }

            return reported;
        }
    }

    internal sealed class TestActor : Actor
    {
        public TestActor(Game game, string name) : base(game, name)
        {
        }

        public Action Collided { get; set; }

        public override void OnCollision(SolidGraphicBlock item, OutcomeKind anticipatedOutcome)
        {
            if (Collided != null) Collided();
        }
    }

    internal sealed class Wall : Scenery
    {
        public Wall(Game game, string name, OutcomeKind outcome = OutcomeKind.Bounce) : base(game, name)
        {
            Outcome = outcome;
        }

        public OutcomeKind Outcome { get; private set; }

        /// <summary>
        /// Null until OnCollision runs, then the outcome the engine passed to it.
        /// </summary>
        public OutcomeKind? Told { get; private set; }

        public override OutcomeKind OnColliding(SolidGraphicBlock item, PositionInt32 oldPosition, SizeInt32 oldSize, PositionInt32 newPosition, SizeInt32 newSize)
        {
            return Outcome;
        }

        public override void OnCollision(SolidGraphicBlock item, OutcomeKind anticipatedOutcome)
        {
            Told = anticipatedOutcome;
        }
    }

    internal sealed class StepDirector : Director
    {
        public StepDirector(Game game, Actor actor) : base(game, "Step", actor)
        {
        }

        public List<string> Hooks { get; } = new List<string>();

        protected override void OnStarting() { Hooks.Add("Starting"); }

        protected override void OnStarted() { Hooks.Add("Started"); }

        protected override void OnStopping() { Hooks.Add("Stopping"); }

        protected override void OnStopped() { Hooks.Add("Stopped"); }

        public IDictionary<ISolidGraphicBlock, OutcomeKind> Step(int x, int y, bool confine = false)
        {
            var offset = new PositionInt32(x, y);
            // The result of ConfineToGameArea is not used; the confining tests show its effect on
            // the later Move through offset.
            if (confine) ConfineToGameArea(offset);
            return Move(offset);
        }
    }

    internal sealed class CountingDirector : SynchronizedDirector
    {
        private int _ticks;

        public CountingDirector(Game game, Actor actor, Cue cue) : base(game, "Counting", actor, cue)
        {
        }

        public int Ticks { get { return _ticks; } }

        public Exception ToThrow { get; set; }

        protected override void OnTick()
        {
            // Interlocked keeps the count exact if ticks come in on several threads. ToThrow is
            // raised after counting, so a failing tick still counts.
            Interlocked.Increment(ref _ticks);
            if (ToThrow != null) throw ToThrow;
        }
    }

    internal sealed class Follower : WallHuggingDirector
    {
        public Follower(Game game, Actor actor, Cue cue, DirectionKind huggingWall, int stepSize)
            : base(game, "Follower", actor, cue, DirectionKind.Up, huggingWall, stepSize)
        {
        }

        /// <summary>
        /// Only Scenery counts as a wall, so other actors never steer the follower.
        /// </summary>
        protected override bool IsWall(SolidGraphicBlock candidate)
        {
            return candidate is Scenery;
        }
    }
}
