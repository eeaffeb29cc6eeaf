/*
 * Compares calibration protocol results with the values stored in the instrument's NVRAM and
 * writes corrected values back. The constructor first reads the protocol result dictionary. A
 * grating or PMT parameter is flagged for update only when the protocol marked it out of
 * specification and its numeric value parsed. The constructor then sends one NVRAM query and
 * combines each flagged protocol value with the stored one: a sum for gratings, a product for PMT,
 * and stored divided by protocol for RFU. It also captures the stored text for display.
 * UpdateNvram later sends one command per enabled value, and RFU writes stay off until the user
 * ticks the matching update box.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers;

namespace SoftMaxPro.ReadersFlex3.MaxlineUI
{
    public class MaxlineNvramUpdateViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Supplies the NVRAM command template and sends commands to the reader. UpdateNvramChange
        /// skips all writes when it is null.
        /// </summary>
        private INvramUpdater mNvramUpdater;
        /// <summary>
        /// Default readout text for each Current property. It is replaced by n/a when the protocol
        /// value is missing, or by the NVRAM readout when that value is queried.
        /// </summary>
        private const string constResultsPassed = "Acceptable";
        private const string constResultsNotAvailable = "n/a";

        private bool mIsBottomReadSupported;
        private bool mIsGFactorSupported;

        // Fluorescence
        private const string constExGratingLabel = "ex mcal z";
        private bool mIsExAccEnabled;
        private double mExGrating;
        private string mExGratingCurrent;

        private const string constEmGratingLabel = "em mcal z";
        private bool mIsEmAccEnabled;
        private double mEmGrating;
        private string mEmGratingCurrent;

        private const string constRfuMultiplierLabel = "rfumult";
        private bool mIsRfuMultiplierEnabled;
        private double mRfuScale;
        private string mRfuScaleCurrent;
        /// <summary>
        /// Set by the NVRAM query when the top RFU multiplier label yields a number. Enabling the
        /// top RFU write requires it.
        /// </summary>
        private bool mNvramRfuScaleFound = false;
        /// <summary>
        /// NVRAM readout text for the top RFU multiplier, held back from RfuScaleCurrent until
        /// IsUpdateRfuMultiplier is ticked. It is null until set, and n/a when the protocol
        /// RFUScale is missing.
        /// </summary>
        private string mRfuScaleCurrent0;

        private const string constPmtSensitivityLabel = "pmt sens";
        private bool mIsPmtSensitivityEnabled;
        private double mPmtCoefficient;
        private string mPmtCoefficientCurrent;

        // Bottom Fluorescence
        private const string constExGratingBotLabel = "ex mcal z bot";
        private bool mIsExAccBottomEnabled;
        private double mExGratingBottom;
        private string mExGratingBottomCurrent;

        private const string constEmGratingBotLabel = "em mcal z bot";
        private bool mIsEmAccBottomEnabled;
        private double mEmGratingBottom;
        private string mEmGratingBottomCurrent;

        private const string constRfuMultiplierBotLabel = "rfumult bot";
        private bool mIsRfuMultiplierBottomEnabled;
        private double mRfuScaleBottom;
        private string mRfuScaleBottomCurrent;
        private bool mNvramRfuScaleBottomFound = false;
        private string mRfuScaleBottomCurrent0;

        //GFactor
        private bool mGFactorEnabled;
        private double mGFactorValue;
        private string mGFactorValueCurrent;

        // Commands
        private const string constExGratingCommand = "exmcalz";
        private const string constEmGratingCommand = "emmcalz";
        private const string constPmtSensitivityCommand = "pmtsens";
        private const string constRfuMultiplierCommand = "rfumult";
        private const string constExGratingBotCommand = "bexmcalz";
        private const string constEmGratingBotCommand = "bemmcalz";
        private const string constRfuMultiplierBotCommand = "brfumult";

        // Update Checkboxes
        private bool mIsUpdateRfuMultiplier;
        private bool mIsUpdateRfuMultiplierBottom;

        /// <summary>
        /// Starts true and goes false after the first UpdateNvram.
        /// </summary>
        private bool mIsUpdateButtonEnabled = true;


        /// <summary>
        /// parameters maps protocol result names such as ExAcc or ExGrateVal to their text values.
        /// When it is null nothing is extracted and the instrument is not queried.
        /// </summary>
        public MaxlineNvramUpdateViewModel(INvramUpdater maxlineModel, Dictionary<string, string> parameters)
        {
            mNvramUpdater = maxlineModel;

            // Readouts start as Acceptable. Extraction and the query overwrite those for
            // parameters that are missing or flagged.
            ExGratingCurrent = constResultsPassed;
            EmGratingCurrent = constResultsPassed;
            PmtCoefficientCurrent = constResultsPassed;
            RfuScaleCurrent = constResultsPassed;

            ExGratingBottomCurrent = constResultsPassed;
            EmGratingBottomCurrent = constResultsPassed;
            RfuScaleBottomCurrent = constResultsPassed;

            // The query must follow extraction because it relies on the enable flags and the n/a
            // markers set there.
            bool protocolOK = ExtractNvramValuesFromProtocolResults(parameters);
            if (protocolOK)
            {
                QueryNvramValuesFromInstrument();
            }

            // Both RFU writes start disabled whatever the data says. IsUpdateRfuMultiplier and
            // IsUpdateRfuMultiplierBottom are what turn them on.
            IsRfuMultiplierEnabled = false;
            IsRfuMultiplierBottomEnabled = false;
        }

        public void UpdateNvram()
        {
            // Each enabled value goes out as its own command. Disabling the button afterwards is
            // raised as a property change, so bound controls update.
            UpdateNvramChange();
            IsUpdateButtonEnabled = false;
        }

        /// <summary>
        /// True only when the protocol's Rev entry, trimmed, is exactly B. It stays false when the
        /// entry is absent, and nothing in this class reads it.
        /// </summary>
        public bool IsCorrectProtocolVersion { get; set; }

        public bool IsExAccEnabled
        {
            get { return mIsExAccEnabled; }
            set
            {
                mIsExAccEnabled = value;
                OnPropertyChanged("IsExAccEnabled");
            }
        }

        public double ExGrating
        {
            get { return mExGrating; }
            set { mExGrating = value; }
        }

        public string ExGratingCurrent
        {
            get { return mExGratingCurrent; }
            set { mExGratingCurrent = value; }
        }

        public bool IsEmAccEnabled
        {
            get { return mIsEmAccEnabled; }
            set
            {
                mIsEmAccEnabled = value;
                OnPropertyChanged("IsEmAccEnabled");
            }
        }

        public double EmGrating
        {
            get { return mEmGrating; }
            set { mEmGrating = value; }
        }

        public string EmGratingCurrent
        {
            get { return mEmGratingCurrent; }
            set { mEmGratingCurrent = value; }
        }

        public bool IsRfuMultiplierEnabled
        {
            get { return mIsRfuMultiplierEnabled; }
            set
            {
                mIsRfuMultiplierEnabled = value;
                OnPropertyChanged("IsRfuMultiplierEnabled");
            }
        }

        public double RfuScale
        {
            get { return mRfuScale; }
            set { mRfuScale = value; }
        }

        /// <summary>
        /// Notifies on change, which lets the IsUpdateRfuMultiplier toggle refresh the shown
        /// readout after construction.
        /// </summary>
        public string RfuScaleCurrent
        {
            get { return mRfuScaleCurrent; }
            set
            {
                mRfuScaleCurrent = value;
                OnPropertyChanged("RfuScaleCurrent");
            }
        }

        public bool IsPmtSensitivityEnabled
        {
            get { return mIsPmtSensitivityEnabled; }
            set
            {
                mIsPmtSensitivityEnabled = value;
                OnPropertyChanged("IsPmtSensitivityEnabled");
            }
        }

        public double PmtCoefficient
        {
            get { return mPmtCoefficient; }
            set { mPmtCoefficient = value; }
        }

        public string PmtCoefficientCurrent
        {
            get { return mPmtCoefficientCurrent; }
            set { mPmtCoefficientCurrent = value; }
        }

        public bool IsBottomReadSupported
        {
            get
            {
                return mIsBottomReadSupported;
            }
            set
            {
                mIsBottomReadSupported = value;
                OnPropertyChanged("IsBottomReadSupported");
            }
        }

        public bool IsExAccBottomEnabled
        {
            get { return mIsExAccBottomEnabled; }
            set
            {
                mIsExAccBottomEnabled = value;
                OnPropertyChanged("IsExAccBottomEnabled");
            }
        }

        public double ExGratingBottom
        {
            get { return mExGratingBottom; }
            set { mExGratingBottom = value; }
        }

        public string ExGratingBottomCurrent
        {
            get { return mExGratingBottomCurrent; }
            set { mExGratingBottomCurrent = value; }
        }

        public bool IsEmAccBottomEnabled
        {
            get { return mIsEmAccBottomEnabled; }
            set
            {
                mIsEmAccBottomEnabled = value;
                OnPropertyChanged("IsEmAccBottomEnabled");
            }
        }

        public double EmGratingBottom
        {
            get { return mEmGratingBottom; }
            set { mEmGratingBottom = value; }
        }

        public string EmGratingBottomCurrent
        {
            get { return mEmGratingBottomCurrent; }
            set { mEmGratingBottomCurrent = value; }
        }

        public bool IsRfuMultiplierBottomEnabled
        {
            get { return mIsRfuMultiplierBottomEnabled; }
            set
            {
                mIsRfuMultiplierBottomEnabled = value;
                OnPropertyChanged("IsRfuMultiplierBottomEnabled");
            }
        }

        public double RfuScaleBottom
        {
            get { return mRfuScaleBottom; }
            set { mRfuScaleBottom = value; }
        }

        public string RfuScaleBottomCurrent
        {
            get { return mRfuScaleBottomCurrent; }
            set
            {
                mRfuScaleBottomCurrent = value;
                OnPropertyChanged("RfuScaleBottomCurrent");
            }
        }

        public bool IsGFactorSupported
        {
            get
            {
                return mIsGFactorSupported;
            }
            set
            {
                OnPropertyChanged("IsGFactorSupported");
                mIsGFactorSupported = value;
            }
        }

        public bool GFactorEnabled
        {
            get
            {
                return mGFactorEnabled;
            }
            set
            {
                OnPropertyChanged("GFactorEnabled");
                mGFactorEnabled = value;
            }
        }

        public double GFactorValue
        {
            get { return mGFactorValue; }
            set { mGFactorValue = value; }
        }

        public string GFactorValueCurrent
        {
            get { return mGFactorValueCurrent; }
            set { mGFactorValueCurrent = value; }
        }

        public bool IsUpdateRfuMultiplier
        {
            get { return mIsUpdateRfuMultiplier; }
            set
            {
                mIsUpdateRfuMultiplier = value;
                // Ticked shows the NVRAM readout captured by the query; unticked reverts to
                // Acceptable.
                RfuScaleCurrent = value ? mRfuScaleCurrent0 : constResultsPassed;
                // The write is enabled only if the box is ticked and the query found a numeric
                // NVRAM value. A ticked box with an unparseable readout still leaves it disabled.
                IsRfuMultiplierEnabled = value && mNvramRfuScaleFound;
            }
        }

        /// <summary>
        /// Bottom counterpart of IsUpdateRfuMultiplier, with the same display and enable rules.
        /// </summary>
        public bool IsUpdateRfuMultiplierBottom
        {
            get { return mIsUpdateRfuMultiplierBottom; }
            set
            {
                mIsUpdateRfuMultiplierBottom = value;
                RfuScaleBottomCurrent = value ? mRfuScaleBottomCurrent0 : constResultsPassed;
                IsRfuMultiplierBottomEnabled = value && mNvramRfuScaleBottomFound;
            }
        }

        public bool IsUpdateButtonEnabled
        {
            get
            {
                return mIsUpdateButtonEnabled;
            }
            set
            {
                mIsUpdateButtonEnabled = value;
                OnPropertyChanged("IsUpdateButtonEnabled");
            }
        }

        /// <summary>
        /// Returns false only for a null dictionary, which makes the constructor skip the NVRAM
        /// query. Otherwise it fills the enable flags and protocol values and returns true.
        /// </summary>
        private bool ExtractNvramValuesFromProtocolResults(Dictionary<string, string> parameters)
        {
            if (parameters == null)
            {
                return false;
            }

            if (parameters.ContainsKey("Rev"))
            {
                var protocolVersion = parameters["Rev"].Trim();
                IsCorrectProtocolVersion = protocolVersion == "B";
            }

            // The five grating and PMT flags start from the protocol's pass/fail verdicts.
            IsExAccEnabled = GetEnableForUpdate(parameters, "ExAcc");
            IsEmAccEnabled = GetEnableForUpdate(parameters, "EmAcc");
            IsPmtSensitivityEnabled = GetEnableForUpdate(parameters, "PMTResult");
            IsExAccBottomEnabled = GetEnableForUpdate(parameters, "ExAccBot");
            IsEmAccBottomEnabled = GetEnableForUpdate(parameters, "EmAccBot");

            // Missing or unparseable values become NaN, which the checks below treat as not
            // available.
            ExGrating = GetDoubleParameter(parameters, "ExGrateVal");
            EmGrating = GetDoubleParameter(parameters, "EmGrateVal");
            PmtCoefficient = GetDoubleParameter(parameters, "PMTCoeff");
            RfuScale = GetDoubleParameter(parameters, "RFUScale");
            ExGratingBottom = GetDoubleParameter(parameters, "ExGrateValBot");
            EmGratingBottom = GetDoubleParameter(parameters, "EmGrateValBot");
            RfuScaleBottom = GetDoubleParameter(parameters, "RFUScaleBot");

            // Protocol adjusted the NVRAM check box values accordingly, and we honor those checkboxes
            // Further constraint the check boxes to only be checked if the parameter is considered usable
            // (the value must not be double.NaN)

            //Ex/Em Grating
            if (double.IsNaN(mExGrating))
            {
                // A flagged parameter without a usable value is unflagged and shown as n/a, so
                // neither the query nor UpdateNvramChange touches it.
                IsExAccEnabled = false;
                ExGratingCurrent = constResultsNotAvailable;
            }

            if (double.IsNaN(mEmGrating))
            {
                IsEmAccEnabled = false;
                EmGratingCurrent = constResultsNotAvailable;
            }

            //PMT
            if (double.IsNaN(mPmtCoefficient))
            {
                IsPmtSensitivityEnabled = false;
                PmtCoefficientCurrent = constResultsNotAvailable;
            }

            //Bot Ex/Em Grating
            if (double.IsNaN(mExGratingBottom))
            {
                IsExAccBottomEnabled = false;
                ExGratingBottomCurrent = constResultsNotAvailable;
            }

            if (double.IsNaN(mEmGratingBottom))
            {
                IsEmAccBottomEnabled = false;
                EmGratingBottomCurrent = constResultsNotAvailable;
            }

            //Rfu
            mIsRfuMultiplierEnabled = !double.IsNaN(mRfuScale);
            // The RFU enable fields above are written directly, without notification, and are
            // overwritten at the end of the constructor. The n/a marker set here is what makes
            // QueryNvramValuesFromInstrument skip the RFU lookup.
            if (double.IsNaN(mRfuScale))
            {
                mRfuScaleCurrent0 = constResultsNotAvailable;
            }

            mIsRfuMultiplierBottomEnabled = !double.IsNaN(mRfuScaleBottom);
            if (double.IsNaN(mRfuScaleBottom))
            {
                mRfuScaleBottomCurrent0 = constResultsNotAvailable;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the entry exists and, once trimmed, equals Out of Specification
        /// ignoring case. Missing entries and any other verdict return false.
        /// </summary>
        private static bool GetEnableForUpdate(Dictionary<string, string> parameters, string parameterName)
        {
            bool outOfSpec = false;

            if (parameters.ContainsKey(parameterName))
            {
                var result = parameters[parameterName].Trim();
                outOfSpec = result.Equals(@"Out of Specification", StringComparison.OrdinalIgnoreCase);
            }

            return outOfSpec;
        }

        private static double GetDoubleParameter(Dictionary<string, string> parameters, string parameterName)
        {
            double value;
            if (parameters.ContainsKey(parameterName))
            {
                // Invariant culture makes the dot the decimal separator whatever the user's
                // locale, so "1.25" parses as 1.25. NumberStyles.Float also accepts a sign, an
                // exponent and surrounding whitespace.
                if (double.TryParse(parameters[parameterName], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    return value;
                }
            }

            return double.NaN;
        }

        /// <summary>
        /// Sends a single NVRAM query and derives every new value from that one response text.
        /// </summary>
        private void QueryNvramValuesFromInstrument()
        {
            ReaderCommand nvramQueryCommand = mNvramUpdater.GetNvramCommand();
            nvramQueryCommand.NumberOfTerminatingCharacters = 2; // Blank line in response

            // If the response is not a string it becomes null. Every lookup then shows 0 and
            // yields NaN, which clears each flag below.
            string nvramResponse = mNvramUpdater.SendCommandToReader(nvramQueryCommand).Response as string;

            double newValue;

            //Fluorescence Values
            if (mIsExAccEnabled)
            {
                // Shows the stored text and returns its numeric value. A NaN result unflags the
                // grating, so its NaN sum is never written. For example, protocol ExGrateVal 3 and
                // a stored ex mcal z of 12 give ExGrating 15.
                ExGratingCurrent = GetValueAndDisplayString(nvramResponse, constExGratingLabel, out newValue);
                if (double.IsNaN(newValue))
                {
                    IsExAccEnabled = false;
                }
                var temp = ExGrating + newValue;
                ExGrating = Math.Round(temp, 0);
            }

            if (mIsEmAccEnabled)
            {
                EmGratingCurrent = GetValueAndDisplayString(nvramResponse, constEmGratingLabel, out newValue);
                if (double.IsNaN(newValue))
                {
                    IsEmAccEnabled = false;
                }
                var temp = EmGrating + newValue;
                EmGrating = Math.Round(temp, 0);
            }

            if (mIsPmtSensitivityEnabled)
            {
                PmtCoefficientCurrent = GetValueAndDisplayString(nvramResponse, constPmtSensitivityLabel, out newValue);
                if (double.IsNaN(newValue))
                {
                    IsPmtSensitivityEnabled = false;
                }
                // The PMT coefficient is scaled rather than offset. For example, protocol 1.05
                // times a stored 0.8 gives 0.84 after rounding to three places.
                var temp = PmtCoefficient * newValue;
                PmtCoefficient = Math.Round(temp, 3);
            }

            //Bottom Fluorescence Values
            if (mIsExAccBottomEnabled)
            {
                ExGratingBottomCurrent = GetValueAndDisplayString(nvramResponse, constExGratingBotLabel, out newValue);
                if (double.IsNaN(newValue))
                {
                    IsExAccBottomEnabled = false;
                }

                var temp = ExGratingBottom + newValue;
                ExGratingBottom = Math.Round(temp, 0);
            }

            if (IsEmAccBottomEnabled)
            {
                EmGratingBottomCurrent = GetValueAndDisplayString(nvramResponse, constEmGratingBotLabel, out newValue);
                if (double.IsNaN(newValue))
                {
                    IsEmAccBottomEnabled = false;
                }
                var temp = EmGratingBottom + newValue;
                EmGratingBottom = Math.Round(temp, 0);
            }

            //RfuMultiplier
            if (mRfuScaleCurrent0 != constResultsNotAvailable)
            {
                // Reached unless the protocol gave no RFUScale, which leaves the n/a marker in
                // place. The readout replaces the marker and is kept for display until the update
                // box is ticked.
                mRfuScaleCurrent0 = GetValueAndDisplayString(nvramResponse, constRfuMultiplierLabel, out newValue);
                if (!double.IsNaN(newValue))
                {
                    mNvramRfuScaleFound = true;
                }

                // The new multiplier is the stored value over the protocol value, so stored 2.0
                // and RFUScale 1.6 give 1.25. A NaN stored value gives NaN, but the write then
                // stays disabled because the found flag is false.
                var temp = newValue / RfuScale;
                RfuScale = Math.Round(temp, 3);
            }

            if (mRfuScaleBottomCurrent0 != constResultsNotAvailable)
            {
                mRfuScaleBottomCurrent0 = GetValueAndDisplayString(nvramResponse, constRfuMultiplierBotLabel, out newValue);
                if (!double.IsNaN(newValue))
                {
                    mNvramRfuScaleBottomFound = true;
                }
                var temp = newValue/RfuScaleBottom;
                RfuScaleBottom = Math.Round(temp, 3);
            }
        }

        /// <summary>
        /// Returns the display text for a label and sets outValue to its number, or to NaN when the
        /// text is missing or not numeric. A missing label displays as 0 but still yields NaN.
        /// </summary>
        private static string GetValueAndDisplayString(string response, string targetLabel, out double outValue)
        {
            outValue = double.NaN;
            string strValue = ParseNvramResponse(response, targetLabel);

            double value;

            if (double.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                outValue = value;
            }

            return GetDisplayValueString(strValue);
        }

        private static string GetDisplayValueString(string value)
        {
            return string.IsNullOrEmpty(value) ? "0" : value;
        }


        /// <summary>
        /// Finds the first ordinal occurrence of the label, then the next = after it. It returns
        /// the text between that = and the next line break or tab, trimmed of spaces, tabs, line
        /// breaks and =. For example, in "ex mcal z = 12" followed by CR LF, the = is at 10 and CR
        /// at 14, so " 12" is taken and trimmed to 12.
        /// </summary>
        private static string ParseNvramResponse(string response, string targetLabel)
        {
            var outValue = string.Empty;

            if (!string.IsNullOrEmpty(response) && !string.IsNullOrEmpty(targetLabel))
            {
                int labelStartPosition = response.IndexOf(targetLabel, StringComparison.Ordinal);
                if (labelStartPosition > -1)
                {
                    labelStartPosition = labelStartPosition + targetLabel.Length;
                    int indexOfEqualSign = response.IndexOf("=", labelStartPosition, StringComparison.Ordinal);

                    if (indexOfEqualSign > 0)
                    {
                        char[] trimChars = { ' ', '\t', '\r', '\n', '=' };
                        // When no line break or tab follows the =, the search returns -1, the
                        // length turns negative and the result stays empty.
                        var lengthToNewline = response.IndexOfAny(new[] { '\n', '\r', '\t' }, indexOfEqualSign) - indexOfEqualSign - 1;

                        // A zero length, where = is directly followed by a line break, also leaves
                        // the result empty.
                        if (lengthToNewline > 0)
                        {
                            outValue = response.Substring(indexOfEqualSign + 1, lengthToNewline).Trim(trimChars);
                        }
                    }
                }
            }

            return outValue;
        }

        /// <summary>
        /// Sends in a fixed order: top gratings, PMT, bottom gratings, top RFU, bottom RFU. Top
        /// values go out whenever they are flagged. The three bottom values also need
        /// IsBottomReadSupported, which stays false unless a caller sets it.
        /// </summary>
        private void UpdateNvramChange()
        {
            if (mNvramUpdater != null)
            {
                if (mIsExAccEnabled)
                {
                    SendCommandToReader(constExGratingCommand, mExGrating);
                }

                if (mIsEmAccEnabled)
                {
                    SendCommandToReader(constEmGratingCommand, mEmGrating);
                }

                if (mIsPmtSensitivityEnabled)
                {
                    SendCommandToReader(constPmtSensitivityCommand, mPmtCoefficient);
                }

                if (mIsExAccBottomEnabled && mIsBottomReadSupported)
                {
                    SendCommandToReader(constExGratingBotCommand, mExGratingBottom);
                }

                if (mIsEmAccBottomEnabled && mIsBottomReadSupported)
                {
                    SendCommandToReader(constEmGratingBotCommand, mEmGratingBottom);
                }

                if (mIsRfuMultiplierEnabled)
                {
                    SendCommandToReader(constRfuMultiplierCommand, mRfuScale);
                }

                if (mIsRfuMultiplierBottomEnabled && mIsBottomReadSupported)
                {
                    SendCommandToReader(constRfuMultiplierBotCommand, mRfuScaleBottom);
                }
            }
        }

        /// <summary>
        /// Each write starts from a fresh NVRAM command and appends the code and value. For
        /// example, code exmcalz with 15 appends " exmcalz 15", and invariant culture keeps a dot
        /// decimal such as 1.25.
        /// </summary>
        private void SendCommandToReader(string commandString, double newValue)
        {
            string doublePartnerCommand = " {0} {1}";

            var command = mNvramUpdater.GetNvramCommand();
            command.CommandString += string.Format(CultureInfo.InvariantCulture, doublePartnerCommand, commandString, newValue);
            mNvramUpdater.SendCommandToReader(command);
        }
    }
}
