/*
 * Turns a file extension into a WPF image of the shell icon associated with it. It makes sure an
 * empty placeholder file with that extension exists in the temp folder, then extracts that file's
 * icon. A null icon, or any of the listed exceptions, which are traced, yields a question-mark
 * image from the assembly's resources instead. ToBitmapImage converts the GDI+ bitmap to a WPF
 * BitmapImage by round-tripping it through PNG in memory.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Media.Imaging;
using System.Drawing;
using System;
using System.Windows.Media;

namespace GALRARIX.ImageUtility
{
    public static class FileAssociation
    {
        public static BitmapImage GetFileExtentionAssociatedBitmap(string extension)
        {
            try
            {
                // A null extension throws NullReferenceException here, which none of the catches
                // below handle, so it reaches the caller.
                extension = extension.Trim();
                // Indexing [0] throws on an empty or blank extension. That
                // IndexOutOfRangeException is among the catches below.
                extension = (extension[0] == '.') ? extension : "." + extension;
                string tmpPath = Path.GetTempPath();
                // Each extension maps to one fixed placeholder name, so later calls with the same
                // extension reuse the file.
                string tmpName = @"Tmp_MD_ImageUtils" + extension;
                string fullName = Path.Combine(tmpPath, tmpName);
                // An existing file of that name is reused whatever its content; only a missing one
                // is created.
                if (!File.Exists(fullName))
                {
                    File.Create(fullName);
                }

                // The icon comes from the shell's association for the file's type, so the result
                // depends on the machine's file associations.
                Icon sysicon = Icon.ExtractAssociatedIcon(fullName);
                
                if (sysicon == null)
                    return new BitmapImage(new Uri(@"pack://application:,,,/GALRARIX.Imageutility;component/Resources/question_mark.jpg", UriKind.Absolute));
                else
                    return sysicon.ToBitmap().ToBitmapImage();
            }
            catch (UnauthorizedAccessException ue)
            {
                // Each caught failure is only traced; control then falls through to the fallback
                // image after the try.
                Trace.WriteLine(@"GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ue.Message);
            }
            catch (ArgumentException ae)
            {
                Trace.WriteLine(@"GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ae.Message);
            }
            catch (PathTooLongException pe)
            {
                Trace.WriteLine(@"GetFullNameOfIconForSelectedFileExtensionAccosiation: " + pe.Message);
            }
            catch (DirectoryNotFoundException de)
            {
                Trace.WriteLine(@"GetFullNameOfIconForSelectedFileExtensionAccosiation: " + de.Message);
            }
            catch (IOException ioe)
            {
                Trace.WriteLine(@"GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ioe.Message);
            }
            catch (NotSupportedException ne)
            {
                Trace.WriteLine(@"GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ne.Message);
            }
            catch (IndexOutOfRangeException ie)
            {
                Trace.WriteLine(@"GetFullNameOfIconForSelectedFileExtensionAccosiation: " + ie.Message);
            }

            // Reached only after one of the caught exceptions. Exception types not listed
            // propagate to the caller.
            return new BitmapImage(new Uri(@"pack://application:,,,/GALRARIX.Imageutility;component/Resources/question_mark.jpg", UriKind.Absolute));
        }

        public static BitmapImage ToBitmapImage(this Bitmap value)
        {
            MemoryStream bitmapStream = new MemoryStream();
            // PNG is lossless and keeps the icon bitmap's alpha channel.
            value.Save(bitmapStream, System.Drawing.Imaging.ImageFormat.Png);

            BitmapImage bitmap = new BitmapImage();

            bitmap.BeginInit();
            // Save leaves the stream position at the end, so it must be rewound or the decoder
            // would find no data.
            bitmapStream.Seek(0, SeekOrigin.Begin);
            bitmap.StreamSource = bitmapStream;
            bitmap.EndInit();

            return bitmap;
        }
    }
}
