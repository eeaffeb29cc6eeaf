using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// Details for a new experiment.
    /// </summary>
    internal class ExperimentDetailsModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Selected Wells
        /// </summary>
        private string _selectedWellConfiguration;

        /// <summary>
        /// If Channel2 is selected
        /// </summary>
        private bool _isChannel2;

        /// <summary>
        /// Is entire Plate
        /// </summary>
        private bool _entirePlate;

        /// <summary>
        /// All well configurations
        /// </summary>
        private readonly string[] _wellConfigurations = new[] { "One Site", "1x2", "2x2", "2x3", "2x4", "4x4" };

        /// <summary>
        /// The quantity of wells.
        /// </summary>
        private int _wellCount = 1;

        /// <summary>
        /// The quantity of XSites
        /// </summary>
        private int _xSiteCount = 1;

        /// <summary>
        /// The quantity of YSites
        /// </summary>
        private int _ySiteCount = 1;

        /// <summary>
        /// The quantity of channels
        /// </summary>
        private uint _channelsCount = 1;

        /// <summary>
        /// Initializes a new instance of the ExperimentDetailsModel class.
        /// </summary>
        public ExperimentDetailsModel()
        {
            _entirePlate = true;
            // This sets a static flag on WellHelper, so creating any instance changes well-name
            // formatting globally.
            WellHelper.Add0Perefix = true;
            // Both channels get fixed defaults here, and nothing below validates them against
            // ChannelsCount.
            Channel2 = 675;
            Channel1 = 384;
            ExperimentName = "New Experiment";
            // XSiteCount and YSiteCount are set before any configuration is selected, so
            // SelectedWellConfiguration stays null until the UI assigns it.
            XSiteCount = 1;
            YSiteCount = 1;
            // ColumnsCount of 12 drives the well-name index to row/column mapping in SelectedWells
            // and WellNamesList.
            ColumnsCount = 12;
        }

        /// <summary>
        /// Describe if an event has been generated.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the selected site configuration.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public object SelectedWellConfiguration
        {
            get
            {
                return _selectedWellConfiguration;
            }

            set
            {
                // A null value throws here, and any string outside WellConfigurations throws
                // ArgumentException in the switch.
                string newValue = value.ToString();
                if (newValue != _selectedWellConfiguration)
                {
                    _selectedWellConfiguration = newValue;

                    // The label reads rows x columns, so "2x3" gives 3 X sites and 2 Y sites, 6
                    // sites per well.
                    switch (_selectedWellConfiguration)
                    {
                        case "One Site":
                            XSiteCount = 1;
                            YSiteCount = 1;
                            break;
                        case "1x2":
                            XSiteCount = 2;
                            YSiteCount = 1;
                            break;
                        case "2x2":
                            XSiteCount = 2;
                            YSiteCount = 2;
                            break;
                        case "2x3":
                            XSiteCount = 3;
                            YSiteCount = 2;
                            break;
                        case "2x4":
                            XSiteCount = 4;
                            YSiteCount = 2;
                            break;
                        case "4x4":
                            XSiteCount = 4;
                            YSiteCount = 4;
                            break;
                        default:
                            // The stored name is already updated before this throw, so a rejected
                            // value still stays as the current selection.
                            throw new ArgumentException("Invalid well configuration");
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of well configurations.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public string[] WellConfigurations
        {
            get
            {
                return _wellConfigurations;
            }
        }

        /// <summary>
        /// Gets or sets the experiment name.
        /// </summary>
        public string ExperimentName { get; set; }

        /// <summary>
        /// Gets or sets the quantity of XSites.
        /// </summary>
        public int XSiteCount
        {
            get
            {
                return _xSiteCount;
            }

            set
            {
                // Zero is ignored and the previous count is kept, but negative values are
                // accepted.
                if (value != 0)
                {
                    _xSiteCount = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the quantity of YSites.
        /// </summary>
        public int YSiteCount
        {
            get
            {
                return _ySiteCount;
            }

            set
            {
                if (value != 0)
                {
                    _ySiteCount = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the quantity of wells.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public int WellCount
        {
            get
            {
                return _wellCount;
            }

            set
            {
                if (value != 0)
                {
                    _wellCount = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Channel 2 is selected.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsChannel2
        {
            get
            {
                return _isChannel2;
            }

            set
            {
                _isChannel2 = value;
                // Only IsChannel2, IsEntirePlate and IsCustomPlate raise PropertyChanged, so
                // bindings on the other properties do not refresh from code changes.
                OnPropertyChanged("IsChannel2");
            }
        }

        /// <summary>
        /// Gets or sets the channel 2
        /// </summary>
        public uint Channel2 { get; set; }

        /// <summary>
        /// Gets or sets the channel 1
        /// </summary>
        public uint Channel1 { get; set; }

        /// <summary>
        /// Gets or sets the quantity of channels.
        /// </summary>
        public uint ChannelsCount
        {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get
            {
                return _channelsCount;
            }

            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            set
            {
                // Zero is silently ignored and the previous channel count is kept.
                if (value != 0)
                {
                    _channelsCount = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the names of wells separated by semicolon.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string WellNames { get; set; }

        /// <summary>
        /// Gets or sets the Quantity of columns on the microplate.
        /// </summary>
        public int ColumnsCount { get; set; }

        /// <summary>
        /// Get all well by specific details.
        /// </summary>
        /// <returns>list of WellStructure</returns>
        public List<WellStruct> SelectedWells()
        {
            var wells = new List<WellStruct>();
            int count;
            count = 0;

            // Outside entire-plate mode this returns an empty list, because custom wells are not
            // turned into WellStructs here.
            if (IsEntirePlate)
            {
                // Wells fill the rows ColumnsCount at a time until WellCount wells are listed,
                // e.g. 14 wells with 12 columns give a full first row and two wells of the second.
                for (int y = 0; y < WellCount; y++)
                {
                    for (int x = 0; x < ColumnsCount && count < WellCount; x++)
                    {
                        WellStruct stru = default(WellStruct);
                        // count runs row-major across all rows, so with 12 columns index 13 falls
                        // in the second row, second column.
                        stru.WellName = WellHelper.GetWellName(count, ColumnsCount);
                        stru.WellX = x;
                        stru.WellY = y;
                        wells.Add(stru);
                        count++;
                    }
                }

                return wells;
            }

           return wells;
        }

        /// <summary>
        /// Get the list of well names selected by the user.
        /// </summary>
        /// <returns>List of string</returns>
        public List<string> WellNamesList()
        {
            var result = new List<string>();

            if (IsEntirePlate)
            {
                // WellCount counts single wells, as in SelectedWells, so both list the same wells.
                for (var i = 0; i < WellCount; i++)
                {
                    result.Add(WellHelper.GetWellName(i, ColumnsCount));
                }

                return result;
            }

            // This throws if WellNames is null, and empty entries between semicolons are dropped,
            // e.g. "A01; ;B02;" gives A01, B02.
            return
                    WellNames.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Entire Plate Mode]
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsEntirePlate
        {
            get
            {
                return _entirePlate;
            }

            set
            {
                _entirePlate = value;
                OnPropertyChanged("IsEntirePlate");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Custom Plate Mode]
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsCustomPlate
        {
            get
            {
                return !_entirePlate;
            }

            set
            {
                // Both mode properties share one field, but each setter notifies only its own
                // name, so the opposite binding is not told.
                _entirePlate = !value;
                OnPropertyChanged("IsCustomPlate");
            }
        }

        /// <summary>
        /// Raises the property changed event when a specific property has changed.
        /// </summary>
        /// <param name="name">Name of the property</param>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Implement the IDispose interface
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
