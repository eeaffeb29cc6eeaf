/*
 * Decides whether an image file may be overwritten by checking that the comment in its TIFF
 * metadata contains a Base64 SHA-1 digest of the bytes that ToByteArray yields from its first
 * decoded frame. It also supplies that digest to callers under a fixed key. The one-argument
 * CanSaveImageToFolder allows saving when no file exists or the digest matches. The two-argument
 * overload can instead ask the user to confirm and, on OK, deletes the file so the caller can
 * write a new one. GetCheckSumList wraps the digest in a single named key/value pair and traces
 * how long hashing took.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media.Imaging;
using GALRARIX.ImageUtility.BitmapSources;
using GALRARIX.ImageUtility.Properties;

namespace GALRARIX.ImageUtility
{
    public static class CheckSumUtility
    {
        /// <summary>
        /// Key under which GetCheckSumList returns the digest.
        /// </summary>
        private const string CheckSumName = @"softMaxPro.Membrane.checkSum";
        
        /// <summary>
        /// True when nothing exists at path or the existing file carries a matching digest.
        /// HasImageFileCheckSum already returns true for a missing file, so the File.Exists test
        /// only short-cuts that case.
        /// </summary>
        public static bool CanSaveImageToFolder(string path)
        {
            return
                !File.Exists(path)
                ||
                HasImageFileCheckSum(path);
        }

        public static bool HasImageFileCheckSum(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    // FileShare.ReadWrite lets the file be read even while another handle has it
                    // open for writing.
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // BitmapCacheOption.OnLoad decodes the frame fully into memory now, which
                        // is what allows the stream to be closed before the frame is used. Only
                        // the first frame is checked. A non-TIFF or corrupt file throws, lands in
                        // the catch and gives false.
                        BitmapFrame bmpFrame =
                            new TiffBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).
                                Frames[0];
                        stream.Close();

                        byte[] visBmp = bmpFrame.ToByteArray();

                        string checkSum = GetCheckSum(visBmp);

                        BitmapMetadata metadata = (BitmapMetadata)bmpFrame.Metadata;
                        // The digest only has to appear somewhere inside the comment, so other
                        // text may surround it. A missing metadata block or an empty comment
                        // counts as unverified.
                        if (metadata == null || String.IsNullOrEmpty(metadata.Comment) || !metadata.Comment.Contains(checkSum))
                        {
                            return false;
                        }
                    }

                    return true;
                }
                catch (Exception)
                {
                    // Any failure to open, decode or hash reports the file as lacking a checksum,
                    // which makes CanSaveImageToFolder refuse or prompt.
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        
        /// <summary>
        /// With showMessageIfNot false this returns the same as the one-argument overload.
        /// Otherwise it shows an OK/Cancel warning whose resource text receives Environment.NewLine
        /// as its {0} argument.
        /// </summary>
        public static bool CanSaveImageToFolder(string path, bool showMessageIfNot)
        {
            if (!CanSaveImageToFolder(path))
            {
                if (!showMessageIfNot)
                {
                    return false;
                }
                MessageBoxResult dlgResult =
                    MessageBox.Show(string.Format(Resources.MessageToOverwriteExternalEditedImageFileMessageText,Environment.NewLine),
                        Resources.MessageToOverwriteExternalEditedImageFileHeader,
                        MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);

                if (MessageBoxResult.OK != dlgResult)
                {
                    return false;
                }
                // The file is deleted only after OK. Any failure in File.Delete propagates to the
                // caller as an exception.
                File.Delete(path);
            }
            return true;
        }

        public static List<KeyValuePair<string, Object>> GetCheckSumList(byte[] data)
        {
            // Wall-clock time is taken around the hash only, and the result goes solely to the
            // trace output.
            DateTime start = DateTime.Now;

            KeyValuePair<string, object> keyValuePair = new KeyValuePair<string, object>(CheckSumName, GetCheckSum(data));
            
            TimeSpan tSpan = DateTime.Now.Subtract(start);

            // The label is padded right to 40 characters and the milliseconds are rounded to a
            // whole number and padded left to 6; for example, 12.6 ms prints as four spaces
            // followed by 13.
            Trace.WriteLine(string.Format("{1} - {0} ms", tSpan.TotalMilliseconds.ToString("0").PadLeft(6), "Calculating CheckSum".PadRight(40)));

            return new List<KeyValuePair<string, object>>
                {
                    keyValuePair
                };
        }
        
        /// <summary>
        /// SHA-1 gives 20 bytes, which Base64 renders as 28 characters ending in one '='. A null
        /// array makes ComputeHash throw ArgumentNullException.
        /// </summary>
        public static string GetCheckSum(this byte[] rgbValues)
        {
            using (SHA1CryptoServiceProvider hash = new SHA1CryptoServiceProvider())
            {
                return Convert.ToBase64String(hash.ComputeHash(rgbValues));
            }
        }
    }
}
