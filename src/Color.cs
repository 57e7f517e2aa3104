/*
 * Holds a mutable ARGB color as four bytes and raises a property change for each component that
 * actually changes. Components can be given directly or parsed from hexadecimal strings of three
 * to nine characters. The string path slices out each component with GetComponent, then hands the
 * four bytes to the four-byte Set, which writes every field before raising any notification.
 * ToString emits the nine-character #aarrggbb form, which Set(string) reads back unchanged, and
 * equality and hashing compare all four bytes.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System;
using Haplous.Core;
using JetBrains.Annotations;

namespace Haplous
{
    [DebuggerDisplay( "Color: {_alpha},{_red},{_green},{_blue}" )]
    public class Color : NotifyObject, IEquatable<Color>
    {
        /// <summary>
        /// The four components, each 0 to 255; an alpha of 255 (opaque) is what every constructor,
        /// Set overload and string form uses when no alpha is given.
        /// </summary>
        private byte _alpha;
        private byte _blue;
        private byte _green;
        private byte _red;

        /// <summary>
        /// Arguments run alpha, blue, green, red, the reverse of the order used by ToString and the
        /// string forms, so Color(255, 0, 0, 255) is opaque red.
        /// </summary>
        public Color( byte alpha, byte blue, byte green, byte red )
        {
            _alpha = alpha;
            _blue = blue;
            _green = green;
            _red = red;
        }

        /// <summary>
        /// Same blue, green, red order as the four-byte constructor, with alpha fixed at 255.
        /// </summary>
        public Color( byte blue, byte green, byte red )
        {
            _alpha = 255;
            _blue = blue;
            _green = green;
            _red = red;
        }

        [SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
        public Color( [NotNull] string value )
        {
            // Parses through Set(string), so a string that Set rejects makes the constructor
            // throw; no handler can be attached yet, so the change events raised here reach
            // nobody.
            Set( value );
        }

        /// <summary>
        /// Opaque black, the same color as Color(0, 0, 0).
        /// </summary>
        public Color()
        {
            _alpha = 255;
            _blue = 0;
            _green = 0;
            _red = 0;
        }

        public byte Alpha {
            get { return _alpha; }
            // Each setter goes through NotifyObject's compare-and-set, so assigning the current
            // value raises no PropertyChanged.
            set { OnPropertyChanged( "Alpha", ref _alpha, value ); }
        }

        public byte Red {
            get { return _red; }
            set { OnPropertyChanged( "Red", ref _red, value ); }
        }

        public byte Green {
            get { return _green; }
            set { OnPropertyChanged( "Green", ref _green, value ); }
        }

        public byte Blue {
            get { return _blue; }
            set { OnPropertyChanged( "Blue", ref _blue, value ); }
        }

        public bool Equals( [CanBeNull] Color other )
        {
            if ( ReferenceEquals( null, other ) ) {
                return false;
            }
            if ( ReferenceEquals( this, other ) ) {
                return true;
            }
            return _alpha == other._alpha && _blue == other._blue && _green == other._green && _red == other._red;
        }

        /// <summary>
        /// Accepted forms are rgb, #rgb, argb, #argb, rrggbb, #rrggbb, aarrggbb and #aarrggbb. A
        /// single digit stands for itself doubled, so "#f80" gives red 255, green 136, blue 0.
        /// </summary>
        public void Set( [NotNull] string value )
        {
            // Rejects null, empty and white-space-only input before the length is examined.
            Validation.ValidateArgument( value, "value",
                                         StringMustNotBe.NullOrEmptyOrWhiteSpace );

            byte alpha;
            byte red;
            byte green;
            byte blue;

            // The length alone picks the layout: lengths 5, 7 and 9 demand a leading '#', lengths
            // 3, 6 and 8 are read as bare digits, and length 4 is decided by whether the first
            // character is '#'.
            switch ( value.Length ) {
                // A '#' here would be read as the red digit, so "#ab" fails in GetComponent
                // because "##" is not hexadecimal.
                case 3:
                    // 1 digit per component
                    red = GetComponent( value, 0, 1, "value", "red", "Rgb" );
                    green = GetComponent( value, 1, 1, "value", "green", "rGb" );
                    blue = GetComponent( value, 2, 1, "value", "blue", "rgB" );
                    alpha = 255;
                    break;

                case 4:
                    // With a leading '#' the remaining three digits are rgb; otherwise all four
                    // are argb, so "8f00" is red at alpha 136.
                    if ( value[0] == '#' ) {
                        red = GetComponent( value, 1, 1, "value", "red", "#Rgb" );
                        green = GetComponent( value, 2, 1, "value", "green", "#rGb" );
                        blue = GetComponent( value, 3, 1, "value", "blue", "#rgB" );
                        alpha = 255;
                    }
                    else {
                        alpha = GetComponent( value, 0, 1, "value", "alpha", "Argb" );
                        red = GetComponent( value, 1, 1, "value", "red", "aRgb" );
                        green = GetComponent( value, 2, 1, "value", "green", "arGb" );
                        blue = GetComponent( value, 3, 1, "value", "blue", "argB" );
                    }
                    break;

                case 5:
                    if ( value[0] != '#' ) {
                        throw new ArgumentOutOfRangeException( "value", value, Properties.Resources.Error_ColorStringExpectedToStartWithHashSymbol );
                    }
                    alpha = GetComponent( value, 1, 1, "value", "alpha", "#Argb" );
                    red = GetComponent( value, 2, 1, "value", "red", "#aRgb" );
                    green = GetComponent( value, 3, 1, "value", "green", "#arGb" );
                    blue = GetComponent( value, 4, 1, "value", "blue", "#argB" );
                    break;

                // Bare six digits; "#abcde" also lands here and fails on the red slice "#a".
                case 6:
                    // 2 digits per component
                    red = GetComponent( value, 0, 2, "value", "red", "RRggbb" );
                    green = GetComponent( value, 2, 2, "value", "green", "rrGGbb" );
                    blue = GetComponent( value, 4, 2, "value", "blue", "rrggBB" );
                    alpha = 255;
                    break;

                case 7:
                    if ( value[0] != '#' ) {
                        throw new ArgumentOutOfRangeException( "value", value, Properties.Resources.Error_ColorStringExpectedToStartWithHashSymbol );
                    }
                    red = GetComponent( value, 1, 2, "value", "red", "RRggbb" );
                    green = GetComponent( value, 3, 2, "value", "green", "rrGGbb" );
                    blue = GetComponent( value, 5, 2, "value", "blue", "rrggBB" );
                    alpha = 255;
                    break;

                // Eight bare digits put alpha first, so "80ff0000" is red at alpha 128.
                case 8:
                    alpha = GetComponent( value, 0, 2, "value", "alpha", "AArrggbb" );
                    red = GetComponent( value, 2, 2, "value", "red", "aaRRggbb" );
                    green = GetComponent( value, 4, 2, "value", "green", "aarrGGbb" );
                    blue = GetComponent( value, 6, 2, "value", "blue", "aarrggBB" );
                    break;

                case 9:
                    if ( value[0] != '#' ) {
                        throw new ArgumentOutOfRangeException( "value", value, Properties.Resources.Error_ColorStringExpectedToStartWithHashSymbol );
                    }
                    alpha = GetComponent( value, 1, 2, "value", "alpha", "#AArrggbb" );
                    red = GetComponent( value, 3, 2, "value", "red", "#aaRRggbb" );
                    green = GetComponent( value, 5, 2, "value", "green", "#aarrGGbb" );
                    blue = GetComponent( value, 7, 2, "value", "blue", "#aarrggBB" );
                    break;

                // Any other length, such as 2 or 10, is rejected before any component is parsed.
                default:
                    throw new ArgumentOutOfRangeException( "value", value, Properties.Resources.Error_ColorStringExpectedToBeInStandardFormat );
            }

            // Every component is parsed before this call, so a bad digit in any slice leaves the
            // current color untouched.
            Set( alpha, blue, green, red );
        }

        /// <summary>
        /// Keeps the blue, green, red argument order and resets alpha to 255, so a translucent
        /// color becomes opaque.
        /// </summary>
        public void Set( byte blue, byte green, byte red )
        {
            Set( 255, blue, green, red );
        }

        public void Set( byte alpha, byte blue, byte green, byte red )
        {
            // Each change flag is taken just before its field is overwritten, and all four fields
            // are written before any event, so a handler reading the color sees the whole new
            // value rather than a mix of old and new.
            bool alphaChanged = _alpha != alpha;
            _alpha = alpha;

            bool redChanged = _red != red;
            _red = red;

            bool greenChanged = _green != green;
            _green = green;

            bool blueChanged = _blue != blue;
            _blue = blue;

            // Events fire in Blue, Green, Red, Alpha order and only for components that differ;
            // going from opaque black to "#f80" raises Green then Red, while blue stays 0 and
            // alpha stays 255.
            if ( blueChanged ) {
                OnPropertyChanged( "Blue" );
            }
            if ( greenChanged ) {
                OnPropertyChanged( "Green" );
            }
            if ( redChanged ) {
                OnPropertyChanged( "Red" );
            }
            if ( alphaChanged ) {
                OnPropertyChanged( "Alpha" );
            }
        }

        /// <summary>
        /// Parses one hex slice. For "#12zz56" at position 3 with length 2, "zz" fails, and the
        /// message carries the position, the length and the format pattern. HexNumber also allows
        /// surrounding white space, so a slice such as " f" parses as 15. A one-digit slice is read
        /// doubled, so "f" gives 255.
        /// </summary>
        [SuppressMessage( "Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "componentName" )]
        private static byte GetComponent( [NotNull] string value, int position, int length, [NotNull] string argumentName, [NotNull] string componentName, [NotNull] string format )
        {
            // Substring throws if position plus length runs past the end, but each call from
            // Set(string) stays within the length its case matched.
            string digits = value.Substring( position, length );
            if ( length == 1 ) {
                // Doubling turns a one-digit slice into a full byte, so "8" becomes "88" and
                // parses as 136 rather than 8.
                digits += digits;
            }

            byte colorByte;
            // InvariantCulture keeps parsing independent of the current culture; upper- and
            // lower-case hex digits are both accepted.
            if ( !byte.TryParse( digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out colorByte ) ) {
                throw new ArgumentOutOfRangeException( argumentName, value,
                                                       string.Format( CultureInfo.InvariantCulture,
                                                                      Properties.Resources
                                                                                .Error_ExpectPortionOfColorToBeHexadecimal,
                                                                      position, length, format ) );
            }
            return colorByte;
        }

        public override string ToString()
        {
            // Always nine lower-case characters with alpha first, so opaque black prints
            // "#ff000000" and Set(string) reads it back through its length-9 branch to the same
            // four bytes.
            return "#" +
                   _alpha.ToString( "x2", CultureInfo.InvariantCulture ) +
                   _red.ToString( "x2", CultureInfo.InvariantCulture ) +
                   _green.ToString( "x2", CultureInfo.InvariantCulture ) +
                   _blue.ToString( "x2", CultureInfo.InvariantCulture );
        }

        public override bool Equals( [CanBeNull] object obj )
        {
            if ( ReferenceEquals( null, obj ) ) {
                return false;
            }
            if ( ReferenceEquals( this, obj ) ) {
                return true;
            }
            // Requires the exact same runtime type, so an instance of a class derived from Color
            // never equals a plain Color through this overload.
            if ( obj.GetType() != GetType() ) {
                return false;
            }
            return Equals( (Color)obj );
        }

        public override int GetHashCode()
        {
            // Folds the four bytes in alpha, blue, green, red order, multiplying by 397 between
            // steps; for opaque black the first step gives 255 * 397 = 101235. Since only these
            // four fields feed the hash, equal colors always hash alike.
            int hashCode = _alpha.GetHashCode();
            hashCode = ( hashCode * 397 ) ^ _blue.GetHashCode();
            hashCode = ( hashCode * 397 ) ^ _green.GetHashCode();
            hashCode = ( hashCode * 397 ) ^ _red.GetHashCode();
            return hashCode;
        }

        public static bool operator ==( Color left, Color right )
        {
            // The static object.Equals returns true for two nulls and false when only one side is
            // null, and otherwise calls the virtual Equals(object) above.
            return Equals( left, right );
        }

        public static bool operator !=( Color left, Color right )
        {
            return !Equals( left, right );
        }
    }
}
