/*
 * Defines the numbered commands a Series1 reader accepts, plus a callback that returns a simulated
 * short value for a given column, row and data set.
 */
namespace SoftMaxPro.Readers
{
	/// <summary>
	/// Every member has an explicit value from 0 to 24, so reordering or inserting members does not
	/// change the existing numbers.
	/// </summary>
	public enum Series1ReaderCommandEnum
	{
	    ClearInstrumentBuffer = 0,
		Open = 1,
		Close = 2,
		Remote = 3,
		Local = 4,
		Shake = 5,
		Status = 6,
		CalibrateStartKinetic = 7,
        CalibrateReadPlate = 8,
        CalibrateReadPlateEject = 9,
		ReadPlate = 10,
        ReadPlateEject = 11,
		NextKinetic = 12,
		DualWavelength = 13,
		SingleWavelength = 14,
		NoShake = 15,
		SetTemperature = 16,
		ReadTemperature = 17,
		ReadSetTemperature = 18,
		IncubatorOn = 19,
		IncubatorOff = 20,
		ShakeNow = 21,
		Version = 22,
        EchoDeviceProbe = 23,
        Cancel = 24
	}

    public delegate short SimulatedSeries1DataValueProvider (int colIndex, int rowIndex, int dataSetIndex);
}
