/*
 * Converts a color held in any of three representations into a WPF SolidColorBrush for one-way
 * bindings; unknown values or unsupported target types yield null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Annotations;
using System.Windows.Media;

namespace Haplous.Converters
{
    public class BrushConverter : IValueConverter
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public object Convert([CanBeNull] object value, [NotNull] Type targetType, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
        {
            // Accepts Brush, SolidColorBrush or any target type that a Brush can be assigned to,
            // such as object; a target of string returns null.
            if (targetType != typeof(Brush) && targetType != typeof(SolidColorBrush) && !targetType.IsAssignableFrom(typeof(Brush)))
            {
                return null;
            }

            // The game's own Color type is checked first, and its channels are copied into a WPF
            // color with alpha passed first.
            var color = value as Color;
            if (color != null)
            {
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue));
            }

            var wpfColor = value as System.Windows.Media.Color?;
            if (wpfColor.HasValue)
            {
                return new SolidColorBrush(wpfColor.Value);
            }

            // A System.Drawing color is copied the same way, from its A, R, G and B bytes.
            var windowsColor = value as System.Drawing.Color?;
            if (windowsColor.HasValue)
            {
                System.Drawing.Color actualColor = windowsColor.Value;
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(actualColor.A, actualColor.R, actualColor.G, actualColor.B));
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
