/*
 * Holds an opacity between 0 and 1 inclusive, defaults to fully opaque, and raises property change
 * notifications when the value changes.
 */
using System;
using Haplous.Core;

namespace Haplous
{
    [System.Diagnostics.DebuggerDisplay("Opacity: Value={Value}")]
    public class Opacity : NotifyObject, IProperty<Opacity>
    {
        private double _value = 1d;

        public Opacity()
        {
        }

        public Opacity(double value)
        {
            if (value < 0 || value > 1)
            {
                throw new ArgumentOutOfRangeException("value", value, "'value' must be between 0 and 1.");
            }

            _value = value;
        }
        
        public double Value
        {
            get
            {
                return _value;
            }

            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("value", value, "'value' must be between 0 and 1.");
                }

                // Out-of-range values throw before any notification, so the stored value never
                // leaves the 0 to 1 range.
                OnPropertyChanged("Value", ref _value, value);
            }
        }

        public void Copy(IProperty<Opacity> property)
        {
            // The cast throws InvalidCastException for any other IProperty<Opacity>
            // implementation, and the copy goes through the Value setter so that listeners are
            // notified.
            Value = ((Opacity) property).Value;
        }
    }
}
