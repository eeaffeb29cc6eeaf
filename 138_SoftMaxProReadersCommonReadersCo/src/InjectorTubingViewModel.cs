/*
 * Shows the injector tubing data of one PMT, chosen by PmtIndex, as display strings for a P and an
 * M injector. The data comes from a shared two-dimensional array whose second index is 0 for P and
 * 1 for M. Setting PmtIndex asks the hardware info for the PMT name and for availability, then
 * rebuilds every display string; until it is first set, those strings stay null. The
 * steps-per-microliter setters parse user input and write it back into the array. The reset
 * methods zero a used volume and then rerun the refresh.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using SoftMaxPro.Readers.CommonReadersControls.Interface;
using SoftMaxPro.Readers.CommonReadersControls.Properties;

using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace SoftMaxPro.Readers.CommonReadersControls.ControlsUI
{
    public class InjectorTubingViewModel : NotifyPropertyChanged
    {
        private int _mPmtIndex;
        private readonly IReaderHardwareInfo _hardwareInfo;
        /// <summary>
        /// Indexed as [pmt, injector]; only the reference is stored, so writes here change the
        /// caller's array.
        /// </summary>
        private readonly InjectorTubingInfo[,] _mInjectorTubingInfos;

        private string _pmtName;

        private string _pInjectorStepsPerMicroLiter;
        private string _mInjectorStepsPerMicroLiter;

        private bool _isInjPAvailable;
        private string _pInjectorLifeVolume;
        private string _pInjectorUsedVolume;
        private string _pInjectorTubeLifeLeft;
        private bool _isInjMAvailable;
        private string _mInjectorLifeVolume;
        private string _mInjectorUsedVolume;
        private string _mInjectorTubeLifeLeft;
        /// <summary>
        /// Column of the P injector in the second dimension of the tubing array; InjMIndex is the M
        /// column.
        /// </summary>
        private const int InjPIndex = 0;
        private const int InjMIndex = 1;

        public InjectorTubingViewModel(InjectorTubingInfo[,] tubingInfos, IReaderHardwareInfo hardwareInfo)
        {
            _mInjectorTubingInfos = tubingInfos;
            _hardwareInfo = hardwareInfo;
        }

        public int PmtIndex
        {
            get => _mPmtIndex;
            set
            {
                // There is no range check: the value becomes the first array index, so an index
                // beyond the array throws once an injector reported available is read.
                _mPmtIndex = value;
                OnPmtIndexChanged();
            }
        }

        private void OnPmtIndexChanged()
        {
            // Both updates run before the two notices below, because the updates write the steps
            // fields directly and raise no change event for them.
            PmtName = _hardwareInfo.GetPmtName(PmtIndex);

            UpdatePInjectorDetails();
            UpdateMInjectorDetails();

            // Raised by hand: assigning through the setters instead would reparse the formatted
            // text and write it back into the array.
            OnPropertyChanged("PInjectorStepsPerMicroLiter");
            OnPropertyChanged("MInjectorStepsPerMicroLiter");
        }

        #region Public Properties

        public string PmtName
        {
            get => _pmtName;
            set
            {
                _pmtName = value;
                OnPropertyChanged();
            }
        }

        //to be used for displaying P injector data
        public bool IsInjPAvailable
        {
            get => _isInjPAvailable;
            set
            {
                _isInjPAvailable = value;
                OnPropertyChanged();
            }
        }

        public string PInjectorLifeVolume
        {
            get => _pInjectorLifeVolume;
            set
            {
                _pInjectorLifeVolume = value;
                OnPropertyChanged();
            }
        }

        public string PInjectorUsedVolume
        {
            get => _pInjectorUsedVolume;
            set
            {
                _pInjectorUsedVolume = value;
                OnPropertyChanged();
            }
        }

        public string PInjectorTubeLifeLeft
        {
            get => _pInjectorTubeLifeLeft;
            set
            {
                _pInjectorTubeLifeLeft = value;
                OnPropertyChanged();
            }
        }

        public string PInjectorStepsPerMicroLiter
        {
            get => _pInjectorStepsPerMicroLiter;
            set
            {
                _pInjectorStepsPerMicroLiter = value;
                // The field and the notice come first, so text that double.Parse rejects with
                // FormatException still shows while the array keeps its old number.
                OnPropertyChanged();
                // Update the underlying data of InjectorTubeInfo[][] array with data.
                _mInjectorTubingInfos[_mPmtIndex, InjPIndex].TubeStepPerMicroLiter = double.Parse(value, NumberStyles.Float, CultureInfo.CurrentCulture);
            }
        }


        //to be used for displaying M injector data 
        public bool IsInjMAvailable
        {
            get => _isInjMAvailable;
            set
            {
                _isInjMAvailable = value;
                OnPropertyChanged();
            }
        }

        public string MInjectorLifeVolume
        {
            get => _mInjectorLifeVolume;
            set
            {
                _mInjectorLifeVolume = value;
                OnPropertyChanged();
            }
        }

        public string MInjectorUsedVolume
        {
            get => _mInjectorUsedVolume;
            set
            {
                _mInjectorUsedVolume = value;
                OnPropertyChanged();
            }
        }

        public string MInjectorTubeLifeLeft
        {
            get => _mInjectorTubeLifeLeft;
            set
            {
                _mInjectorTubeLifeLeft = value;
                OnPropertyChanged();
            }
        }

        public string MInjectorStepsPerMicroLiter
        {
            get => _mInjectorStepsPerMicroLiter;
            set
            {
                _mInjectorStepsPerMicroLiter = value;
                // Same order as the P setter: the text is stored and announced before it is
                // parsed.
                OnPropertyChanged();
                // Update the underlying data of InjectorTubeInfo[][] array with data.
                _mInjectorTubingInfos[_mPmtIndex, InjMIndex].TubeStepPerMicroLiter = double.Parse(value, NumberStyles.Float, CultureInfo.CurrentCulture);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets IsInjPAvailable and branches on it; the array is read only when the hardware
        /// reports both the PMT and its P injector, otherwise all four strings get the
        /// not-available text.
        /// </summary>
        private void UpdatePInjectorDetails()
        {
            IsInjPAvailable = IsPInjectorAvailable();
            if (IsInjPAvailable)
            {
                PInjectorLifeVolume = $"{_mInjectorTubingInfos[_mPmtIndex, InjPIndex].TubeChangeInMicroLiter}";
                PInjectorUsedVolume = $"{_mInjectorTubingInfos[_mPmtIndex, InjPIndex].TubeUsedTotal}";
                PInjectorTubeLifeLeft = GetInjectorTubingLifeLeft(InjPIndex);
                // Written to the field, not the property, so a refresh does not parse and write
                // back; "#0.###" keeps up to three decimals, so 12.5 shows as "12.5" and 40 as
                // "40".
                _pInjectorStepsPerMicroLiter = $"{_mInjectorTubingInfos[_mPmtIndex, InjPIndex].TubeStepPerMicroLiter:#0.###}";
            }
            else
            {
                PInjectorLifeVolume = Resources.NotAvailableAbbreviated;
                PInjectorUsedVolume = Resources.NotAvailableAbbreviated;
                PInjectorTubeLifeLeft = Resources.NotAvailableAbbreviated;
                _pInjectorStepsPerMicroLiter = Resources.NotAvailableAbbreviated;
            }
        }

        /// <summary>
        /// Mirror of the P update for column InjMIndex, keyed on HasPmt and HasMInjector.
        /// </summary>
        private void UpdateMInjectorDetails()
        {
            IsInjMAvailable = IsMInjectorAvailable();
            if (IsInjMAvailable)
            {
                MInjectorLifeVolume = $"{_mInjectorTubingInfos[_mPmtIndex, InjMIndex].TubeChangeInMicroLiter}";
                MInjectorUsedVolume = $"{_mInjectorTubingInfos[_mPmtIndex, InjMIndex].TubeUsedTotal}";
                MInjectorTubeLifeLeft = GetInjectorTubingLifeLeft(InjMIndex);
                _mInjectorStepsPerMicroLiter = $"{_mInjectorTubingInfos[_mPmtIndex, InjMIndex].TubeStepPerMicroLiter:#0.###}";
            }
            else
            {
                MInjectorLifeVolume = Resources.NotAvailableAbbreviated;
                MInjectorUsedVolume = Resources.NotAvailableAbbreviated;
                MInjectorTubeLifeLeft = Resources.NotAvailableAbbreviated;
                _mInjectorStepsPerMicroLiter = Resources.NotAvailableAbbreviated;
            }
        }

        private bool IsPInjectorAvailable()
        {
            // Short-circuit: HasPInjector is asked only when HasPmt is true for the index.
            return _hardwareInfo.HasPmt(_mPmtIndex) && _hardwareInfo.HasPInjector(_mPmtIndex);
        }

        private bool IsMInjectorAvailable()
        {
            return _hardwareInfo.HasPmt(_mPmtIndex) && _hardwareInfo.HasMInjector(_mPmtIndex);
        }

        private string GetInjectorTubingLifeLeft(int injIndex)
        {
          // Percent of the life volume still unused: with a life of 1000 and 250 used, (1000 −
          // 250) / 1000 × 100 = 75, shown as "75.0". Use beyond the life gives a negative value,
          // and a zero life volume gives a non-finite double rather than an exception.
          double lifeLeft = _mInjectorTubingInfos[_mPmtIndex, injIndex].TubeChangeInMicroLiter -
            _mInjectorTubingInfos[_mPmtIndex, injIndex].TubeUsedTotal;
          lifeLeft /= _mInjectorTubingInfos[_mPmtIndex, injIndex].TubeChangeInMicroLiter;
          lifeLeft *= 100;
          // Formatted in the current culture, like the parse of the steps fields.
          return lifeLeft.ToString("#0.0##");
        }

        /// <summary>
        /// Resets P pump used to zero
        /// </summary>
        public void ResetInjectorPTubeUsed()
        {
            // Only the used total changes, so after the refresh the life left reads 100.0 whenever
            // the life volume is nonzero.
            _mInjectorTubingInfos[_mPmtIndex, InjPIndex].TubeUsedTotal = 0;
            OnPmtIndexChanged();  //To force UI updates.
        }

        /// <summary>
        /// Resets M pump used to zero
        /// </summary>
        public void ResetInjectorMTubeUsed()
        {
            // As with the P reset, the refresh re-reads both injectors and asks the hardware again
            // for the name and availability.
            _mInjectorTubingInfos[_mPmtIndex, InjMIndex].TubeUsedTotal = 0;
            OnPmtIndexChanged();  // To force UI updates.
        }

        #endregion
    }
}
