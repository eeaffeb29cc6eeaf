using System;
using System.Xml.Serialization;
using DocumentModelInterface;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;

namespace SoftMaxPro.ReaderInterface
{
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    #region structs

    /// <summary>
    ///     Structure to save wavelength details
    /// </summary>
    public struct WavelengthRec
    {
        //Wavelength value
        private int _wavelength;

        //True=This wavelength uses a filter
        private bool _isFilter;

        #region Properties

        /// <summary>
        /// The lower-case name is part of this struct's public surface. Renaming it changes every
        /// caller.
        /// </summary>
        public int wavelength
        {
            get { return _wavelength; }
            set { _wavelength = value; }
        }
        public bool isFilter
        {
            get { return _isFilter; }
            set { _isFilter = value; }
        }

        #endregion Properties

        #region Comparison Methods

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">Another Object to compare to explicitly.</param>
        /// <returns>True if the objects are equal</returns>
        public override bool Equals(Object obj)
        {
            // Boxed values of any other type, and null, compare unequal.
            if (!(obj is WavelengthRec))
            {
                return false;
            }

            return Equals((WavelengthRec)obj);
        }

        /// <summary>
        /// Determines whether the specified point instance is equal to the current instance.
        /// </summary>
        /// <param name="other">The points instance to compare to explicitly.</param>
        /// <returns>True if the specified point instance is equal to the current instance</returns>
        public bool Equals(WavelengthRec other)
        {
            // Records are equal only when both the wavelength and the filter flag match.
            if (this.wavelength != other.wavelength)
            {
                return false;
            }
            if (this.isFilter != other.isFilter)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is equal to second point</returns>
        public static bool operator ==(WavelengthRec point1, WavelengthRec point2)
        {
            return point1.Equals(point2);
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are not equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is NOT equal to second point</returns>
        public static bool operator !=(WavelengthRec point1, WavelengthRec point2)
        {
            return !point1.Equals(point2);
        }


        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // XOR of the field hashes. An int hashes to itself and a bool to 1 or 0, so 500 with a
            // filter gives 501, as does 501 without one. Equal hashes do not mean equal records.
            return _wavelength.GetHashCode() ^ _isFilter.GetHashCode();
        }

        #endregion  Comparison Methods
    }
    
    
    /// <summary>
    /// Object saving wavelength value and type (If it is a filter)
    /// </summary>
    public class WavelengthObject
    {
        /// <summary>
        /// Gets or sets the wavelength.
        /// </summary>
        /// <value>The wavelength.</value>
        public double Wavelength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is filter.
        /// </summary>
        /// <value><c>true</c> if this instance is filter; otherwise, <c>false</c>.</value>
        public bool IsFilter { get; set; }

        #region Comparison Methods

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">Another Object to compare to explicitly.</param>
        /// <returns>True if the objects are equal</returns>
        public override bool Equals(Object obj)
        {
            // Null, and objects of any other type, return false here.
            if (!(obj is WavelengthObject))
            {
                return false;
            }

            return Equals((WavelengthObject)obj);
        }

        /// <summary>
        /// Determines whether the specified point instance is equal to the current instance.
        /// </summary>
        /// <param name="other">The points instance to compare to explicitly.</param>
        /// <returns>True if the specified point instance is equal to the current instance</returns>
        public bool Equals(WavelengthObject other)
        {
            // A null argument compares unequal.
            // Wavelengths are compared as exact doubles, so 500.0 and 500.0000001 differ.
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (this.Wavelength != other.Wavelength)
            {
                return false;
            }
            if (this.IsFilter != other.IsFilter)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is equal to second point</returns>
        public static bool operator ==(WavelengthObject point1, WavelengthObject point2)
        {
            // Two null operands are equal; a null and a non-null operand are not.
            // This also covers comparing a reference with null using == or !=.
            if (ReferenceEquals(point1, null))
            {
                return ReferenceEquals(point2, null);
            }
            return point1.Equals(point2);
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are not equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is NOT equal to second point</returns>
        public static bool operator !=(WavelengthObject point1, WavelengthObject point2)
        {
            return !(point1 == point2);
        }


        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Two equal objects give the same hash. If Wavelength or IsFilter changes while the
            // object is a key in a hashed collection, it can no longer be found.
            return Wavelength.GetHashCode() ^ IsFilter.GetHashCode();
        }

        #endregion  Comparison Methods
    }
   
    /// <summary>
    ///     Structure to save temperature control details
    /// </summary>
    public struct TempControlRec
    {
        //Incubator or just Equal Power
        public bool incubatorOn { get; set; }

        //Incubator Temperature
        public double tempSetPoint { get; set; }

        //True=Read at Absolute Temperature and error out if temperature is not reached
        public bool readAtTemp { get; set; }

        #region Comparison Methods

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">Another Object to compare to explicitly.</param>
        /// <returns>True if the objects are equal</returns>
        public override bool Equals(Object obj)
        {
            // Null, and boxed values of other types, compare unequal.
            if (!(obj is TempControlRec))
            {
                return false;
            }

            return Equals((TempControlRec)obj);
        }

        /// <summary>
        /// Determines whether the specified point instance is equal to the current instance.
        /// </summary>
        /// <param name="other">The points instance to compare to explicitly.</param>
        /// <returns>True if the specified point instance is equal to the current instance</returns>
        public bool Equals(TempControlRec other)
        {
            if (this.incubatorOn != other.incubatorOn)
            {
                return false;
            }
            // The set point is compared as an exact double. A NaN set point makes a record unequal
            // to itself.
            if (this.tempSetPoint != other.tempSetPoint)
            {
                return false;
            }
            if (this.readAtTemp != other.readAtTemp)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is equal to second point</returns>
        public static bool operator ==(TempControlRec point1, TempControlRec point2)
        {
            return point1.Equals(point2);
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are not equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is NOT equal to second point</returns>
        public static bool operator !=(TempControlRec point1, TempControlRec point2)
        {
            return !point1.Equals(point2);
        }


        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The XOR of three hashes lets different records share a hash. Equality still checks
            // every field.
            return incubatorOn.GetHashCode() ^ tempSetPoint.GetHashCode() ^ readAtTemp.GetHashCode();
        }

        #endregion  Comparison Methods
    }

    /// <summary>
    ///     Structure to save Mixing details
    /// </summary>
    public struct AutomixRec
    {
        //True=Shake before starting to scan, valid for lamp on scans only
        private bool _preMixOn;

        //Shake before scanning level, valid for lamp on scans only
        private int _preMixLevel;

        //Shake before scanning duration, valid for lamp on scans only
        private int _preMixDuration;

        //True=Shake between wavelength steps, valid for kinetic, lamp on scans only
        private bool _interMixOn;

        //Shake between wavelength steps, valid for kinetic, lamp on scans only
        private int _interMixLevel;

        //Shake between wavelength steps duration
        private int _interMixDuration;

        #region Properties

        public bool preMixOn
        {
            get { return _preMixOn; }
            set { _preMixOn = value; }
        }
        public int preMixLevel
        {
            get { return _preMixLevel; }
            set { _preMixLevel = value; }
        }
        public int preMixDuration
        {
            get { return _preMixDuration; }
            set { _preMixDuration = value; }
        }
        public bool interMixOn
        {
            get { return _interMixOn; }
            set { _interMixOn = value; }
        }
        public int interMixLevel
        {
            get { return _interMixLevel; }
            set { _interMixLevel = value; }
        }
        public int interMixDuration
        {
            get { return _interMixDuration; }
            set { _interMixDuration = value; }
        }

        #endregion Properties


        #region Comparison Methods

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">Another Object to compare to explicitly.</param>
        /// <returns>True if the objects are equal</returns>
        public override Boolean Equals(Object obj)
        {
            // Null, and boxed values of other types, compare unequal.
            if (!(obj is AutomixRec))
            {
                return false;
            }

            return Equals((AutomixRec)obj);
        }

        /// <summary>
        /// Determines whether the specified point instance is equal to the current instance.
        /// </summary>
        /// <param name="other">The points instance to compare to explicitly.</param>
        /// <returns>True if the specified point instance is equal to the current instance</returns>
        public bool Equals(AutomixRec other)
        {
            // All six fields must match. A change in any mixing level or duration makes the
            // records differ.
            if (this.preMixOn != other.preMixOn)
            {
                return false;
            }
            if (this.preMixLevel != other.preMixLevel)
            {
                return false;
            }
            if (this.preMixDuration != other.preMixDuration)
            {
                return false;
            }
            if (this.interMixOn != other.interMixOn)
            {
                return false;
            }
            if (this.interMixLevel != other.interMixLevel)
            {
                return false;
            }
            if (this.interMixDuration != other.interMixDuration)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is equal to second point</returns>
        public static bool operator ==(AutomixRec point1, AutomixRec point2)
        {
            return point1.Equals(point2);
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are not equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is NOT equal to second point</returns>
        public static bool operator !=(AutomixRec point1, AutomixRec point2)
        {
            return !point1.Equals(point2);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Records whose field values give the same XOR, such as swapped level and duration
            // values, get the same hash. Equals still tells them apart.
            return _preMixOn.GetHashCode() ^
                    _preMixLevel.GetHashCode() ^
                    _preMixDuration.GetHashCode() ^
                    _interMixOn.GetHashCode() ^
                    _interMixLevel.GetHashCode() ^
                    _interMixDuration.GetHashCode();
        }

        #endregion Comparison Methods
    }

    /// <summary>
    ///     Structure to save excitation wavelength details
    /// </summary>
    public struct ExWavelengthRec
    {

        public int wavelength { get; set; }

        public int cutoffPosition { get; set; }

        #region Comparison Methods

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">Another Object to compare to explicitly.</param>
        /// <returns>True if the objects are equal</returns>
        public override bool Equals(Object obj)
        {
            // Null, and boxed values of other types, compare unequal.
            if (!(obj is ExWavelengthRec))
            {
                return false;
            }

            return Equals((ExWavelengthRec)obj);
        }

        /// <summary>
        /// Determines whether the specified point instance is equal to the current instance.
        /// </summary>
        /// <param name="other">The points instance to compare to explicitly.</param>
        /// <returns>True if the specified point instance is equal to the current instance</returns>
        public bool Equals(ExWavelengthRec other)
        {
            // The wavelength and the cutoff position must both match.
            if (this.wavelength != other.wavelength)
            {
                return false;
            }
            if (this.cutoffPosition != other.cutoffPosition)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is equal to second point</returns>
        public static bool operator ==(ExWavelengthRec point1, ExWavelengthRec point2)
        {
            return point1.Equals(point2);
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are not equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is NOT equal to second point</returns>
        public static bool operator !=(ExWavelengthRec point1, ExWavelengthRec point2)
        {
            return !point1.Equals(point2);
        }


        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Swapping the wavelength and cutoff values gives the same hash, because XOR is
            // symmetric.
            return wavelength.GetHashCode() ^ cutoffPosition.GetHashCode();
        }

        #endregion  Comparison Methods
    }

    /// <summary>
    ///     Structure to save scanning details
    /// </summary>
    public struct WellScanInfo
    {

        public short gridSize { get; set; }
        public WSPatternType pattern { get; set; }


        #region Comparison Methods

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">Another Object to compare to explicitly.</param>
        /// <returns>True if the objects are equal</returns>
        public override bool Equals(Object obj)
        {
            // Null, and boxed values of other types, compare unequal.
            if (!(obj is WellScanInfo))
            {
                return false;
            }

            return Equals((WellScanInfo)obj);
        }

        /// <summary>
        /// Determines whether the specified point instance is equal to the current instance.
        /// </summary>
        /// <param name="other">The points instance to compare to explicitly.</param>
        /// <returns>True if the specified point instance is equal to the current instance</returns>
        public bool Equals(WellScanInfo other)
        {
            // The grid size and the pattern must both match.
            if (this.gridSize != other.gridSize)
            {
                return false;
            }
            if (this.pattern != other.pattern)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is equal to second point</returns>
        public static bool operator ==(WellScanInfo point1, WellScanInfo point2)
        {
            return point1.Equals(point2);
        }

        /// <summary>
        /// Returns a value that indicates whether the values of two specified points are not equal.
        /// </summary>
        /// <param name="point1">The first Point to compare.</param>
        /// <param name="point2">The second Point to compare.</param>
        ///<returns>True if first point is NOT equal to second point</returns>
        public static bool operator !=(WellScanInfo point1, WellScanInfo point2)
        {
            return !point1.Equals(point2);
        }


        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The short grid size and the enum pattern are combined by XOR, so different pairs can
            // share a hash.
            return gridSize.GetHashCode() ^ pattern.GetHashCode();
        }

        #endregion  Comparison Methods

    }

    #endregion structs


}
