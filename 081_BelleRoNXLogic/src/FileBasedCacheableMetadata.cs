using System;
using System.IO;
using BelleRo.CacheManager;
using BelleRo.FileEngine;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Cacheable object class that can load the plane metadata of a file
    /// </summary>
    public class FileBasedCacheableMetadata : CacheableObject<PlaneMetadata>
    {
        /// <summary>
        /// The name of the file to load
        /// </summary>
        private readonly string _fileName;

        /// <summary>
        /// Constructor that takes in a file name and initializes the metadata cacheable object
        /// </summary>
        /// <param name="fileName">the name of the file whose metadata will be loaded</param>
        public FileBasedCacheableMetadata(string fileName)
            : base(Cache.ReportCacheRequest)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                // An empty name throws ArgumentNullException too, not ArgumentException.
                throw new ArgumentNullException("fileName", "The pixels file name must not be null or empty");
            }

            _fileName = fileName;
        }

        /// <summary>
        /// Common error reporting function for handling planemetadata load errors
        /// </summary>
        /// <param name="ex">The Exception that was thrown by PlaneMetadata call</param>
        /// <param name="message">Resource message String for this error</param>
        private static void _ReportLoadError(Exception ex, string message)
        {
            // Every failure is reported here and then raised as a cache load failure, so the
            // return after the try block only runs on success.
            ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ExceptionHandled);

            // create and throw a cacheable object load failure exception
            var loadFailureException = new CacheableItemLoadFailureException(message, ex);
            throw loadFailureException;
        }

        /// <summary>
        /// Overriden method from the base class to do the actual data loading for the object
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The general Exception should be caught here since this runs in the cache thread and will not propagate to the application anyway.")]
        protected override PlaneMetadata DataLoadOverride()
        {
            PlaneMetadata resultMetadata = null;
            try
            {
                // Only the first plane's metadata is read, using a default plane tuple.
                var rawMetadata = ImageIO.ReadPlaneMetadata(_fileName, 0, new PlaneTuple(), 0, 0);
                resultMetadata = new PlaneMetadata(rawMetadata);
            }
            catch (UriFormatException ex)
            {
                // Each handler reports the exception, and _ReportLoadError reports it again before
                // throwing.
                ExceptionReporter.Reporter.HandleException(ex);
                _ReportLoadError(ex, "Error in creating the Uri for the file. Make sure that the path is absolute and not relative");
            }
            catch (BadImageFormatException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
                _ReportLoadError(ex, "Error opening the image file.");
            }
            catch (FileFormatException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
                _ReportLoadError(ex, "Error opening the image file.");
            }
            catch (FileEngineException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
                _ReportLoadError(ex, "Error loading metadata.");
            }
            catch (LogicFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
                _ReportLoadError(ex, "Error loading metadata.");
            }
            catch (ArgumentException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
                _ReportLoadError(ex, "Invalid plane location.");
            }
            catch (Exception ex)
            {
                ExceptionReporter.Reporter.HandleException(ex);
                _ReportLoadError(ex, "Error loading metadata.");
            }

            return resultMetadata;
        }
    }
}
