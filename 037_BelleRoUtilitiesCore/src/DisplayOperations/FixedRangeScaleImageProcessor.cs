/*
 * Maps pixel values between a user-set minimum and maximum onto a display range for 8, 16 or 24
 * bit images. A separate minimum/maximum parameter pair is kept for each of these bit depths. The
 * public MinimumPixelValue and MaximumPixelValue properties point at one pair, and UpdateBitDepth
 * chooses which. Render calls UpdateBitDepth with the input's depth before reading the limits, so
 * each depth keeps its own settings.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using System.Collections.Generic;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using System;
namespace BelleRo.Utilities.Core.DisplayOperations
{
    [CLSCompliant(true)]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FixedRangeScaleImageProcessor : ImageScaleProcessor
    {
        /// <summary>
        /// Refers to one of the three per-depth minimum parameters, as chosen by UpdateBitDepth; it
        /// stores no value of its own.
        /// </summary>
        private ValueParameter<int> _minimumPixelValue;
        ValueParameter<int> _MinimumPixelValue8
        {
            get;
            set;
        }
        ValueParameter<int> _MinimumPixelValue16
        {
            get;
            set;
        }
        ValueParameter<int> _MinimumPixelValue24
        {
            get;
            set;
        }
        ValueParameter<int> _MaximumPixelValue8
        {
            get;
            set;
        }
        ValueParameter<int> _MaximumPixelValue16
        {
            get;
            set;
        }
        ValueParameter<int> _MaximumPixelValue24
        {
            get;
            set;
        }
        private ValueParameter<int> _maximumPixelValue;

        /// <summary>
        /// Only the descriptions of all six parameters change; their display names, values and
        /// limits stay the same.
        /// </summary>
        public void TurnOnThreeDDescriptions()
        {
            _MinimumPixelValue8.ChangeDescription(UserStrings.ThreeDChannelManualLowDescription);
            _MinimumPixelValue16.ChangeDescription(UserStrings.ThreeDChannelManualLowDescription);
            _MinimumPixelValue24.ChangeDescription(UserStrings.ThreeDChannelManualLowDescription);
            _MaximumPixelValue8.ChangeDescription(UserStrings.ThreeDChannelManualHighDescription);
            _MaximumPixelValue16.ChangeDescription(UserStrings.ThreeDChannelManualHighDescription);
            _MaximumPixelValue24.ChangeDescription(UserStrings.ThreeDChannelManualHighDescription);
        }

        public ValueParameter<int> MinimumPixelValue 
        {
            get
            {
                return _minimumPixelValue;
            }
            private set
            {
                // This compares parameter objects, not their values, so the event fires only when
                // a different per-depth parameter is chosen.
                if (_minimumPixelValue != value)
                {
                    _minimumPixelValue = value;
                    RaisePropertyChangedEvent("MinimumPixelValue");
                }
            }
        }
        public ValueParameter<int> MaximumPixelValue 
        {
            get { return _maximumPixelValue; }
            private set
            {
                if (_maximumPixelValue != value)
                {
                    _maximumPixelValue = value;
                    RaisePropertyChangedEvent("MaximumPixelValue");
                }
            }
        }
        public FixedRangeScaleImageProcessor()
            : base("FixedRangeScaleImageProcessor")
        {
            // The 8 and 24 bit limits run from 0 to 255 and the 16 bit limits from 0 to 65535; the
            // 16 bit maximum starts at 4095, the 8 and 24 bit maximums at 255.
            _MinimumPixelValue8 = ValueParameter<int>.Create(this, "MinimumPixelValue8", UserStrings.ScaleManualLowDisplayName, UserStrings.ScaleManualLowDescription, Facets.ReadWriteSerialize, 0, new FixedLimitInt(0, 255));
            _MinimumPixelValue16 = ValueParameter<int>.Create(this, "MinimumPixelValue16", UserStrings.ScaleManualLowDisplayName, UserStrings.ScaleManualLowDescription, Facets.ReadWriteSerialize, 0, new FixedLimitInt(0, 65535));
            _MinimumPixelValue24 = ValueParameter<int>.Create(this, "MinimumPixelValue24", UserStrings.ScaleManualLowDisplayName, UserStrings.ScaleManualLowDescription, Facets.ReadWriteSerialize, 0, new FixedLimitInt(0, 255));
            // The 8 bit pair is selected until UpdateBitDepth chooses another.
            MinimumPixelValue = _MinimumPixelValue8;
            _MaximumPixelValue8 = ValueParameter<int>.Create(this, "MaximumPixelValue8", UserStrings.ScaleManualHighDisplayName, UserStrings.ScaleManualHighDescription, Facets.ReadWriteSerialize, 255, new FixedLimitInt(0, 255));
            _MaximumPixelValue16 = ValueParameter<int>.Create(this, "MaximumPixelValue16", UserStrings.ScaleManualHighDisplayName, UserStrings.ScaleManualHighDescription, Facets.ReadWriteSerialize, 4095, new FixedLimitInt(0, 65535));
            _MaximumPixelValue24 = ValueParameter<int>.Create(this, "MaximumPixelValue24", UserStrings.ScaleManualHighDisplayName, UserStrings.ScaleManualHighDescription, Facets.ReadWriteSerialize, 255, new FixedLimitInt(0, 255));
            MaximumPixelValue = _MaximumPixelValue8;
        }
        /// <summary>
        /// Any other depth leaves the previous pair selected; Render then reads those values and
        /// throws after the scaling branches.
        /// </summary>
        public void UpdateBitDepth(int bitDepth)
        {
            switch (bitDepth)
            {
                case 8:
                    MinimumPixelValue = _MinimumPixelValue8;
                    MaximumPixelValue = _MaximumPixelValue8;
                    break;
                case 16:
                    MinimumPixelValue = _MinimumPixelValue16;
                    MaximumPixelValue = _MaximumPixelValue16;
                    break;
                case 24:
                    MinimumPixelValue = _MinimumPixelValue24;
                    MaximumPixelValue = _MaximumPixelValue24;
                    break;
            }
        }
        public override Pixels Render(Pixels pixels, Dictionary<string, object> metadata)
        {
            // The hold taken here is released in every branch below, including just before the
            // NotSupportedException.
            pixels.Hold();

            UpdateBitDepth(pixels.BitDepth);
            int manualMin = MinimumPixelValue.GetValue();
            int manualMax = MaximumPixelValue.GetValue();

            //clip to the high end.  if the low end is already there, then make up a range.
            //this clipping is needed since pixels from source image may not always be able to support these values.
            int bitDepthHigh = (1 << pixels.BitDepth) - 1;
            // Clips the maximum to the top value for the depth: 255 for 8 bits and 65535 for 16
            // bits, which is the same as the parameter limit. For 24 bits the top is 16777215, so
            // the 0 to 255 limit already keeps the value below it.
            manualMax = manualMax > bitDepthHigh ? bitDepthHigh : manualMax;

            // Since clipping cannot lower a maximum below its own parameter limit, this happens
            // when the stored minimum is above the stored maximum. Both ends then collapse to a
            // middle value: 32767 for 16 bits, 127 otherwise. For example, a 16 bit minimum of
            // 5000 and maximum of 4095 become 32767 and 32767.
            if (manualMin > manualMax)
            {
                if (pixels.BitDepth == 16)
                {
                    manualMin = 32767;
                    manualMax = 32767;
                }
                else
                {
                    manualMin = 127;
                    manualMax = 127;
                }
            }

            Pixels returnPixels = null;
            // Both 8 and 16 bit input produce a new 8 bit image, while 24 bit input keeps its
            // depth in a new 24 bit image. The input image is never changed.
            if (pixels.BitDepth == 8 || pixels.BitDepth == 16)
            {
                returnPixels = new Pixels8(pixels.Width, pixels.Height);
                PixelOperations.ScaleTo8BitsUsingRange(pixels, manualMin, manualMax, returnPixels);
                pixels.Release();
            }
            else if (pixels.BitDepth == 24)
            {
                returnPixels = new Pixels24(pixels.Width, pixels.Height);
                PixelOperations.ScaleTo24BitsUsingRange(pixels, manualMin, manualMax, returnPixels);
                pixels.Release();
            }
            else
            {
                pixels.Release();
                throw new NotSupportedException("Only 8, 16 and 24 bit pixels can be scaled");
            }
            return returnPixels;
        }
    }
}
