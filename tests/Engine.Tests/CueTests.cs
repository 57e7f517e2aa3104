/*
 * Checks that manual and timed cues tick their directors only while the game plays. It also checks
 * that an exception from a director reaches the error manager without stopping the ticks, and that
 * a zero interval is refused. Each test builds a game with one actor and a counting director
 * through Create.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xunit;

namespace Haplous.Tests
{
    public class CueTests
    {
        private static CountingDirector Create(Func<Game, Cue> makeCue)
        {
            Layer layer;
            var game = TestWorld.Create(out layer);
            var actor = layer.Place(new TestActor(game, "Actor"), 0, 0, 10, 10);
            return new CountingDirector(game, actor, makeCue(game));
        }

        [Fact]
        public void AManualCueTicksItsDirectorsOnlyWhileTheGamePlays()
        {
            var director = Create(game => new ManualCue(game, "Manual"));
            var cue = (ManualCue) director.Cue;

            // This tick is sent before the game starts, so the cue is still disabled and the tick
            // is not counted; the one sent after Stop is not counted either.
            cue.SendTick();
            director.Game.Start();
            cue.SendTick();
            cue.SendTick();
            director.Game.Stop();
            cue.SendTick();

            Assert.Equal(2, director.Ticks);
        }

        [Fact]
        public void ATimeCueTicksRepeatedlyOnlyWhileTheGamePlays()
        {
            var director = Create(game => new TimeCue(game, "Timer", TimeSpan.FromMilliseconds(20)));
            // Three intervals pass before the start, and none of them may tick.
            Thread.Sleep(60);
            Assert.Equal(0, director.Ticks);

            director.Game.Start();
            var watch = Stopwatch.StartNew();
            while (director.Ticks < 3 && watch.ElapsedMilliseconds < 5000)
                Thread.Sleep(10);
            director.Game.Stop();
            // Waits out a tick that may still be under way when the game stops, then checks that
            // the count stays put for a further 100 ms.
            Thread.Sleep(60);
            var ticks = director.Ticks;
            Thread.Sleep(100);

            Assert.True(ticks >= 3);
            Assert.Equal(ticks, director.Ticks);
            director.Cue.Dispose();
        }

        [Fact]
        public void AnExceptionInOnTickReachesTheErrorManagerAndTheCueGoesOnTicking()
        {
            var director = Create(game => new ManualCue(game, "Manual"));
            var cue = (ManualCue) director.Cue;
            var failure = new InvalidOperationException("tick");
            director.ToThrow = failure;
            director.Game.Start();

            var reported = TestWorld.ReportedErrors(() =>
            {
                cue.SendTick();
                cue.SendTick();
            });

            // Both ticks are counted although each one threw, and each exception is reported once.
            Assert.Equal(2, director.Ticks);
            Assert.Equal(2, reported.Count(e => e == failure));
        }

        [Fact]
        public void AZeroIntervalIsRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new TimeCue(new Game("Timer"), "Timer", TimeSpan.Zero));
        }
    }
}
