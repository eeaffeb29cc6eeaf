using System;
using System.Collections.Generic;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Interface specification for ChannelsWithImages family of classes.
    /// </summary>
    internal interface IChannelsWithImages : IDisposable
    {
        /// <summary>
        /// The first channel in the list of selected channels.
        /// </summary>
        MiniMaxImagingChannelAcquisitionSettings FirstChannelAcquisitionSettings { get; }

        void Add(MiniMaxImagingChannelAcquisitionSettings acquisitionSettings);
        void Clear();
        /// <summary>
        /// Copies the channels from the given instance into this one; Clone returns a new instance.
        /// </summary>
        void Copy(IChannelsWithImages copyFrom);
        IChannelsWithImages Clone();

        /// <summary>
        /// Invalidates all the images of the channels and marks them for re-acquisition.
        /// </summary>
        void InvalidateAllImages();

        /// <summary>
        /// Invalidates the channels' max images of the specified wells and marks them for re-acquisition.
        /// </summary>
        void InvalidateMaxImages(IList<GALRARIX.CommonComponents.PlateUtility.RowColumnBase> selectedRowColumns);

        /// <summary>
        /// Invalidates the channels' min images of the specified wells and marks them for re-acquisition.
        /// </summary>
        void InvalidateMinImages(IList<GALRARIX.CommonComponents.PlateUtility.RowColumnBase> selectedRowColumns);

        /// <summary>
        /// Wavelengths of the channels shown in the overlay image.
        /// </summary>
        double[] GetOverlayChannelWavelengthsList();

        /// <summary>
        /// Retrieves the file paths of the currently captured min images.
        /// </summary>
        string[] GetMinImagePathNames();

        /// <summary>
        /// Retrieves the file paths of the currently captured max images.
        /// </summary>
        string[] GetMaxImagePathNames();

        //Finds the channel that contains imageInfo and returns the channel.
        //If techinque is transmitted light, it will return th first found channel in the list of selected channels.
        //If technique is fluorecece, it will look up the emission wavelength with the captured wavelength and return the channel.
        MiniMaxImagingChannelAcquisitionSettings Find(SoftMaxPro.LMBPlugIn.PellalinSystems.CapturedImageInfo value);

        /// <summary>
        /// Returns the channel which has exactly the same values as the given <see cref="ExcitationEmissionWavelengthPair"/>
        /// </summary>
        MiniMaxImagingChannelAcquisitionSettings Find(ExcitationEmissionWavelengthPair wavelengthPair);

        /// <summary>
        /// Saves the captured min image and records the original exposure and exposure used.
        /// </summary>
        void SetMinImage(SoftMaxPro.LMBPlugIn.PellalinSystems.CapturedImageInfo value);

        /// <summary>
        /// Saves the captured max image and records the original exposure and exposure used.
        /// </summary>
        void SetMaxImage(SoftMaxPro.LMBPlugIn.PellalinSystems.CapturedImageInfo value);
        /// <summary>
        /// Adds this object's settings to the given parameter suite.
        /// </summary>
        void UpdateParameterSummary(GALRARIX.Utilities.ParameterSuite parent);
        void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter);

        /// <summary>
        /// Updates the selected wavelengths.
        /// </summary>
        /// <param name="wavelengthPairSupport"></param>
        /// <returns>true when there is change in the selected wavelengths</returns>
        bool UpdateSelectedWavelengths(IEnumerable<ExcitationEmissionWavelengthPair> wavelengthPairSupport);

        /// <summary>
        /// Updates the current Min Image Dataset.
        /// </summary>
        void UpdateMinImageDataSet();

        /// <summary>
        /// Updates the current Max Image Dataset.
        /// </summary>
        void UpdateMaxImageDataSet();

        /// <summary>
        /// Gets the current Max image dataset.
        /// </summary>
        BelleRo.Utilities.IDataset MaxDataset { get; }

        /// <summary>
        /// Gets the current Min image dataset.
        /// </summary>
        BelleRo.Utilities.IDataset MinDataset { get; }

        /// <summary>
        /// Returns the number of channels currently on the list.
        /// </summary>
        int Count();

        /// <summary>
        /// Returns whether all the Max Images has been acquired.
        /// </summary>
        bool AreAllMaxImagesAssigned();

        /// <summary>
        /// Returns whether all the Min Images has been acquired.
        /// </summary>
        bool AreAllMinImagesAssigned();

        /// <summary>
        /// Returns true when at least one Max Image is null.
        /// </summary>
        bool IsAnyMaxImagesNull();

        /// <summary>
        /// Returns true when at least one Min Image is null.
        /// </summary>
        bool IsAnyMinImagesNull();

        /// <summary>
        /// Saves all the images of the channels in memory.
        /// </summary>
        IPlateImageExperiment CreateFromImages();

        /// <summary>
        /// These checks look at one well only, while IsAnyImageInvalid looks at every well.
        /// </summary>
        bool IsAnyMinImageInvalid(GALRARIX.CommonComponents.PlateUtility.RowColumnBase well);
        bool IsAnyMaxImageInvalid(GALRARIX.CommonComponents.PlateUtility.RowColumnBase well);

        /// <summary>
        /// Returns true when at least one Max or Min Image in any well is null.
        /// </summary>
        bool IsAnyImageInvalid();

        /// <summary>
        /// Returns true when at least one image is marked as not acquired.
        /// </summary>
        bool IsAnyImageNotAcquired();

        /// <summary>
        /// One pair for each channel in the list.
        /// </summary>
        IEnumerable<ExcitationEmissionWavelengthPair> GetWavelengthPairs();
    }
}
