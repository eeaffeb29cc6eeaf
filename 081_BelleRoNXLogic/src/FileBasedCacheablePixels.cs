/*
 * Loads an image's pixel data from a named file on demand as a cacheable object, which registers
 * with the cache through Cache.ReportCacheRequest. The constructor only stores the file name.
 * Reading happens when the cache base class calls DataLoadOverride, which hands the file to
 * PixelsUtilities.Factory. Any failure is reported to ExceptionReporter and rethrown as a
 * CacheableItemLoadFailureException, with a message chosen by the exception's type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using BelleRo.CacheManager;
using BelleRo.FileEngine;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.Logic
{
    public class FileBasedCacheablePixels : CacheableObject<Pixels>
    {
        #region Constructors

        /// <summary>
        /// Constructor for standard image
        /// </summary>
        public FileBasedCacheablePixels(string fileName)
            : base(Cache.ReportCacheRequest)
        {
            // An empty name is rejected the same way as null, so _fileName is never null or empty
            // once construction succeeds.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName", "The pixels file name must not be null or empty");
            }

            _fileName = fileName;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Reports the exception with Delayed status and then always throws, keeping the original
        /// as the inner exception, so a catch block that calls this never falls through to the
        /// return.
        /// </summary>
        private static void _ReportLoadError(Exception ex, string message)
        {
            ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Delayed);
            throw new CacheableItemLoadFailureException(message, ex);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification = "The general Exception should be caught here since this runs in the cache thread and will not propagate to the application anyway.")]
        protected override Pixels DataLoadOverride()
        {
            Pixels pixels = null;

            try
            {
                pixels = PixelsUtilities.Factory(_fileName, 0, 0);
            }
            catch (UriFormatException ex)
            {
                // Each catch block reports the exception once as Zombie here, then again as
                // Delayed inside _ReportLoadError, before the wrapped exception is thrown.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Zombie);
                _ReportLoadError(ex, "Error in creating the Uri for the file. Make sure that the path is absolute and not relative");
            }
            catch (BadImageFormatException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Zombie);
                _ReportLoadError(ex, "Error opening the image file.");
            }
            catch (FileFormatException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Zombie);
                _ReportLoadError(ex, "Error opening the image file.");
            }
            catch (FileEngineException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Zombie);
                _ReportLoadError(ex, "Error loading image.");
            }
            catch (LogicFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Zombie);
                _ReportLoadError(ex, "Error loading image.");
            }
            catch (ArgumentException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Zombie);
                _ReportLoadError(ex, "Invalid plane location.");
            }
            catch (Exception ex)
            {
                // A handler for a base type placed earlier would take over its subtypes, so this
                // general fallback must stay last for the type-specific messages above to be used.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Zombie);
                _ReportLoadError(ex, "Error loading image.");
            }

            // Reached only when Factory returned without throwing.
            return pixels;
        }

        #endregion

        private readonly string _fileName;
    }
}
