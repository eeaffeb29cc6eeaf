/*
 * Describes a microplate type by its well count, lid and orientation options and usability flags,
 * plus an extension that finds a plate in a collection by value. The shorter constructors chain to
 * the full one, defaulting to no lid and Landscape orientation. Every new plate starts out usable
 * and supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AcquisitionPlanLib
{
    public class PlateTypeImp : IPlateType
    {
        public PlateTypeImp(string name, string group, string nrOfWells, bool isLidded, string orientation)
        {
            NrOfWells = nrOfWells;
            Name = name;
            MicroplateGroup = group;
            IsLidded = isLidded;
            Orientation = orientation;
            CanBeUsed = true;
            IsSupported = true;
        }

        public PlateTypeImp(string name, string group, string nrOfWells,bool isLidded)
            : this(name, group, nrOfWells, isLidded, "Landscape")
        {

        }

        public PlateTypeImp(string name, string group, string nrOfWells)
            : this(name, group, nrOfWells,false)
        {
                        
        }

        /// <summary>
        /// The well count is kept as text, so comparisons on it are string comparisons.
        /// </summary>
        public string NrOfWells
        {
            get;
            private set;
        }

        public bool IsLidded
        {
            get;
            set;

        }

        public bool IsLiddedSupported
        {
            get;
            set;
        }

        public string Orientation
        {
            get;
            set;
        }

        public IEnumerable<string> OrientationsAvailable
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string MicroplateGroup
        {
            get;
            private set;
        }

        public bool CanBeUsed
        {
            get;
            set;
        }
        
        public bool IsSupported
        {
            get;
            set;
        }

        public string WhyNotDescription
        {
            get;
            set;
        }

        public double WellVolume
        {
            get;
            set;
        }

        public bool IsClearBottomType
        {
            get;
            set;
        }
    }

    public static class PlateTypeImpExtension
    {
        public static bool ContainsPlate(this IEnumerable<IPlateType> plates, IPlateType plateToFind)
        {
            if (plateToFind == null)
            {
                return false;
            }

            if (plates == null)
            {
                return false;
            }

            // A null plate or null collection is never contained, and null entries are skipped.
            // Plates count as the same when Name and NrOfWells are equal as strings and WellVolume
            // differs by no more than double.Epsilon, which in practice demands identical volumes.
            // Group, lid and orientation are not compared.
            return plates.Where(plate => plate != null).Any(plate => plate.Name == plateToFind.Name &&
                                                                     plate.NrOfWells == plateToFind.NrOfWells &&
                                                                     !(double.Epsilon <
                                                                     Math.Abs(plate.WellVolume - plateToFind.WellVolume)));
        }
    }
}
