/*
 * Extension helpers that turn plugin settings into imaging-side descriptions. GetChannels maps
 * each selected excitation and emission pair of imaging wavelength settings to a ChannelInfo.
 * GetChannelName names a channel by its emission wavelength, or by the transmitted-light text when
 * excitation is zero. The experiment-info helpers build a folder tree from the plate's document
 * path, document name, experiment name and plate name, with result sets and images placed under
 * the plate folder using the prefixes from DataIdentifiersHelper. That tree can then be converted
 * into the imaging component's ExperimentInfo.
 */
using System.Collections.Generic;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using System;
using System.Globalization;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class SettingsHelper
    {
        internal static List<ChannelInfo> GetChannels(this IMiniMaxSettings minimaxSettings)
        {
            var result = new List<ChannelInfo>();
            // Null settings, or wavelength settings of another type, yield an empty list rather
            // than null; null pairs are skipped.
            if (minimaxSettings == null)
            {
                return result;
            }
            var imagingSettings = minimaxSettings.WavelengthSettings as ParadigmImagingWavelengthSettings;
            if (imagingSettings == null)
            {
                return result;
            }

            foreach (var item in imagingSettings.SelectedWavelengthPairs)
            {
                if (item == null)
                {
                    continue;
                }
                var channel = new ChannelInfo
                {
                    ExcitationWavelength = item.ExcitationWavelength,
                    EmissionWavelength = item.EmissionWavelength,
                    ChannelName = GetChannelName(item),
                    IsTransmittedLight = ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(item)
                };
                result.Add(channel);
            }
            return result;
        }

        private static string GetChannelName(ExcitationEmissionWavelengthPair exEmPair)
        {
            return GetChannelName(exEmPair.ExcitationWavelength, exEmPair.EmissionWavelength);
        }

        internal static string GetChannelName(double exWavelength, double emWavelength)
        {
            // Any nonzero excitation is treated as a fluorescence channel: excitation 485 with
            // emission 535.7 gives 535, since the cast truncates.
            if (Math.Abs(exWavelength - 0) >= Double.Epsilon)
            {
                return ((int)emWavelength).ToString(CultureInfo.InvariantCulture);
            }
            return Resources.TransmittedLightText;
        }

        internal static IExperimentInfo ToAcquiredDataExperimentInfo(this ILMBSettings lmbSettings)
        {
            var exInfo = new ExperimentInfoImpl();
            var plateInfo = lmbSettings.PlateInfo;
            if (plateInfo != null)
            {
                // With plate info present the result comes from ToExperimentInfo; otherwise an
                // empty ExperimentInfoImpl with every path null is returned.
                return plateInfo.ToExperimentInfo() as ExperimentInfoImpl;
            }
            return exInfo;
        }

        internal static IExperimentInfo ToExperimentInfo(this IPlateInfo plateInfo)
        {
            var exInfo = new ExperimentInfoImpl();
            // Example: DocumentPath Data, DocumentName Doc1, ExperimentName Exp1 and PlateName
            // Plate1 give experiment path Data\Doc1\Exp1 and plate path Data\Doc1\Exp1\Plate1. A
            // null DocumentPath is treated as empty.
            var plateFolder = System.IO.Path.Combine(
                System.IO.Path.Combine(plateInfo.DocumentPath ?? string.Empty, plateInfo.DocumentName),
                plateInfo.ExperimentName);
            exInfo.ExperimentPath = plateFolder;
            plateFolder = System.IO.Path.Combine(plateFolder, plateInfo.PlateName);
            exInfo.PlatePath = plateFolder;
            // With the default identifiers, results go to Plate1\RESULTS and images to
            // Plate1\IMAGES, and the images folder is recorded relative to the results as
            // ..\IMAGES.
            exInfo.ResultSetPath = System.IO.Path.Combine(plateFolder,
                                                               DataIdentifiersHelper.DataIdentifiers.ResultSetFolderPrefix);
            exInfo.ExperimentName = plateInfo.ExperimentName;
            var imagesPath = DataIdentifiersHelper.DataIdentifiers.ImageSetFolderPrefix;
            var imagesPathrelative = @"..\" + imagesPath;
            exInfo.RelativeToResultSetImagesPath = imagesPathrelative;
            exInfo.ImagesPath = System.IO.Path.Combine(plateFolder, imagesPath);
            // Every plate gets the same fixed result set name.
            exInfo.ResultSetName = "PlateExp";
            return exInfo;
        }

        /// <summary>
        /// Only the result-set path, the name and the relative images path carry over to
        /// ExperimentInfo.
        /// </summary>
        internal static ExperimentInfo ToExperimentInfo(this IExperimentInfo experimentInfo)
        {
            return new ExperimentInfo
            {
                BaseDirectory = experimentInfo.ResultSetPath,
                Name = experimentInfo.ResultSetName,
                ImagesDirectoryRelative = experimentInfo.RelativeToResultSetImagesPath
            };
        }

        private class ExperimentInfoImpl : IExperimentInfo
        {
            public string ResultSetName { get; set; }

            public string ResultSetPath { get; set; }

            public string RelativeToResultSetImagesPath { get; set; }

            public string ExperimentPath { get; set; }
            public string ExperimentName { get; set; }

            public string ImagesPath { get; set; }

            public string PlatePath { get; set; }
        }
    }
}
