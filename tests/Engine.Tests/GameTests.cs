using Haplous;
using Xunit;

namespace Haplous.Tests
{
    public class GameTests
    {
        [Fact]
        public void Smoke()
        {
            var game = new Game("g");
            var mode = game.CreateMode("m");
            game.ActiveMode = mode;
            var layer = game.CreateLayer("l");
            var block = new Block(game, "b");
            layer.Elements.Add(block);
            block.Position.Set(3, 4);
            game.Start();
            block.Position.Set(5, 6);
            block.Reset();
            Assert.Equal(3, block.Position.X);
        }
    }
}
