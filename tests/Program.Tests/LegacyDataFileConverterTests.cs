/*
 * Checks the wrapper that reads legacy 5.x read settings through a pointer to a settings struct:
 * how the raw read type and mode codes map onto both the older and the 5.x enums, how coded option
 * fields map onto the reader enums with fallbacks, and how wavelength, well-scan, well-read and
 * temperature data are read back. The wrapper keeps the struct's address rather than a copy of it,
 * so the tests change fields after construction and read the new values through the same wrapper.
 * The structs live on the stack, which is why the class is unsafe.
 */
using LegacyDataFileConverter;
using SoftMaxPro.ReaderInterface;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The 5.x read-settings wrapper of the legacy data-file converter (128) over settings structs
    /// laid out here, as the legacy document engine hands them over.
    /// </summary>
    public unsafe class LegacyDataFileConverterTests
    {
        [Fact]
        public void ReadTypeAndModeCollapseOntoTheOlderModelWhileThe5XValuesStayApart()
        {
            // Read type 4 maps to Endpoint with fast kinetic on, and mode 6 maps to Absorbance in
            // the older model while the 5.x view keeps it apart as ULTRAVIOLET.
            var read = new UnmanagedPointer.CSReadSettings { mReadType = 4, mMode = 6 };
            var wrapper = new ReaderSettings5xWrapper(&read, null);

            Assert.Equal(ReadType.Endpoint, wrapper.GetReadType());
            Assert.True(wrapper.FastKineticOn());
            Assert.Equal(ReadType5X.FAST_KINETIC, wrapper.GetReadType5X());
            Assert.Equal(ReadMode.Absorbance, wrapper.GetReadMode());
            Assert.Equal(ReadMode5X.ULTRAVIOLET, wrapper.GetReadMode5X());

            // The wrapper sees these later changes because it reads through the pointer. Type 5
            // gives Plate with fast kinetic off, and the unknown mode 99 still gives Absorbance in
            // the older model but UNKNOWN in the 5.x one.
            read.mReadType = 5;
            read.mMode = 99;

            Assert.Equal(ReadType.Plate, wrapper.GetReadType());
            Assert.False(wrapper.FastKineticOn());
            Assert.Equal(ReadMode.Absorbance, wrapper.GetReadMode());
            Assert.Equal(ReadMode5X.UNKNOWN, wrapper.GetReadMode5X());
        }

        [Fact]
        public void CodedOptionsMapOntoTheReaderEnumsAndUnknownCodesFallBack()
        {
            // Each field holds a code, and the assertions below pin the value each code selects:
            // mode 1 turns path correction on, PMT setting 3 gives ManualPerWell, path-offset
            // option 2 gives UserInputValue, column priority 1 gives Auto with wave priority
            // enabled, and carriage speed 1 gives Fast.
            var read = new UnmanagedPointer.CSReadSettings
            {
                mReadType = 0, mMode = 1, mPrereadOn = 1, mPMTSetting = 3, mPathOffsetOption = 2,
                mColumnPriority = 1, mShakeMode = 1322, mPMTSelection = 1336, mCarriageSpeed = 1
            };
            var wrapper = new ReaderSettings5xWrapper(&read, null);

            Assert.True(wrapper.UsePathCorrection());
            Assert.Equal(PMTSettingsType.ManualPerWell, wrapper.PMTSettings());
            Assert.Equal(PathOffsetType.UserInputValue, wrapper.PathOffset());
            Assert.Equal(ColWavePriorityType.Auto, wrapper.ColWavePriorityType());
            Assert.True(wrapper.IsWavePriorityEnabled());
            Assert.Equal(PothosShakeType.PothosShakeOrbital, wrapper.GetPothosShakeType());
            Assert.Equal(PothosVolType.PothosPMTCombined, wrapper.GetPMTVoltageType());
            Assert.Equal(CarriageSpeed.Fast, wrapper.CarriageSpeed());

            // The second set of codes pins the other branches: mode 2 turns path correction off,
            // the unmapped PMT setting 9 falls back to NotSet, and shake mode 2 and PMT selection
            // 0 fall back to the none and default values.
            read.mMode = 2;
            read.mPMTSetting = 9;
            read.mPathOffsetOption = 0;
            read.mColumnPriority = 0;
            read.mShakeMode = 2;
            read.mPMTSelection = 0;
            read.mCarriageSpeed = 2;

            Assert.False(wrapper.UsePathCorrection());
            Assert.Equal(PMTSettingsType.NotSet, wrapper.PMTSettings());
            Assert.Equal(PathOffsetType.NoOffset, wrapper.PathOffset());
            Assert.Equal(ColWavePriorityType.UseDefault, wrapper.ColWavePriorityType());
            Assert.Equal(PothosShakeType.PothosNone, wrapper.GetPothosShakeType());
            Assert.Equal(PothosVolType.PothosPMTDefault, wrapper.GetPMTVoltageType());
            Assert.Equal(CarriageSpeed.Slow, wrapper.CarriageSpeed());
        }

        [Fact]
        public void RecordsAreRefilledFromTheStructOnEveryCall()
        {
            // The wavelength records sit in an array that the struct points at through mWaves;
            // stackalloc keeps that array at a fixed address for the whole test.
            var waves = stackalloc UnmanagedPointer.WavelengthRec[2];
            waves[0].mWavelength = 340;
            waves[1].mWavelength = 405;
            waves[1].mFil = 1;
            var scan = new UnmanagedPointer.CSWellScanInfo { mGridSize = 3, mPattern = (int)WSPatternType.DiagonalX };
            var read = new UnmanagedPointer.CSReadSettings { mWaves = waves, mWellScanInfo = &scan, mTempControlOn = 1, mTempSetPoint = 37.0 };
            // mReadWell is a fixed-size flag array inside the struct, so setting index 2 makes
            // GetWellRead(2) true while the untouched index 1 stays false.
            read.mReadWell[2] = 1;
            var wrapper = new ReaderSettings5xWrapper(&read, null);

            // Index 1 is read before index 0, and both records are checked afterwards, so a record
            // returned earlier must stay unchanged after a later call.
            var second = wrapper.WavesRead(1);
            var first = wrapper.WavesRead(0);
            var wellScan = wrapper.WellScanInfo();

            Assert.Equal(405, second.wavelength);
            Assert.True(second.isFilter);
            Assert.Equal(340, first.wavelength);
            Assert.False(first.isFilter);
            Assert.Equal(3, wellScan.gridSize);
            Assert.Equal(WSPatternType.DiagonalX, wellScan.pattern);
            Assert.True(wrapper.GetWellRead(2));
            Assert.False(wrapper.GetWellRead(1));
            Assert.True(wrapper.TempSettings().incubatorOn);

            // TempSettings builds a fresh record from the struct on each call, so these changes
            // show up on the next call.
            read.mTempControlOn = 0;
            read.mTempSetPoint = 25.0;

            Assert.False(wrapper.TempSettings().incubatorOn);
            Assert.Equal(25.0, wrapper.TempSettings().tempSetPoint);
        }
    }
}
