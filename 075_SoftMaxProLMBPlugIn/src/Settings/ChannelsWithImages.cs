/*
 * Keeps an ordered list of per-channel min/max image acquisition settings and turns the captured
 * images into plate image experiments. The private constructor leaves Generate,
 * GenerateFromSerialized and Clone as the ways to build an instance, and each of them sets the
 * temp folder that image paths are built from. SetMinImage and SetMaxImage route captured images
 * to a channel by wavelength. UpdateMinImageDataSet and UpdateMaxImageDataSet then write those
 * images into the temp folder and build an experiment from the saved files, and MinDataset and
 * MaxDataset expose its dataset. The invalidate methods and Dispose release those experiments,
 * while Clear, Dispose and UpdateSelectedWavelengths dispose channel settings that leave the list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Pellalin;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using BelleRo.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using SoftMaxPro.LMBPlugIn.Utilities;
using LMBProperties = SoftMaxPro.LMBPlugIn.Properties.Resources;


namespace SoftMaxPro.LMBPlugIn.Settings
{
    internal class ChannelsWithImages : IChannelsWithImages
    {
        /// <summary>
        /// Channel order matters: Equals compares by position, and the path-name and
        /// overlay-wavelength arrays follow this order, so they stay index-aligned when passed
        /// together to PlateImageExperiment.Generate.
        /// </summary>
        private readonly List<MiniMaxImagingChannelAcquisitionSettings> _channelAcquisitionSettings =
            new List<MiniMaxImagingChannelAcquisitionSettings>();

        /// <summary>
        /// Set by Generate, GenerateFromSerialized and Clone; GenerateImagePath and
        /// CreateFromImages read its Path.
        /// </summary>
        private ITempFolder _tempfolder;
        /// <summary>
        /// Built by UpdateMinImageDataSet or UpdateMaxImageDataSet. Each is disposed and set to
        /// null by _CleanExperiment before it is rebuilt or when images are invalidated, and stays
        /// null if a build fails.
        /// </summary>
        private IPlateImageExperiment _minExperiment;
        private IPlateImageExperiment _maxExperiment;
        /// <summary>
        /// Makes a second Dispose call return without cleaning up again.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Passes each stored settings object, in list order, to a view model together with the
        /// simulation flag.
        /// </summary>
        internal static IEnumerable<ChannelImageAcquisitionSettingsViewModel> CreateViewModels(
            IChannelsWithImages channelsWithImages, bool isReaderSimulated)
        {
            var viewModels = new List<ChannelImageAcquisitionSettingsViewModel>();

            var settingsCollection = channelsWithImages as ChannelsWithImages;
            // An implementation of another type gives an empty sequence instead of an exception,
            // because the private list cannot be reached.
            if (settingsCollection == null)
            {
                return viewModels;
            }

            foreach (var channelSettings in settingsCollection._channelAcquisitionSettings)
            {
                viewModels.Add(
                    new ChannelImageAcquisitionSettingsViewModel(channelSettings, isReaderSimulated));
            }

            return viewModels;
        }

        /// <summary>
        /// Creates a new unserialized instance of IChannelsWithImages
        /// </summary>
        /// <returns>a newly instantiated IChannelsWithImages instance</returns>
        internal static IChannelsWithImages Generate(ITempFolder folder)
        {
            // A folder is required because every image path is combined with its Path.
            if(folder == null)
            {
                throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, LMBProperties.ExceptionArgumentNull));
            }
            return new ChannelsWithImages {_tempfolder = folder};
        }

        /// <summary>
        /// Generates from serialized.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="folder">The temp folder.</param>
        /// <returns>IChannelsWithImages.</returns>
        /// <exception cref="ArgumentNullException">
        /// element
        /// or
        /// folder
        /// </exception>
        internal static IChannelsWithImages GenerateFromSerialized(IElement element, ITempFolder folder)
        {
            if (element == null || folder == null)
            {
                throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, LMBProperties.ExceptionArgumentNull));
            }
            var channelsWithImages = new ChannelsWithImages {_tempfolder = folder};

            // If reading fails, the half-built instance is disposed, so any channels already read
            // are disposed too, and then the original exception is rethrown.
            try
            {
                channelsWithImages.Deserialize(element);
            }
            catch (Exception )
            {
                channelsWithImages.Dispose();
                throw;
            }

            return channelsWithImages;
        }

        private ChannelsWithImages()
        {
        }
        
        // Resharper unnecessary for internals
#pragma warning disable 1591
        private void Deserialize(IElement element)
        {
            // The list field is readonly, so ReadList fills the existing list in place.
            element.ReadList(_channelAcquisitionSettings);
        }
        
        public MiniMaxImagingChannelAcquisitionSettings FirstChannelAcquisitionSettings
        {
            get
            {
                // With no channels, a new default settings object is returned on each call and is
                // not stored, so changes made to it are lost.
                if (_channelAcquisitionSettings == null || _channelAcquisitionSettings.Count <= 0)
                {
                    return MiniMaxImagingChannelAcquisitionSettings.Create();
                }
                return _channelAcquisitionSettings[0];
            }
        }
        #region dispose

        private void _CleanUp()
        {
            // Channels are disposed first, then both experiments are released.
            Clear();
            _CleanExperiments();
        }

        private void _CleanExperiments()
        {
            _CleanExperiment(ref _maxExperiment);
            _CleanExperiment(ref _minExperiment);
        }
        #endregion
        
        public void Add(MiniMaxImagingChannelAcquisitionSettings acquisitionSettings)
        {
            // Nothing checks for duplicates; two entries with equal wavelength pairs make
            // Find(ExcitationEmissionWavelengthPair) throw, because it uses SingleOrDefault.
            _channelAcquisitionSettings.Add(acquisitionSettings);
        }

        /// <summary>
        /// Adds the specified excitation-emission wavelength pair used used to instantiate a IChannelWithImages object
        /// </summary>
        /// <param name="pair"></param>
        public void Add(ExcitationEmissionWavelengthPair pair)
        {
            _channelAcquisitionSettings.Add(MiniMaxImagingChannelAcquisitionSettings.Create(pair));
        }

        public void Copy(IChannelsWithImages copyFrom)
        {
            // The current channels are disposed before copying. A source of another type leaves
            // this instance empty.
            Clear();

            var channelsWithImages = copyFrom as ChannelsWithImages;
            if (channelsWithImages == null) { return;}

            foreach (var copyChannelSettings in channelsWithImages._channelAcquisitionSettings)
            {
                // Entries are rebuilt with Create from the source entries, in the same order,
                // rather than adding the source objects themselves.
                var channelSettings = MiniMaxImagingChannelAcquisitionSettings.Create(copyChannelSettings);
                _channelAcquisitionSettings.Add(channelSettings);
            }
        }

        public void InvalidateAllImages()
        {
            // Both experiments are dropped because every image they were built from is being
            // invalidated.
            _CleanExperiments();
            foreach (var minimaxChannelSettings in _channelAcquisitionSettings)
            {
                minimaxChannelSettings.InvalidateImages();
            }
        }

        public void InvalidateMaxImages(IList<RowColumnBase> selectedRowColumns)
        {
            // Only the max experiment is dropped. The selected wells are passed to each channel to
            // decide which of its max images to invalidate.
            _CleanExperiment(ref _maxExperiment);
            foreach (var minimaxChannelSettings in _channelAcquisitionSettings)
            {
                minimaxChannelSettings.InvalidateMaxImage(selectedRowColumns);
            }
        }

        public void InvalidateMinImages(IList<RowColumnBase> selectedRowColumns)
        {
            _CleanExperiment(ref _minExperiment);
            foreach (var minimaxChannelSettings in _channelAcquisitionSettings)
            {
                minimaxChannelSettings.InvalidateMinImage(selectedRowColumns);
            }
        }
        
        public void Clear()
        {
            // If we don't do this, then you only see the problem when you open the use-case, get
            // some sample images, then Browse...  Eventually the disk fills with images.
            foreach (var channel in _channelAcquisitionSettings)
            {
                channel.Dispose();
            }
            _channelAcquisitionSettings.Clear();
        }

        public override int GetHashCode()
        {
            // XOR makes the hash independent of order, while Equals depends on order; equal lists
            // still hash the same. An empty list hashes to 0, and two channels with the same hash
            // cancel out to 0.
            var hashcode = 0;
            foreach (var channel in _channelAcquisitionSettings)
            {
                hashcode ^= channel.GetHashCode();
            }
            return hashcode;
        }

        public string[] GetMaxImagePathNames()
        {
            // Each name is combined with the temp folder path. A rooted name is returned unchanged
            // by Path.Combine.
            return _channelAcquisitionSettings.Select(channelSetting => GenerateImagePath(channelSetting.MaxImageName )).ToArray();
        }

        public MiniMaxImagingChannelAcquisitionSettings Find(CapturedImageInfo value)
        {
            // Returns the first match. A transmitted-light image matches any channel whose pair
            // IsWavelengthPairForTL accepts; otherwise both excitation and emission must be
            // equivalent according to WavelengthCalculator.
            return
                _channelAcquisitionSettings.FirstOrDefault(
                    channelSetting =>
                        (value.IsTransmittedLight && ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(channelSetting.WavelengthPair))
                            || (WavelengthCalculator.AreWavelengthsEquivalent(channelSetting.WavelengthPair.ExcitationWavelength, value.ExcitationWavelength)
                                && WavelengthCalculator.AreWavelengthsEquivalent(channelSetting.WavelengthPair.EmissionWavelength, value.EmissionWavelength)));
        }

        public MiniMaxImagingChannelAcquisitionSettings Find(ExcitationEmissionWavelengthPair wavelengthPair)
        {
            // Uses the pair's Equals, not the wavelength tolerance. More than one match throws
            // InvalidOperationException; no match gives null.
            return
                _channelAcquisitionSettings.SingleOrDefault(
                    channelSetting => channelSetting.WavelengthPair.Equals(wavelengthPair));
        }

        public bool AreAllMaxImagesAssigned()
        {
            // All on an empty list gives true, so a set with no channels counts as fully assigned.
            return _channelAcquisitionSettings.All(channelSettings => channelSettings.MaxImage != null);
        }

        public bool AreAllMinImagesAssigned()
        {
            return _channelAcquisitionSettings.All(channelSettings => channelSettings.MinImage != null);
        }

        public bool IsAnyMaxImagesNull()
        {
            // Any on an empty list gives false.
            return _channelAcquisitionSettings.Any(channelSettings => channelSettings.MaxImage == null);
        }

        public bool IsAnyMinImagesNull()
        {
            return _channelAcquisitionSettings.Any(channelSettings => channelSettings.MinImage == null);
        }

        public string[] GetMinImagePathNames()
        {

            return _channelAcquisitionSettings.Select(channelSetting => GenerateImagePath(channelSetting.MinImageName)).ToArray();
        }

        public double[] GetOverlayChannelWavelengthsList()
        {
            // Transmitted-light channels report 0 and the others report their emission wavelength.
            // For example, a TL channel followed by a 520 nm emission channel gives {0, 520}.
            return _channelAcquisitionSettings.Select( channelSetting=> {
                return ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(channelSetting.WavelengthPair)
                    ? 0
                    : channelSetting.WavelengthPair.EmissionWavelength;
            }).ToArray();
        }

        /// <summary>
        /// Sets the min image for the current value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetMinImage(CapturedImageInfo value)
        {
            // An image that matches no channel is dropped without notice.
            var channelSettings = Find(value);
            if (channelSettings != null)
            {
                channelSettings.AssignMinImage(value);
            }
        }

        /// <summary>
        /// Sets the max image for the current value
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetMaxImage(CapturedImageInfo value)
        {
            var channelSettings = Find(value);
            if (channelSettings != null)
            {
                channelSettings.AssignMaxImage(value);
            }
        }

        public void UpdateParameterSummary(ParameterSuite parameters)
        {
            
            foreach (var channelSettings in _channelAcquisitionSettings)
            {
                // The label is the channel's zero-based position, such as "0" or "1". IndexOf
                // finds the first entry that compares equal.
                var name = _channelAcquisitionSettings.IndexOf(channelSettings).ToString(CultureInfo.CurrentCulture);
                var emission = channelSettings.WavelengthPair.EmissionWavelength.WavelengthToString();
                var emissionLabel = (ExcitationEmissionWavelengthPair.IsWavelengthPairForTL(channelSettings.WavelengthPair))
                    ? "TL" : emission;
                // Invariant culture, so an exposure of 100 and a focus of 2.5 give "100 ms,2.5 um"
                // whatever the UI locale.
                var value = string.Format(CultureInfo.InvariantCulture,  "{0} ms,{1} um", 
                     channelSettings.ChannelAcquisitionInfo.ExposureMs, channelSettings.ChannelAcquisitionInfo.FineFocusUm);
                var sample = new ValueParameter( null,name, emissionLabel, value, string.Empty);
                parameters.AddParameter(sample);
            }
        }

        public void Serialize(ISectionWriter sectionWriter)
        {
            // Writes the channels in list order under the named section.
            sectionWriter.WriteList(_channelAcquisitionSettings, "Selected Channel Image Settings");
        }

        /// <summary>
        /// Sets the wavelength pair list
        /// </summary>
        /// <param name="wavelengthPairSupport">supported wavelength pairs</param>
        /// <returns>true if the incoming differs from the existing definition</returns>
        public bool UpdateSelectedWavelengths(IEnumerable<ExcitationEmissionWavelengthPair> wavelengthPairSupport)
        {
            return _UpdateSelectedWavelengths(wavelengthPairSupport);
        }
        private bool _UpdateSelectedWavelengths(IEnumerable<ExcitationEmissionWavelengthPair> wavelengthPairSupport)
        {
            var newList = new List<MiniMaxImagingChannelAcquisitionSettings>();
            foreach (var pair in wavelengthPairSupport)
            {
                // An existing channel with an equal pair is reused, so its images and settings
                // survive. Only pairs that are not found get a new default entry.
                var settingsObj = Find(pair) ?? MiniMaxImagingChannelAcquisitionSettings.Create(pair);
                newList.Add(settingsObj);
            }

            // SequenceEqual compares element by element with Equals. An unchanged list is left as
            // it is and reports false.
            if (_channelAcquisitionSettings.SequenceEqual(newList))
            {
                return false;
            }

            // Old channels that are not reused in newList are disposed before the list is replaced.
            foreach (var channel in _channelAcquisitionSettings.Where(c => !newList.Any(n => ReferenceEquals(n, c))))
            {
                channel.Dispose();
            }
            // Reused channels were excluded from disposal by reference. For example, going from
            // [A, B] to [B, C] disposes only A, keeps B and adds a new C.
            _channelAcquisitionSettings.Clear();
            _channelAcquisitionSettings.AddRange(newList);
            return true;
        }
        
        private static void _CleanExperiment( ref IPlateImageExperiment plateExperiment)
        {
            // Setting the field to null makes the dataset properties return null and makes
            // repeated cleanup harmless.
            if (plateExperiment != null)
            {
                plateExperiment.Dispose();
                plateExperiment = null;
            }
        }
        private string GenerateImagePath(string imageName)
        {
            // Throws if the temp folder is unset or if imageName is null, as Path.Combine does.
            return Path.Combine(_tempfolder.Path, imageName);
        }


        public void UpdateMinImageDataSet()
        {
            // The old experiment is released first, so a failed rebuild leaves null instead of a
            // stale dataset.
            _CleanExperiment(ref _minExperiment);
            // Ends up as the directory of the last channel's path. It stays empty when there are
            // no channels.
            var sourceImageDirectory = string.Empty;
            foreach (var channelSetting in _channelAcquisitionSettings)
            {
                sourceImageDirectory = Path.GetDirectoryName( GenerateImagePath(channelSetting.MinImageName) );
                // Save failures are not caught here and leave the method before the experiment is
                // rebuilt.
                PellalinImageSaveUtility.SaveImage(channelSetting.MinImage, GenerateImagePath(channelSetting.MinImageName));
            }

            try
            {
                _minExperiment = PlateImageExperiment.Generate(sourceImageDirectory, GetOverlayChannelWavelengthsList(), GetMinImagePathNames());
            }
            catch (Exception ex)
            {
                // Only experiment-build failures are logged and swallowed; _minExperiment then
                // stays null.
                LoggerHelper.Error(ex.Message, true);
            }
        }

        /// <summary>
        /// Gets the Max dataset
        /// </summary>
        public IDataset MaxDataset
        {
            // Null until UpdateMaxImageDataSet succeeds, and again after invalidation or disposal.
            get { return _maxExperiment != null ? _maxExperiment.Dataset : null; }
        }

        /// <summary>
        /// Gets the Min dataset
        /// </summary>
        public IDataset MinDataset
        {
            get { return _minExperiment != null ? _minExperiment.Dataset : null; }
        }

        public int Count()
        {
            return _channelAcquisitionSettings.Count();
        }
        

        public void UpdateMaxImageDataSet()
        {
            // Follows the same steps as UpdateMinImageDataSet, using the max image names, images
            // and experiment.
            _CleanExperiment(ref _maxExperiment);
            var sourceImageDirectory = string.Empty;
            foreach (var channelSetting in _channelAcquisitionSettings)
            {
                sourceImageDirectory = Path.GetDirectoryName(GenerateImagePath(channelSetting.MaxImageName));
                PellalinImageSaveUtility.SaveImage(channelSetting.MaxImage, GenerateImagePath(channelSetting.MaxImageName));
            }
            try
            {
                _maxExperiment = PlateImageExperiment.Generate(sourceImageDirectory, GetOverlayChannelWavelengthsList(), GetMaxImagePathNames());
            }
            catch (Exception ex)
            {
                LoggerHelper.Error(ex.Message, true);
            }
        }

        /// <summary>
        /// Creates a dataset based off the setting's Max/Min images.
        /// </summary>
        public IPlateImageExperiment CreateFromImages()
        {
            // Any channel missing either image makes the whole result null.
            foreach (var setting in _channelAcquisitionSettings)
            {
                if (setting == null  ||  setting.MaxImage == null || setting.MinImage == null)
                {return null;}
            }

            var imagePath = _tempfolder.Path;
            var wavelengths = new List<double>(); 

            foreach (var channelSetting in _channelAcquisitionSettings)
            {
                // The cast truncates, so an emission of 520.7 becomes 520.0.
                wavelengths.Add((int)channelSetting.MaxImage.EmissionWavelength);
            }
            var maxFileNames = GetMaxImagePathNames();
            var minFileNames = GetMinImagePathNames();
            // With zero channels, the first check passes but both name arrays are empty, so the
            // result is null.
            if (!maxFileNames.Any()   ||  !minFileNames.Any())  
            {
                return null;
            }
            
            // The caller owns the returned experiment; it is not stored in _minExperiment or
            // _maxExperiment.
            return PlateImageExperiment.Generate(imagePath, 
                wavelengths.ToArray(),
                maxFileNames.ToArray(),
                minFileNames.ToArray());
        }

        public bool IsAnyMinImageInvalid(RowColumnBase well)
        {
            // Unassigned images are skipped. An assigned min image is invalid if it came from
            // another well or if its exposure or focus offset differs from the channel's current
            // acquisition settings.
            return _channelAcquisitionSettings.Any(
                channelSettings =>
                    channelSettings.MinImage != null  &&
                    ( !(channelSettings.MinImage.Well.Equals(well)) ||
                      channelSettings.MinImage.Exposure != channelSettings.ChannelAcquisitionInfo.ExposureMs ||
                      channelSettings.MinImage.FocusOffset != channelSettings.ChannelAcquisitionInfo.FineFocusUm) );
        }

        public bool IsAnyMaxImageInvalid(RowColumnBase well)
        {
            return _channelAcquisitionSettings.Any(
              channelSettings =>
                  channelSettings.MaxImage != null &&
                  (!(channelSettings.MaxImage.Well.Equals(well)) ||
                    channelSettings.MaxImage.Exposure != channelSettings.ChannelAcquisitionInfo.ExposureMs ||
                    channelSettings.MaxImage.FocusOffset != channelSettings.ChannelAcquisitionInfo.FineFocusUm));
        }

        public bool IsAnyImageInvalid()
        {
            // True when a channel has both images but they were taken with different exposure or
            // focus offset.
            return _channelAcquisitionSettings.Any(
                channelSettings =>
                    channelSettings.MaxImage != null  &&
                    channelSettings.MinImage != null &&
                    (! channelSettings.MaxImage.Exposure.Equals(channelSettings.MinImage.Exposure) ||
                    ! channelSettings.MaxImage.FocusOffset.Equals(channelSettings.MinImage.FocusOffset)));
            
        }
        public bool IsAnyImageNotAcquired()
        {
            // True if any channel lacks either image; an empty list gives false.
            return _channelAcquisitionSettings.Any(
                channelSettings =>  channelSettings.MaxImage == null || channelSettings.MinImage == null);
        }

        public IEnumerable<ExcitationEmissionWavelengthPair> GetWavelengthPairs()
        {
            // ToArray returns a snapshot, so later changes to the list do not alter it.
            return _channelAcquisitionSettings.Select(x => x.WavelengthPair).ToArray();
        }

        public IChannelsWithImages Clone()
        {
            // The clone shares this instance's temp folder, so path-generating calls on it work.
            var clonedChannelWithImage = new ChannelsWithImages {_tempfolder = _tempfolder};
            // If building a copy fails, the partial clone is disposed along with the copies it
            // already holds, and the exception is rethrown.
            try
            {
                foreach (var channel in _channelAcquisitionSettings)
                {
                    clonedChannelWithImage.Add(MiniMaxImagingChannelAcquisitionSettings.Create(channel));
                }
            }
            catch (Exception)
            {
                clonedChannelWithImage.Dispose();
                throw;
            }
            return clonedChannelWithImage;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <see langword="true" /> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <see langword="false" />.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Types other than ChannelsWithImages, and null, are never equal.
            var otherChannelsWithImages = obj as ChannelsWithImages;
            if (otherChannelsWithImages == null)
            {
                return false;
            }

            if (_channelAcquisitionSettings.Count != otherChannelsWithImages._channelAcquisitionSettings.Count)
            {
                return false;
            }

            // Comparison is by position, so the same channels in a different order are not equal.
            for (var i = 0; i < _channelAcquisitionSettings.Count; ++i)
            {
                if (!_channelAcquisitionSettings[i].Equals(otherChannelsWithImages._channelAcquisitionSettings[i]))
                {
                    return false;
                }
            }

            return true;
        }

        // Resharper unnecessary for internals
#pragma warning restore 1591
        #region Disposal pattern
        /// <summary>
        /// Releases allocation before GC cleanup
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Called after explicit cleanup so that any finalization is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Basic dispose pattern for allocated heap objects. 
        /// </summary>
        /// <remarks>
        /// For derived types.
        /// </remarks>
        /// <param name="disposing">Indicates whether disposal was explicit or not</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // When disposing is false, the managed channels and experiments are left alone, and
            // the instance is only marked as disposed.
            if (disposing)
            {
                _CleanUp();
            }
            _disposed = true;
        }
        #endregion 
    }
}
