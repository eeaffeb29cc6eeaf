using System;
using DataPersistence = SoftMaxPro.DataPersistence;
using SerializedProperties = SoftMaxPro.DataPersistence;
using SoftMaxPro.ViewController.DisplayModel;


namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Collection of serialization-acceptable properties and methods of display options.
    /// </summary>
    public static class SerializableDisplayOptions
    {
        /// <summary>
        /// Copies model properties to serializable properties of the data being exported.
        /// </summary>
        /// <param name="displayOptions">Display options instance which is the source of the serializable data and from the model.</param>
        /// <param name="data">Serialized data that will be exported.</param>
        internal static void CopyToSerializableProperties(DisplayOptions displayOptions, DataPersistence.SerializableDisplayOptionsData data)
        {
            data.IsRawDataSelected = displayOptions.IsRawDataSelected;
            data.IsReducedDataSelected = displayOptions.IsReducedDataSelected;
            // The display mode is stored as the enum name so import can parse it back with
            // Enum.Parse.
            data.DisplayType = displayOptions.ReducedDataOptions.SelectedDisplayMode.ToString();
            data.IsRawDataWithReducedNumberSelected = displayOptions.RawDataOptions.IsWithReducedNumberSelected;
            data.IsReducedDataWithReducedNumberSelected = displayOptions.ReducedDataOptions.IsWithReducedNumberSelected;
            data.ReducedDataOptionsLowLimit = displayOptions.ReducedDataOptions.LowLimit;
            data.ReducedDataOptionsHighLimit = displayOptions.ReducedDataOptions.HighLimit;
            data.SelectedExternalMeasurement = displayOptions.SelectedExternalMeasurementAccessor;
            // Fresh format objects are created on every export so raw and reduced formats never
            // share one instance.
            data.RawDisplayFormat = new DataPersistence.SerializableNumberToStringConfiguration();
            SerializableFormatOptions.CopyToSerializableProperties(displayOptions.RawDataOptions, data.RawDisplayFormat);
            data.ReducedDisplayFormat = new DataPersistence.SerializableNumberToStringConfiguration();
            SerializableFormatOptions.CopyToSerializableProperties(displayOptions.ReducedDataOptions, data.ReducedDisplayFormat);
        }

        /// <summary>
        /// Copies the serialized properties of the data being imported to the display options instance.
        /// </summary>
        /// <param name="data">Deserialized data to be used for copying.</param>
        /// <param name="displayOptions">Display options parameter instance which will have the copied data.</param>
        internal static void CopyFromDeserializedProperties(DataPersistence.SerializableDisplayOptionsData data, DisplayOptions displayOptions)
        {
            displayOptions.IsRawDataSelected = data.IsRawDataSelected;
            displayOptions.IsReducedDataSelected = data.IsReducedDataSelected;
            if (data.DisplayType != null)
            {
                // A null display type, as in older files, keeps the current mode; an unknown name
                // makes Enum.Parse throw ArgumentException.
                displayOptions.ReducedDataOptions.SelectedDisplayMode = (ReducedDisplayMode)Enum.Parse(typeof(ReducedDisplayMode), data.DisplayType);
            }
            displayOptions.RawDataOptions.IsWithReducedNumberSelected = data.IsRawDataWithReducedNumberSelected;
            displayOptions.ReducedDataOptions.IsWithReducedNumberSelected = data.IsReducedDataWithReducedNumberSelected;
            displayOptions.ReducedDataOptions.LowLimit = data.ReducedDataOptionsLowLimit;
            displayOptions.ReducedDataOptions.HighLimit = data.ReducedDataOptionsHighLimit;
            displayOptions.SelectedExternalMeasurementAccessor = data.SelectedExternalMeasurement;
            // Missing format blocks leave the existing raw or reduced format untouched.
            if (data.RawDisplayFormat != null)
                SerializableFormatOptions.CopyFromDeserializedProperties(data.RawDisplayFormat, displayOptions.RawDataOptions);
            if (data.ReducedDisplayFormat != null)
                SerializableFormatOptions.CopyFromDeserializedProperties(data.ReducedDisplayFormat, displayOptions.ReducedDataOptions);
        }
    }
}
