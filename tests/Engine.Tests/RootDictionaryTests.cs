/*
 * Tests the keyed, ordered collection behind Layer.Elements. Entries are keyed by element name,
 * and duplicates and missing keys raise specific exceptions. OrderedKeys follows insertion order
 * through replace and remove, and enumeration must tolerate a concurrent writer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Haplous.Core;
using Xunit;

namespace Haplous.Tests
{
    public class RootDictionaryTests
    {
        [Fact]
        public void AddingRefusesDuplicatesAndUnknownKeysAndReplacingKeepsThePlace()
        {
            var game = new Game("Dictionary");
            var elements = game.CreateLayer("Main").Elements;
            var a = new Block(game, "A");
            var b = new Block(game, "B");
            elements.Add(a);
            elements.Add(b);

            Assert.Throws<DuplicateEntryException>(() => elements.Add(a));
            // A different Block with an existing name is refused too, so duplicates are judged by
            // name.
            Assert.Throws<DuplicateEntryException>(() => elements.Add(new Block(game, "A")));
            Assert.Throws<KeyNotFoundException>(() => elements["C"]);

            var newA = new Block(game, "A");
            // Replace returns the entry it displaced, and A keeps its first place in OrderedKeys.
            Assert.Same(a, elements.Replace(newA));
            Assert.Same(newA, elements["A"]);
            Assert.Equal(new[] { "A", "B" }, elements.OrderedKeys.ToArray());
        }

        [Fact]
        public void RemovingTakesTheKeyOutOfTheOrderToo()
        {
            var game = new Game("Dictionary");
            var elements = game.CreateLayer("Main").Elements;
            var blocks = new[] { "A", "B", "C", "D" }.Select(name => new Block(game, name)).ToArray();
            foreach (var block in blocks)
                elements.Add(block);

            elements.Remove("A");
            elements.Remove(blocks[1]);
            Assert.True(elements.TryRemove("C"));
            Assert.False(elements.TryRemove("C"));
            // A separate Block named D is not the stored one, so removal by value fails and the
            // stored D stays until the next line.
            Assert.False(elements.TryRemove(new Block(game, "D")));
            Assert.True(elements.TryRemove(blocks[3]));
            Assert.Throws<EntryNotFoundException>(() => elements.Remove(blocks[3]));

            Assert.Equal(0, elements.Count);
            Assert.Empty(elements.OrderedKeys);

            var renamed = new Renamed(game) { Current = "E" };
            elements.Add(renamed);
            renamed.Current = "F";
            // The name changed from E to F after adding, yet removal by value still finds the
            // entry and clears its key from the order.
            Assert.True(elements.TryRemove(renamed));
            Assert.Equal(0, elements.Count);
            Assert.Empty(elements.OrderedKeys);
        }

        private sealed class Renamed : ElementBase
        {
            public Renamed(Game game) : base(game)
            {
            }

            public string Current { get; set; }

            public override string Name { get { return Current; } }
        }

        [Fact]
        public void EnumeratingWhileAnotherThreadAddsSeesASnapshot()
        {
            var game = new Game("Dictionary");
            var elements = game.CreateLayer("Main").Elements;
            var blocks = Enumerable.Range(0, 2000).Select(i => new Block(new Game("G"), "B" + i)).ToArray();
            var writer = new Thread(() => { foreach (var block in blocks) elements.Add(block); });

            writer.Start();
            // Reading the collection while the writer thread adds must not throw, and once the
            // writer ends all 2000 blocks are counted.
            while (writer.IsAlive)
                elements.Count();

            Assert.Equal(blocks.Length, elements.Count());
        }
    }
}
