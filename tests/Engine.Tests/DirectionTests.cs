/*
 * Checks turning a Direction, mapping offsets and relative directions by facing, and hit testing
 * the space ahead of an anchor against a wall.
 */
using System;
using System.Linq;
using Xunit;

namespace Haplous.Tests
{
    public class DirectionTests
    {
        [Fact]
        public void TurningGoesRoundTheCompassAndOnlyLeftOrRightTurn()
        {
            var direction = new Direction(DirectionKind.Up);

            Assert.Equal(
                new[] { DirectionKind.Right, DirectionKind.Down, DirectionKind.Left, DirectionKind.Up },
                Enumerable.Range(0, 4).Select(i => direction.RotateClockwise()).ToArray());
            // After four clockwise turns the direction faces Up again, so a left turn gives Left.
            direction.Rotate(DirectionKind.Left);
            Assert.Equal(DirectionKind.Left, direction.Value);
            Assert.Throws<ArgumentOutOfRangeException>(() => direction.Rotate(DirectionKind.Up));
            Assert.Equal(DirectionKind.None, new Direction().RotateCounterclockwise());
        }

        [Fact]
        public void OffsetsAndRelativeDirectionsFollowTheFacing()
        {
            var offset = new PositionInt32(2, 3);

            var up = new Direction(DirectionKind.Up).Translate(offset);
            var right = new Direction(DirectionKind.Right).Translate(offset);
            var down = new Direction(DirectionKind.Down).Translate(offset);
            // Facing Up keeps X and negates Y, facing Right swaps the coordinates and negates the
            // new Y, and facing Down negates X. With no facing, the mapping throws.
            Assert.Equal(new[] { 2, -3, 3, -2, -2, 3 }, new[] { up.X, up.Y, right.X, right.Y, down.X, down.Y });
            Assert.Throws<ArgumentOutOfRangeException>(() => new Direction().Translate(offset));

            Assert.Equal(DirectionKind.Up, Direction.Translate(DirectionKind.Left, DirectionKind.Right));
            Assert.Equal(DirectionKind.Right, Direction.Translate(DirectionKind.Down, DirectionKind.Left));
            Assert.Equal(DirectionKind.None, Direction.Translate(DirectionKind.None, DirectionKind.Left));
        }

        [Fact]
        public void HitTestLooksAheadOfTheAnchorInTheFacedDirection()
        {
            Layer layer;
            var game = TestWorld.Create(out layer);
            var wall = layer.Place(new Scenery(game, "Wall"), 30, 0, 4, 10);
            var anchor = new PositionInt32(10, 0);
            var size = new SizeInt32(10, 10);
            var direction = new Direction(DirectionKind.Right);

            // The wall spans x 30 to 34. Mapped the way facing Right maps offsets above, (0,12)
            // becomes (12,0), so the 10-wide box starts at x 22, reaches 32 and hits the wall.
            Assert.Same(wall, direction.HitTest(game, anchor, new PositionInt32(0, 12), DirectionKind.Up, size).Single());
            Assert.Empty(direction.HitTest(game, anchor, new PositionInt32(0, 12), DirectionKind.Down, size));
            // An offset of (0,10) puts the box at x 20 to 30, where it only touches the wall,
            // which is no overlap.
            Assert.Empty(direction.HitTest(game, anchor, new PositionInt32(0, 10), DirectionKind.Up, size));
        }
    }
}
