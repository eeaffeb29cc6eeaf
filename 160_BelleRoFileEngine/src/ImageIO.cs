namespace BelleRo.FileEngine
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Static class containing all the image reading and writing functions exposed by the image engine
    /// </summary>
    [CLSCompliant(true)]
    public static class ImageIO
    {
        // These are the constants for the preferences
        // The prefix defines what format they apply to and the mid part describes
        // what they do.
        internal const int PrefOpenRgbAsSeparateChannels = 2;
        private const int PrefOpenMonochromeMode = 0;
        private const int PrefOpenTileScanAsStagePositions = 1;
        private const int PrefOpenMultiWellAsStagePositions = 1;

        private const int PrefOlympusOpen16Bit = 0;

        /// <summary>
        /// Guards the initialize count and the loaded format list during Initialize and Shutdown;
        /// the read methods check the count without taking this lock.
        /// </summary>
        private static readonly object s_fileEngineConcurrencyLock = new object();
        private static int s_initializeCount;
        private static CompositionContainer s_container;
        private static List<IImageFormatWrapper> s_loadedFormats;

        #region Initialize and Shutdown
        /// <summary>
        /// Initializes the file engine
        /// </summary>
        public static void Initialize()
        {
            Initialize("ImageFormats");
        }

        /// <summary>
        /// Initializes the file engine
        /// </summary>
        /// <param name="formatDirectory"> The directory containing the native format DLLs </param>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public static void Initialize(string formatDirectory)
        {
            lock (s_fileEngineConcurrencyLock)
            {
                if (Interlocked.Increment(ref s_initializeCount) == 1)
                {
                    try
                    {
                        var formatIds = new[]
                                            {
                                                FormatId.Stk,
                                                FormatId.MetaTiff,
                                                FormatId.Tiff,
                                                FormatId.Nd
                                            };

                        var formatNames = new[]
                                              {
                                                  "Stack file Format",
                                                  "Meta TIFF File Format",
                                                  "Tiff File Format",
                                                  "ND File Format"
                                              };

                        // Get the base of the storage unit catalog
                        Assembly asm = Assembly.GetExecutingAssembly();
                        string assemblyPath = Path.GetDirectoryName(asm.Location);
                        if (assemblyPath == null)
                        {
                            throw new FileEngineException("assembly path is null");
                        }

                        string directoryPath;
                        try
                        {
                            directoryPath = Path.Combine(assemblyPath, formatDirectory);
                        }
                        catch (ArgumentException)
                        {
                            throw new FileEngineException("format directory is not valid");
                        }

                        // Only the first Initialize call (count 0 to 1) loads the formats; nested
                        // calls just bump the count and must each be matched by a Shutdown call.
                        _Initialize(formatIds, formatNames, directoryPath);
                    }
                    catch (Exception)
                    {
                        // Shutdown undoes the increment made above, so a failed first Initialize
                        // leaves the count at zero and a later call retries the whole load.
                        Shutdown();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the default open modes per format id; ids not listed, and OlympusFluoViewOif, keep
        /// the wrapper's own defaults. Callers can change these later with SetFormatPreference.
        /// </summary>
        private static void _InitializeFormatPreferences()
        {
            foreach (IImageFormatWrapper formatWrapper in s_loadedFormats)
            {
                switch (formatWrapper.GetFormatId())
                {
                    case FormatId.LeicaLif:
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefMultiWaveImageSetOpenMode, PrefOpenMonochromeMode);
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefMultiWellImageSetOpenMode, PrefOpenMultiWellAsStagePositions);
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefTileScanImageSetOpenMode, PrefOpenTileScanAsStagePositions);
                        break;
                    case FormatId.Zeiss:
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefMultiWaveImageSetOpenMode, PrefOpenMonochromeMode);
                        break;
                    case FormatId.Nikon:
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefMultiWaveImageSetOpenMode, PrefOpenMonochromeMode);
                        break;
                    case FormatId.NikonNd2:
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefMultiWaveImageSetOpenMode, PrefOpenMonochromeMode);
                        break;
                    case FormatId.OlympusTiff:
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefMultiWaveImageSetOpenMode, PrefOpenMonochromeMode);
                        break;
                    case FormatId.OlympusFsx100Tiff:
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefMultiWaveImageSetOpenMode, PrefOpenMonochromeMode);
                        break;
                    case FormatId.OlympusFluoViewOif:
                        break;
                    case FormatId.Stk:
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefMultiWaveImageSetOpenMode, PrefOpenMonochromeMode);
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefRgbImageLoadMode, PrefOpenRgbAsSeparateChannels);
                        break;
                    case FormatId.Tiff:
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefMultiWaveImageSetOpenMode, PrefOpenMonochromeMode);
                        formatWrapper.SetFormatPreference(ImageFormatPreference.PrefRgbImageLoadMode, PrefOpenRgbAsSeparateChannels);
                        break;
                }
            }
        }

        private static void _Initialize(IList<FormatId> requiredFormatIds, IList<string> requiredFormatNames, string formatDirectory)
        {
            if (!Directory.Exists(formatDirectory))
            {
                string message = string.Format(CultureInfo.CurrentCulture, "Missing image format directory {0}", formatDirectory);
                throw new FileEngineException(message);
            }

            // Get the base of the storage unit catalog
            Assembly asm = Assembly.GetExecutingAssembly();
            var primaryCatalog = new AssemblyCatalog(asm);

            string assemblyPath = Path.GetDirectoryName(asm.Location);
            if (assemblyPath == null)
            {
                throw new FileEngineException("assembly path is null");
            }

            // MEF initially seems confused by relative pathnames.  So for this local catalog
            // set the current directory to the assembly path before creation and then restore
            // afterwards.
            string previousCurrentDir = Environment.CurrentDirectory;
            // The current directory is process-wide state, so it is switched only around the
            // catalog construction and put back straight after; if the constructor throws, the
            // directory is not restored.
            Environment.CurrentDirectory = assemblyPath;
            var secondaryCatalog = new DirectoryCatalog(formatDirectory);
            Environment.CurrentDirectory = previousCurrentDir;

            // The aggregate catalog allows the directory catalog to override the assembly catalog.
            var catalog = new AggregateCatalog(new ComposablePartCatalog[] { primaryCatalog, secondaryCatalog });
            s_container = new CompositionContainer(catalog);

            // Fill the import 
            s_container.ComposeParts();               

            // Wrappers that export but report IsFormatLoaded false are dropped here, so every
            // other lookup in this class sees only usable formats.
            s_loadedFormats = s_container.GetExportedValues<IImageFormatWrapper>().Where(x => x.IsFormatLoaded()).ToList();

            IEnumerable<FormatId> existingFormatIds = s_loadedFormats.Select(format => format.GetFormatId());
            // This query is lazy and is re-run by Count() and again by the loop below; each
            // required id must appear in requiredFormatIds so IndexOf finds its matching entry in
            // requiredFormatNames.
            IEnumerable<string> missingFormatNames = requiredFormatIds
                .Where(requiredId => !existingFormatIds.Contains(requiredId))
                .Select(requiredId => requiredFormatNames[requiredFormatIds.IndexOf(requiredId)]);

            // Missing formats are recorded as a warning in LastError and do not fail
            // initialization. For example, if the Tiff and Nd wrappers are absent, LastError
            // becomes "Tiff File Format, ND File Format".
            if (missingFormatNames.Count() > 0)
            {
                bool first = true;
                LastError = string.Empty;
                foreach (string missingFormat in missingFormatNames)
                {
                    if (!first)
                    {
                        LastError += ", ";
                    }

                    first = false;
                    LastError += missingFormat;
                }
            }

            // Sort
            IOrderedEnumerable<IImageFormatWrapper> sortedPlugIns = s_loadedFormats.OrderBy(format => format.GetFormatProperty(ImageFormatProperty.LoadPriority));
            s_loadedFormats = sortedPlugIns.ToList();

            // Preferences are applied after s_loadedFormats is filled because
            // _InitializeFormatPreferences walks that list.
            _InitializeFormatPreferences();
        }

        /// <summary>
        /// Gets the last error message.  This error message will normally be blank, however if there were
        /// warning encountered during initialization (such as a missing file or two) during initialization,
        /// detailed warnings will have been stored in this property.
        /// </summary>
        public static string LastError { get; private set; }

        /// <summary>
        /// Shuts down the file engine
        /// </summary>
        public static void Shutdown()
        {
            lock (s_fileEngineConcurrencyLock)
            {
                // The check runs before the decrement so the count never goes below zero; an
                // unmatched Shutdown throws instead.
                if (s_initializeCount <= 0)
                {
                    throw new FileEngineException("[TO] Shutdown called too many times.");
                }

                if (Interlocked.Decrement(ref s_initializeCount) == 0)
                {
                    // Wrappers are shut down only when the last matching Shutdown brings the count
                    // to zero, and only if any format was loaded.
                    if (s_loadedFormats != null && s_loadedFormats.Count > 0)
                    {
                        // Only the first format needs to be asked to shut down the wrappers.
                        s_loadedFormats[0].ShutdownWrappers();

                        s_loadedFormats = null;
                    }

                    s_container = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the <see cref="IImageFormatWrapper"/> corresponding to the given file.
        /// This file format is found either from the file's extension, or by
        /// examining the file and seeing if it matches a known signature
        /// for the file format.
        /// </summary>
        /// <param name="fileSpec">
        /// The file whose format is desired to be known.
        /// This file is the active file for the returned <see cref="IImageFormatWrapper"/>.
        /// The current active image set will equal that of the last active image set within that file.
        /// </param>
        /// <param name="examineFile">
        /// Allows the callee to request that the file be opened, and examined for the file type marker.
        /// </param>
        /// <returns>
        /// The <see cref="IImageFormatWrapper"/> corresponding to the given file.
        /// Returns null if no <see cref="IImageFormatWrapper"/> can be found, or if an error occurred
        /// while trying to examine the file.
        /// </returns>
        public static IImageFormatWrapper GetFormatFromFileSpec(string fileSpec, bool examineFile)
        {
            if (fileSpec != null)
            {
                string extension = Path.GetExtension(fileSpec);
                if (!string.IsNullOrEmpty(extension))
                {
                    // Both sides are upper-cased so the match ignores case; format extensions are
                    // stored as a ';'-separated list that includes the leading dot, as
                    // Path.GetExtension returns it.
                    extension = extension.ToUpperInvariant();
                    // Formats are tried in the order of s_loadedFormats; the first one whose
                    // extension list holds the file's extension and, when examining, accepts the
                    // content wins.
                    foreach (IImageFormatWrapper wrapper in s_loadedFormats)
                    {
                        string[] formatExtensional = wrapper.GetFormatExtension().ToUpperInvariant().Split(';');
                        if (formatExtensional.Contains(extension))
                        {
                            if (examineFile)
                            {
                                // Check file further to determine if the file really is this format.  Fall through
                                // if not so that later another format can examine the file to determine its type.
                                if (wrapper.IsValid(fileSpec))
                                {
                                    return wrapper.CreateImageFormat();
                                }
                            }
                            else
                            {
                                // Don't examine - just trust the filename is correct and go with the format.
                                return wrapper.CreateImageFormat();
                            }
                        }
                    }
                }

                // if we didn't find an extension, or if the file format checker is being asked to
                // further verify that we truly know the file format, use this code:
                if (examineFile)
                {
                    // Runs after an extension match failed validation or when there is no
                    // extension, so a file with a wrong extension can still be recognized by its
                    // content.
                    foreach (IImageFormatWrapper wrapper in s_loadedFormats)
                    {
                        int loadPriority = wrapper.GetFormatProperty(ImageFormatProperty.LoadPriority);

                        // Don't ask those formats that have no filters to check for validity.
                        if (loadPriority != -1 && wrapper.IsValid(fileSpec))
                        {
                            return wrapper.CreateImageFormat();
                        }
                    }
                }
            }

            // If we didn't find an extension and weren't asked to examine the file or the examination didn't find a match
            // we are out of luck, so return null.
            return null;
        }

        /// <summary>
        /// Resolves the wrapper and position that actually hold a plane. For multi-file formats the
        /// first wrapper maps the position to another file and a position within it, and a new
        /// wrapper is opened on that file with the same set number.
        /// </summary>
        private static IImageFormatWrapper _GetPlaneInfo(
            string filePath,
            int setNumber,
            PlaneTuple position,
            out PlaneTuple newPosition)
        {
            IImageFormatWrapper wrapper = GetFormatFromFileSpec(filePath, true);
            newPosition = null;
            if (wrapper == null)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} is of an unrecognized format", filePath));
            }

            wrapper.SetFileSpec(filePath);
            // Set numbers are zero-based and must be below the number of sets in the file.
            if (setNumber < 0 || setNumber >= wrapper.GetNumberOfContainedImageSets())
            {
                throw new ArgumentOutOfRangeException("setNumber");
            }

            wrapper.SetActiveContainedImageSet(setNumber);

            if (wrapper.GetFormatProperty(ImageFormatProperty.MultiFile) != 0)
            {
                string newFilePath = null;
                FormatId formatId = FormatId.Unknown;

                wrapper.GetPlaneInfo(position, ref newFilePath, ref newPosition, ref formatId);

                IImageFormatWrapper newWrapper = GetFormatFromFileSpec(newFilePath, true);
                if (newWrapper == null)
                {
                    throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} is of an unrecognized format", newFilePath));
                }

                // Keeps the first wrapper alive until the plane lookup is done, before the
                // reference is replaced.
                GC.KeepAlive(wrapper);
                wrapper = newWrapper;
                wrapper.SetFileSpec(newFilePath);
                wrapper.SetActiveContainedImageSet(setNumber);
            }
            else
            {
                // Single-file formats use the caller's position unchanged; a clone is taken so the
                // wrapper cannot alter the caller's tuple.
                newPosition = position.Clone();
            }

            return wrapper;
        }

        /// <summary>
        /// Gets the dialog filter string.  Only formats where we're positive are signature can be examined are
        /// listed.
        /// </summary>
        /// <returns>The file dialog filter string.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static string GetFileDialogFilterString()
        {
            const string allKnownFormats = "*.tif;*.nd;*.stk;*.scan;*.seq;*.inf";
            var result = new StringBuilder();
            // The first entry is a fixed list of extensions; it does not depend on which formats
            // loaded.
            result.AppendFormat("{0}|{1}", "All BelleRo", allKnownFormats);

            var allExtensions = new List<string>();
            foreach (IImageFormatWrapper format in s_loadedFormats)
            {
                string[] extensions = format.GetFormatExtension().Split(';');
                allExtensions.AddRange(extensions);
                // Turns ".tif;.stk" into "*.tif;*.stk", which assumes each stored extension
                // already starts with a dot.
                string extensionsString = "*" + string.Join(";*", extensions);
                result.AppendFormat("|{0}|{1}", format.GetFormatName(), extensionsString);
            }

            // Extensions shared by several formats appear once in the combined "All Images" entry;
            // the comparison is case-sensitive.
            string[] uniqueExtensions = allExtensions.Distinct().ToArray();
            string extensionString = "*" + string.Join(";*", uniqueExtensions);
            result.AppendFormat("|{0}|{1}", "All Images", extensionString);
            result.AppendFormat("|{0}|{1}", "All Files", "*.*");

            return result.ToString();
        }

        /// <summary>
        /// Read the pixels of the plane specified by a plane position out of an image file.
        /// </summary>
        /// <param name="filePath">The path to the image file.</param>
        /// <param name="setNumber">The image set number.</param>
        /// <param name="position">The position of the plane to be loaded.</param>
        /// <param name="desiredPixelWidth">The desired pixel width of the pixel array.</param>
        /// <param name="desiredPixelHeight">The desired pixel height of the pixel array.</param>
        /// <returns>The <see cref="PixelBuffer"/> containing the pixels of the plane.</returns>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public static PixelBuffer ReadPlanePixels(
            string filePath,
            int setNumber,
            PlaneTuple position,
            int desiredPixelWidth,
            int desiredPixelHeight)
        {
            // Initial parameter check - always want these to be thrown, even if a previously thrown exception should
            // take precedence.
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath", "Argument is null in ReadPlanePixels");
            }

            if (position == null)
            {
                // A null position is read as the default plane tuple here, while ReadPlaneMetadata
                // rejects a null position.
                position = new PlaneTuple();
            }

            if (desiredPixelWidth < 0)
            {
                throw new ArgumentOutOfRangeException("desiredPixelWidth");
            }

            if (desiredPixelHeight < 0)
            {
                throw new ArgumentOutOfRangeException("desiredPixelHeight");
            }

            // Then the checks that need to have the system initialized.
            if (s_initializeCount <= 0)
            {
                throw new FileEngineException("Failure to initialize FileEngine in ReadPlanePixels");
            }

            // Then check against known file errors:
            if (!File.Exists(filePath))
            {
                throw new FileEngineException("FileEngine: ReadPlanePixels: File does not exist: " + filePath);
            }

            try
            {
                PlaneTuple newPosition;

                IImageFormatWrapper wrapper = _GetPlaneInfo(filePath, setNumber, position, out newPosition);

                PixelBuffer result = wrapper.LoadPlane(newPosition, /*scaled*/ false, desiredPixelWidth, desiredPixelHeight);

                // Keeps the wrapper reachable until LoadPlane has returned.
                GC.KeepAlive(wrapper);

                return result;
            }
            catch (ImageFormatWrapperException ex)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read", filePath), ex);
            }
            catch (FileEngineException ex)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read", filePath), ex);
            }
        }

        /// <summary>
        /// This function writes out the given pixel buffer to file as the first image plane.
        /// Can only be called immediately following a call to ReadPlanePixels
        ///  in order to pass valid information about the type of plane into the file.
        /// </summary>
        /// <param name="filePath">The path of the file to write to.</param>
        /// <param name="pixels">The pixel buffer to write.</param>
        /// <param name="metadata">Preservable metadata loaded on the original file read process.</param>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public static void WritePlanePixels(string filePath, PixelBuffer pixels, Dictionary<string, object> metadata)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath", "Argument is null in WritePlanePixels");
            }

            if (pixels == null)
            {
                throw new ArgumentNullException("pixels", "Argument is null in WritePlanePixels");
            }

            if (metadata == null)
            {
                throw new ArgumentNullException("metadata", "Argument is null in WritePlanePixels");
            }

            // Then the checks that need to have the system initialized.
            if (s_initializeCount <= 0)
            {
                throw new FileEngineException("Failure to initialize FileEngine in WritePlanePixels");
            }

            try
            {
                // The format for writing comes from the extension alone, because the target file
                // may not exist yet to be examined.
                IImageFormatWrapper wrapper = GetFormatFromFileSpec(filePath, false);
                if (wrapper == null)
                {
                    string message = string.Format(CultureInfo.CurrentCulture, "Format of file {0} could not be determined", Path.GetFileName(filePath));
                    throw new FileEngineException(message);
                }

                wrapper.SetFileSpec(filePath);

                // Only 32-bit buffers are converted; the converted buffer is disposed after
                // saving, while the caller's buffer is left as is.
                if (pixels.BitDepth == 32)
                {
                    // Thirty-two bit pixel data is converted by the format before it is written,
                    // so that a thirty-two bit image that was read in can be saved back out.
                    using (PixelBuffer thirtyTwo = wrapper.Convert32BitPixelsTo24BitPixels(pixels))
                    {
                        wrapper.SavePlane(thirtyTwo, metadata);
                    }
                }
                else
                {
                    wrapper.SavePlane(pixels, metadata);
                }

                GC.KeepAlive(wrapper);
            }
            catch (ImageFormatWrapperException ex)
            {
                throw new FileEngineWriteException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be saved to disk", filePath), ex);
            }
        }

        /// <summary>
        /// This function reads the metadata of the given image plane.
        /// </summary>
        /// <param name="filePath">The path of the file to read.</param>
        /// <param name="setNumber">The image set.</param>
        /// <param name="position">The plane position.</param>
        /// <param name="desiredPixelWidth">The read width of the pixel array.</param>
        /// <param name="desiredPixelHeight">The read height of the pixel array.</param>
        /// <returns>The metadata dictionary.</returns>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public static Dictionary<string, object> ReadPlaneMetadata(
            string filePath, int setNumber, PlaneTuple position, int desiredPixelWidth, int desiredPixelHeight)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath", "Argument is null in ReadPlaneMetadata");
            }

            if (position == null)
            {
                throw new ArgumentNullException("position", "Argument is null in ReadPlaneMetadata");
            }

            if (desiredPixelWidth < 0)
            {
                throw new ArgumentOutOfRangeException("desiredPixelWidth");
            }

            if (desiredPixelHeight < 0)
            {
                throw new ArgumentOutOfRangeException("desiredPixelHeight");
            }

            // Then the checks that need to have the system initialized.
            if (s_initializeCount <= 0)
            {
                throw new FileEngineException("Failure to initialize FileEngine in ReadPlaneMetadata");
            }

            try
            {
                PlaneTuple newPosition;

                IImageFormatWrapper wrapper = _GetPlaneInfo(filePath, setNumber, position, out newPosition);

                int fileWidth = 0;
                int fileHeight = 0;
                int fileDepth = 0;
                wrapper.GetImageSize(newPosition, ref fileWidth, ref fileHeight, ref fileDepth);

                Dictionary<string, object> imageProperties = wrapper.LoadImageProperties();
                Dictionary<string, object> metadata = wrapper.LoadPlaneProperties(newPosition);

                // Image-level properties overwrite plane-level properties that share a key.
                foreach (KeyValuePair<string, object> pair in imageProperties)
                {
                    metadata[pair.Key] = pair.Value;
                }

                // These values are set last so that they take precedence over any
                // raw metadata of the same name.
                metadata["Width"] = (desiredPixelWidth == 0) ? fileWidth : desiredPixelWidth;
                metadata["Height"] = (desiredPixelHeight == 0) ? fileHeight : desiredPixelHeight;
                metadata["Depth"] = fileDepth;

                GC.KeepAlive(wrapper);
                return metadata;
            }
            catch (ImageFormatWrapperException ex)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read", filePath), ex);
            }
            catch (FileEngineException ex)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read", filePath), ex);
            }
        }

        /// <summary>
        /// Gets the total number of image sets in the given file.
        /// This is useful for multi image set format types such as LIF.  If this format parameter
        /// is not supported by this file type (such as STK), this function will return a value of
        /// one.
        /// </summary>
        /// <param name="filePath">The path of the file in question.</param>
        /// <returns>The number of image sets in the file.</returns>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public static int GetNumberOfSets(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            try
            {
                IImageFormatWrapper wrapper = GetFormatFromFileSpec(filePath, true);
                if (wrapper == null)
                {
                    throw new FileEngineException("Could not determine format of file");
                }

                wrapper.SetFileSpec(filePath);
                return wrapper.GetNumberOfContainedImageSets();
            }
            catch (ImageFormatWrapperException ex)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read", filePath), ex);
            }
        }

        /// <summary>
        /// Gets the name of a particular set in the the given file.
        /// </summary>
        /// <param name="filePath">The file path of the file in question.</param>
        /// <param name="setNumber">The image set number.</param>
        /// <returns>The name of image set number <paramref name="setNumber"/> in file <paramref name="filePath"/>.</returns>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        public static string GetSetName(string filePath, int setNumber)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            try
            {
                IImageFormatWrapper wrapper = GetFormatFromFileSpec(filePath, true);
                if (wrapper == null)
                {
                    throw new FileEngineException("Could not determine format of file");
                }

                wrapper.SetFileSpec(filePath);
                if (setNumber < 0 || setNumber >= wrapper.GetNumberOfContainedImageSets())
                {
                    throw new ArgumentOutOfRangeException("setNumber");
                }

                wrapper.SetActiveContainedImageSet(setNumber);
                return wrapper.GetImageSetName();
            }
            catch (ImageFormatWrapperException ex)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read", filePath), ex);
            }
        }

        /// <summary>
        /// This call sets up the FileEngine's file reader for reading the given file.
        /// </summary>
        /// <param name="filePath">The path of the file to read.</param>
        /// <param name="setNumber">The image set number to look for the size in.</param>
        /// <param name="numberOfPlanes">The set of planes in the file.</param>
        /// <param name="channelNames">Retrieves the names of the channels from the image file..</param>
        /// <param name="stagePositionNames">Retrieves the names of the wells from the image file..</param>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#")]
        public static void GetImageSetSize(
            string filePath,
            int setNumber,
            out PlaneTuple numberOfPlanes,
            out string[] channelNames,
            out string[] stagePositionNames)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath", "Argument is null in GetImageSetSize");
            }

            // Then the checks that need to have the system initialized.
            if (s_initializeCount <= 0)
            {
                throw new FileEngineException("Failure to initialize FileEngine in GetImageSetSize");
            }

            try
            {
                IImageFormatWrapper wrapper = GetFormatFromFileSpec(filePath, true);
                if (wrapper == null)
                {
                    throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} is an unrecognized format", filePath));
                }

                wrapper.SetFileSpec(filePath);
                if (setNumber < 0 || setNumber >= wrapper.GetNumberOfContainedImageSets())
                {
                    throw new ArgumentOutOfRangeException("setNumber");
                }

                wrapper.SetActiveContainedImageSet(setNumber);

                // Fill in the metadata tuple
                numberOfPlanes = new PlaneTuple();

                int count = wrapper.GetNumberOfPlanes(DimensionType.Z);
                // A dimension the format reports as zero is counted as one, so every size is at
                // least one and the name arrays below are never empty.
                numberOfPlanes.ZIndex = (count == 0) ? 1 : count;

                count = wrapper.GetNumberOfPlanes(DimensionType.Wavelength);
                numberOfPlanes.ChannelIndex = (count == 0) ? 1 : count;

                count = wrapper.GetNumberOfPlanes(DimensionType.Time);
                numberOfPlanes.TimeIndex = (count == 0) ? 1 : count;

                count = wrapper.GetNumberOfPlanes(DimensionType.Well);
                numberOfPlanes.StageIndex = (count == 0) ? 1 : count;

                // Now fill in both the channel and lookup names dicts.
                channelNames = new string[numberOfPlanes.ChannelIndex];
                for (int channelNumber = 0; channelNumber < numberOfPlanes.ChannelIndex; channelNumber++)
                {
                    string name = wrapper.GetDimensionIndexName(DimensionType.Wavelength, channelNumber);
                    // When the format gives no channel name, a default such as "Wavelength 0" is
                    // used; the index is zero-based.
                    channelNames[channelNumber] = name ?? ("Wavelength " + channelNumber.ToString(CultureInfo.InvariantCulture));
                }

                stagePositionNames = new string[numberOfPlanes.StageIndex];
                for (int stagePositionNumber = 0; stagePositionNumber < numberOfPlanes.StageIndex; stagePositionNumber++)
                {
                    string name = wrapper.GetDimensionIndexName(DimensionType.Well, stagePositionNumber);
                    stagePositionNames[stagePositionNumber] = name ?? ("Stage Position " + stagePositionNumber.ToString(CultureInfo.InvariantCulture));
                }

                GC.KeepAlive(wrapper);
            }
            catch (ImageFormatWrapperException ex)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read", filePath), ex);
            }
        }

        /// <summary>
        /// For the current open file, image set and in-set position, return
        /// the image dimensions.  This function is included for completeness,
        /// but really the information returned by this function is available
        /// from the metadata anyway.  This function is clearer, however, and
        /// will return a default value of 8-bits deep if such knowledge is
        /// not available in a given image type.
        /// </summary>
        /// <param name="filePath">The path of the file to read.</param>
        /// <param name="setNumber">The image set number to look for the size in.</param>
        /// <param name="imagePosition">The image position in question.</param>
        /// <param name="planeWidth">The width of the plane will be stored here.</param>
        /// <param name="planeHeight">The height of the plane will be stored here.</param>
        /// <param name="planeBitDepth">The bit depth of a pixel, as maintained in the pixel array, will be stored here.</param>
        [SuppressMessage("ParisFxCopRules", "TT1030:HandleExceptionRule")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "5#")]
        public static void GetImageSize(string filePath, int setNumber, PlaneTuple imagePosition, out int planeWidth, out int planeHeight, out int planeBitDepth)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath", "Argument is null in GetOrdinality");
            }

            // Then the checks that need to have the system initialized.
            if (s_initializeCount <= 0)
            {
                throw new FileEngineException("Failure to initialize FileEngine in GetOrdinality");
            }

            // Always treat these as out parameters.
            planeWidth = 0;
            planeHeight = 0;
            planeBitDepth = 0;

            try
            {
                PlaneTuple newPosition;

                IImageFormatWrapper wrapper = _GetPlaneInfo(filePath, setNumber, imagePosition, out newPosition);
                wrapper.GetImageSize(newPosition, ref planeWidth, ref planeHeight, ref planeBitDepth);
                GC.KeepAlive(wrapper);
            }
            catch (ImageFormatWrapperException ex)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read", filePath), ex);
            }
            catch (FileEngineException ex)
            {
                throw new FileEngineException(string.Format(CultureInfo.CurrentCulture, "File {0} cannot be read", filePath), ex);
            }
        }

        /// <summary>
        /// Sets the format preferences.
        /// </summary>
        /// <param name="formatId">
        /// The format id.
        /// </param>
        /// <param name="preference">
        /// The preference.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public static void SetFormatPreference(FormatId formatId, ImageFormatPreference preference, int value)
        {
            // Does nothing when no loaded format has this id.
            IImageFormatWrapper wrapper = s_loadedFormats.FirstOrDefault(f => f.GetFormatId() == formatId);

            if (wrapper == null)
            {
                return;
            }

            wrapper.SetFormatPreference(preference, value);
        }

        /// <summary>
        /// Gets a format preference.
        /// </summary>
        /// <param name="formatId">
        /// The format id.
        /// </param>
        /// <param name="preference">
        /// The preference.
        /// </param>
        /// <returns>
        /// The preference value.
        /// </returns>
        public static int GetFormatPreference(FormatId formatId, ImageFormatPreference preference)
        {
            // Returns 0 when no loaded format has this id, so 0 cannot be told apart from a stored
            // value of 0.
            return s_loadedFormats.Where(f => f.GetFormatId() == formatId).Select(f => f.GetFormatPreference(preference)).FirstOrDefault();
        }
    }
}
