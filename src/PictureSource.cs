using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
	/// <summary>
	/// Which picture a graphic shows; its ActiveImage follows the picture's.
	/// </summary>
	[DebuggerDisplay("PictureSource: Picture={Picture}")]
	public class PictureSource : NotifyObject, IProperty<PictureSource>
	{
		[CanBeNull]
		private IPicture _picture;

		/// <summary>
		/// Setting it raises "Picture" and "ActiveImage"; from then on the picture's own
		/// "ActiveImage" notices are passed on.
		/// </summary>
		[CanBeNull]
		public IPicture Picture
		{
			get { return _picture; }
			set
			{
				var previous = _picture;
				if (!OnPropertyChanged("Picture", ref _picture, value))
				{
					return;
				}

				if (previous != null)
				{
					previous.PropertyChanged -= PicturePropertyChanged;
				}

				if (value != null)
				{
					value.PropertyChanged += PicturePropertyChanged;
				}

				OnPropertyChanged("ActiveImage");
			}
		}

		/// <summary>
		/// The picture's active image; null without a picture.
		/// </summary>
		[CanBeNull]
		public Image ActiveImage
		{
			get
			{
				var picture = _picture;
				return picture == null ? null : picture.ActiveImage;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if given another IProperty&lt;PictureSource&gt;
		/// implementation.
		/// </summary>
		public void Copy(IProperty<PictureSource> property)
		{
			Picture = ((PictureSource) property).Picture;
		}

		private void PicturePropertyChanged([CanBeNull] object sender, [NotNull] PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ActiveImage")
			{
				OnPropertyChanged("ActiveImage");
			}
		}
	}
}
