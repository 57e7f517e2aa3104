/*
 * Turns System.Drawing images into frozen WPF BitmapImages for binding by encoding each one as
 * PNG. Results are cached per source image object in a static dictionary shared by every converter
 * instance. A reader-writer lock guards the cache so that concurrent conversions of the same image
 * produce a single bitmap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Haplous.Properties;
using JetBrains.Annotations;

namespace Haplous.Converters
{
    [ValueConversion(typeof(System.Drawing.Image), typeof(System.Windows.Media.ImageSource))]
    public class ImageToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Keyed by the source image object itself; this class only adds entries and never removes
        /// them.
        /// </summary>
        [NotNull]
        private static readonly Dictionary<object, BitmapImage> _cache = new Dictionary<object, BitmapImage>();

        [NotNull]
        private static readonly ReaderWriterLockSlim _cacheLock = new ReaderWriterLockSlim();

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(System.Windows.Media.ImageSource) && targetType != typeof(BitmapImage))
            {
                throw new ArgumentOutOfRangeException("targetType", Resources.Error_ImageTypeNotSupported);
            }

            var imageValue = value as System.Drawing.Image;
            if (imageValue == null)
            {
                return null;
            }

            // Only one thread at a time can hold the upgradeable lock, and it upgrades to the
            // write lock without releasing. Two threads therefore cannot both miss the lookup and
            // add the same key, which would make Dictionary.Add throw.
            _cacheLock.EnterUpgradeableReadLock();
            try
            {
                BitmapImage result;
                
                // Look for an existing mapping.

                if (_cache.TryGetValue(value, out result))
                {
                    return result;
                }

                // Add new entry to the cache.

                _cacheLock.EnterWriteLock();
                try
                {
                    result = new BitmapImage();

                    result.BeginInit();

                    var stream = new MemoryStream();
                    // The image is re-encoded as PNG into memory, and the stream is rewound so
                    // that BitmapImage reads it from offset zero.
                    imageValue.Save(stream, ImageFormat.Png);
                    stream.Seek(0, SeekOrigin.Begin);
                    result.StreamSource = stream;

                    result.EndInit();

                    // Seal it.

                    result.Freeze();

                    // Add to the cache.
                    _cache.Add(value, result);

                    return result;
                }
                finally
                {
                    _cacheLock.ExitWriteLock();
                }
            }
            finally
            {
                _cacheLock.ExitUpgradeableReadLock();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-ImageSource input returns null; a real image source throws, because the
            // conversion only runs one way.
            var imageSourceValue = value as System.Windows.Media.ImageSource;
            if (imageSourceValue == null)
            {
                return null;
            }

            throw new NotSupportedException();
        }
    }
}
