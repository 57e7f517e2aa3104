/*
 * Observable display settings for a picture: visibility, scaling, origin and tiling. Each setter
 * passes its backing field by reference to NotifyObject.OnPropertyChanged. Copy takes all four
 * values from another instance through the setters, so listeners receive change notifications for
 * the copy.
 */
using System.Diagnostics;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
    [DebuggerDisplay("Visualization: Scaling={Scaling}; Tiling={Tiling}; Visible={Visible}; Origin={Origin}")]
    public sealed class Visualization : NotifyObject, IProperty<Visualization>
    {
        /// <summary>
        /// Visible starts as true; Scaling starts at Original and Tiling at None, their zero
        /// values.
        /// </summary>
        private bool _visible = true;
        private OriginKind _origin;
        private PictureScalingKind _scaling;
        private TileKind _tiling;

        public bool Visible
        {
            get { return _visible; }
            set { OnPropertyChanged("Visible", ref _visible, value); }
        }

        public PictureScalingKind Scaling
        {
            get { return _scaling; }
            set { OnPropertyChanged("Scaling", ref _scaling, value); }
        }
        
        public OriginKind Origin
        {
            get { return _origin; }
            set { OnPropertyChanged("Origin", ref _origin, value); }
        }

        public TileKind Tiling
        {
            get { return _tiling; }
            set { OnPropertyChanged("Tiling", ref _tiling, value); }
        }
        
        public void Copy(IProperty<Visualization> property)
        {
            // The cast throws InvalidCastException if a different IProperty<Visualization>
            // implementation is passed.
            var visualization = (Visualization)property;

            // Assigning through the properties rather than the fields routes each value through
            // OnPropertyChanged.
            Origin = visualization.Origin;
            Scaling = visualization.Scaling;
            Tiling = visualization.Tiling;
            Visible = visualization.Visible;
        }
    }
}
