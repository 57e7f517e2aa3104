/*
 * Exercises Game through its public members: per-mode block state and mode-change events, the
 * start/stop lifecycle and which directors it activates, message delivery, routing of handler
 * exceptions to ErrorManager, and argument checks. Expected sequences are compared as whole lists,
 * so both the order and the count of events are checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Haplous.Core;
using Xunit;

namespace Haplous.Tests
{
    public class GameTests
    {
        [Fact]
        public void BlocksKeepTheirStatePerModeAndATextBlockCarriesItsSettingsButNotItsOpacity()
        {
            var game = new Game("Modes");
            var changes = new List<string>();
            // PreviousMode is null on the very first activation, so the handlers write none for
            // it. Both events use the same format so their entries pair up.
            game.ModeChanging += (s, e) => changes.Add("changing " + (e.PreviousMode == null ? "none" : e.PreviousMode.Name) + ">" + e.NewMode.Name);
            game.ModeChanged += (s, e) => changes.Add("changed " + (e.PreviousMode == null ? "none" : e.PreviousMode.Name) + ">" + e.NewMode.Name);
            var first = game.CreateMode("First");
            var second = game.CreateMode("Second");
            game.ActiveMode = first;
            var layer = game.CreateLayer("Main");
            // Place sets position and size before adding, so these values belong to First, the
            // mode active at this point.
            var block = layer.Place(new Block(game, "Block"), 1, 2, 3, 4);
            block.Opacity.Value = 0.5;
            var text = layer.Place(new TextBlock(game, "Text"), 5, 6, 7, 8);
            text.Opacity.Value = 0.25;

            game.ActiveMode = second;
            // Assigning the already active mode a second time is expected to raise no further
            // events, which the four-entry list below checks.
            game.ActiveMode = second;

            Assert.Equal(new[] { "changing none>First", "changed none>First", "changing First>Second", "changed First>Second" }, changes);
            // In Second the plain block shows defaults: position 0,0, size 0x0 and opacity 1,
            // because each mode keeps its own values. The text block instead carries its position
            // and size into Second, yet its opacity still resets to 1.
            Assert.Equal(new[] { 0, 0, 0, 0, 1d }, new double[] { block.Position.X, block.Position.Y, block.Size.Width, block.Size.Height, block.Opacity.Value });
            Assert.Equal(new[] { 5, 6, 7, 8, 1d }, new double[] { text.Position.X, text.Position.Y, text.Size.Width, text.Size.Height, text.Opacity.Value });

            game.ActiveMode = first;
            // Returning to First brings back the values set there, so switching modes does not
            // overwrite them.
            Assert.Equal(new[] { 1, 2, 3, 4, 0.5 }, new double[] { block.Position.X, block.Position.Y, block.Size.Width, block.Size.Height, block.Opacity.Value });
            // Layers are not per mode: the single layer is still listed after two switches.
            Assert.Equal(new[] { layer }, game.Layers.ToArray());
        }

        [Fact]
        public void StartAndStopRaiseTheirEventsOnceSnapBlocksAndActivateOnlyTheActiveModesDirectors()
        {
            Layer layer;
            var game = TestWorld.Create(out layer);
            var play = game.ActiveMode;
            var pause = game.CreateMode("Pause");
            var actor = layer.Place(new TestActor(game, "Actor"), 1, 2, 10, 10);
            game.ActiveMode = pause;
            // Constructed while Pause is active, so this director belongs to Pause; the next one,
            // created after switching back, belongs to Play.
            var pauseDirector = new StepDirector(game, actor);
            game.ActiveMode = play;
            var playDirector = new StepDirector(game, actor);
            var events = new List<string>();
            game.Starting += (s, e) => events.Add("Starting " + game.IsPlaying);
            game.Started += (s, e) => events.Add("Started " + game.IsPlaying);
            game.Stopping += (s, e) => events.Add("Stopping " + game.IsPlaying);
            game.Stopped += (s, e) => events.Add("Stopped " + game.IsPlaying);

            game.Start();
            // A second Start while playing must add nothing, which the four-entry events list at
            // the end confirms.
            game.Start();
            Assert.True(playDirector.IsActive);
            Assert.False(pauseDirector.IsActive);

            actor.Position.Set(30, 40);
            // Reset moves the actor back to (1,2), its position when Start ran, not the (30,40)
            // set afterwards.
            actor.Reset();
            Assert.Equal(new[] { 1, 2 }, new[] { actor.Position.X, actor.Position.Y });

            // Switching away while playing stops Play's director and switching back starts it
            // again, so its hooks show a full stop and start after the first start.
            game.ActiveMode = pause;
            game.ActiveMode = play;
            Assert.Equal(new[] { "Starting", "Started", "Stopping", "Stopped", "Starting", "Started" }, playDirector.Hooks);

            game.Stop();
            game.Stop();
            Assert.False(playDirector.IsActive);
            // IsPlaying is still false during Starting and already true in Started, and the
            // reverse holds for Stopping and Stopped; the second Stop adds no entries.
            Assert.Equal(new[] { "Starting False", "Started True", "Stopping True", "Stopped False" }, events);
        }

        private sealed class Message : IMessage
        {
            public object Source { get { return this; } }

            public string Name { get { return "Hello"; } }
        }

        private sealed class Listener : Block
        {
            public Listener(Game game) : base(game, "Listener")
            {
            }

            public List<IMessage> Received { get; } = new List<IMessage>();

            protected override void OnMessageReceived(IMessage message)
            {
                Received.Add(message);
            }
        }

        [Fact]
        public void MessagesSentByTheGameReachItsElements()
        {
            var game = new Game("Messages");
            // The listener is never placed on a layer; constructing it with the game is enough for
            // SendMessage to reach it exactly once.
            var listener = new Listener(game);
            var message = new Message();

            game.SendMessage(message);

            Assert.Same(message, listener.Received.Single());
        }

        private sealed class FailingText : TextBlock
        {
            public FailingText(Game game) : base(game, "Failing")
            {
            }

            protected override void OnModeChanged(Mode previousMode, Mode newMode)
            {
                throw new InvalidOperationException("mode");
            }
        }

        [Fact]
        public void HandlersThatThrowReachTheErrorManagerAndNotTheCaller()
        {
            var game = new Game("Errors");
            var failing = new FailingText(game);
            // The first handler throws, and the second still runs, as heard shows, so one failing
            // handler does not stop the rest.
            failing.PropertyChanged += (s, e) => { throw new InvalidOperationException("notice"); };
            var heard = new List<string>();
            failing.PropertyChanged += (s, e) => heard.Add(e.PropertyName);

            var reported = TestWorld.ReportedErrors(() =>
            {
                failing.Text = "changed";
                game.ActiveMode = game.CreateMode("Play");
            });

            Assert.Equal("changed", failing.Text);
            Assert.Equal(new[] { "Text" }, heard);
            Assert.Equal("Play", game.ActiveMode.Name);
            // ExceptionObject is typed object, and GetBaseException reaches the innermost
            // exception in case the report wraps the thrown one. Contains is used because reports
            // from other tests can arrive as well.
            var messages = reported.Select(e => ((Exception) e).GetBaseException().Message).ToArray();
            Assert.Contains("notice", messages);
            Assert.Contains("mode", messages);
        }

        [Fact]
        public void InvalidNamesValuesAndAMissingModeAreRefused()
        {
            Assert.Throws<ArgumentNullException>(() => new Game(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => new Game(" "));
            var game = new Game("No mode");
            Assert.Throws<ArgumentOutOfRangeException>(() => game.CreateLayer(""));
            var text = new TextBlock(game, "Text");

            // Reading a per-mode property with no active mode throws ModeException, and its
            // message includes the game's name.
            var exception = Assert.Throws<ModeException>(() => text.Position);
            Assert.Contains("No mode", exception.Message);

            // FontSize must be at least 4, and opacity must lie between 0 and 1.
            Assert.Throws<ArgumentOutOfRangeException>(() => text.FontSize = 3.9);
            text.FontSize = 4;
            Assert.Throws<ArgumentOutOfRangeException>(() => new Opacity(1.1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new Opacity().Value = -0.1);
        }
    }
}
