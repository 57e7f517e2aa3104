/*
 * Tests PictureSource. It exposes the active image of its assigned picture, keeps that assignment
 * per mode for blocks and backgrounds, and forwards the picture's ActiveImage notices only while
 * that picture is still assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Xunit;

namespace Haplous.Tests
{
    public class PictureTests
    {
        [Fact]
        public void APictureSourceShowsItsPicturesImagePerMode()
        {
            Layer layer;
            var game = TestWorld.Create(out layer);
            var play = game.ActiveMode;
            var block = layer.Place(new GraphicBlock(game, "Block"), 0, 0, 8, 8);
            var background = new Background(game, "Background");
            var image = new Bitmap(8, 8);
            var notices = new List<string>();
            block.PictureSource.PropertyChanged += (s, e) => notices.Add(e.PropertyName);

            block.PictureSource.Picture = game.CreatePicture("Wall", image);
            background.PictureSource.Picture = game.CreatePicture("Sky", image);

            Assert.Same(image, block.PictureSource.ActiveImage);
            Assert.Same(image, background.PictureSource.ActiveImage);
            // Assigning a picture raises Picture and then ActiveImage.
            Assert.Equal(new[] { "Picture", "ActiveImage" }, notices);

            var other = game.CreateMode("Other");
            game.ActiveMode = other;
            // A new mode starts with no picture, so the image is null until CopyModeProperties
            // copies Play's settings into Other.
            Assert.Null(block.PictureSource.ActiveImage);
            block.CopyModeProperties(play, other, null);
            background.CopyModeProperties(play, other, null);
            Assert.Same(image, block.PictureSource.ActiveImage);
            Assert.Same(image, background.PictureSource.ActiveImage);
        }

        /// <summary>
        /// A minimal IPicture whose Show replaces the image and raises an ActiveImage notice, like
        /// a picture that changes frames.
        /// </summary>
        private sealed class Animation : IPicture
        {
            public Image ActiveImage { get; set; }

            public string Name { get { return "Animation"; } }

            public event PropertyChangedEventHandler PropertyChanged;

            public void Show(Image image)
            {
                ActiveImage = image;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ActiveImage"));
            }
        }

        [Fact]
        public void AnActiveImageChangeOfThePictureIsPassedOnUntilThePictureIsReplaced()
        {
            var source = new PictureSource();
            var animation = new Animation();
            source.Picture = animation;
            var notices = new List<string>();
            source.PropertyChanged += (s, e) => notices.Add(e.PropertyName);
            var frame = new Bitmap(2, 2);

            animation.Show(frame);
            source.Picture = null;
            animation.Show(new Bitmap(2, 2));

            // The first ActiveImage is forwarded from Show. Setting Picture to null gives Picture
            // followed by ActiveImage, as when a picture is assigned. The later Show on the
            // detached animation adds nothing.
            Assert.Equal(new[] { "ActiveImage", "Picture", "ActiveImage" }, notices);
            Assert.Null(source.ActiveImage);
        }
    }
}
