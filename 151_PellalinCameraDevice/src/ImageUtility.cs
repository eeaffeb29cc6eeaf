/*
 * Helpers for writing camera images to TIFF files, converting 16-bit pixel data to 12-bit values,
 * and clearing or testing image buffers. The save methods build a WPF BitmapSource from raw bytes,
 * or use the FlyCapture2 image's own Save method, and write to fixed file names in the current
 * working directory, overwriting existing files. The conversion and null-image helpers read and
 * write the image's native data buffer through unsafe pointers, so the buffer must hold at least
 * as many bytes as each loop walks.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FlyCapture2Managed;
using PixelFormat = System.Windows.Media.PixelFormat;

namespace Pellalin.CameraDevice
{
    class ImageUtility
    {
        /// <summary>
        /// Encodes a single uncompressed TIFF frame into memory and then copies it to a file named
        /// after the pixel format. GetBuffer is paired with Length so that only the bytes actually
        /// written are saved, not the stream's spare capacity.
        /// </summary>
        private static void SaveImage2(BitmapSource bitmapSource, PixelFormat bitMapPixelFormat)
        {
            using (var memoryStream = new MemoryStream())
            {
                var tiffEncoder = new TiffBitmapEncoder
                {
                    Compression = TiffCompressOption.None
                };

                tiffEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));

                tiffEncoder.Save(memoryStream);

                using (var imageSaving = new FileStream("test2_bitmap_" + bitMapPixelFormat.ToString() + ".tiff", FileMode.Create))
                {
                    imageSaving.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
                    imageSaving.Flush();
                }
            }
        }

        /// <summary>
        /// Wraps the byte buffer as a bitmap using the ManagedImage's columns, rows and stride, at
        /// 72 dpi with no palette, so the buffer's layout must match that stride and pixel format.
        /// </summary>
        internal static void SaveImageFromBuffer(byte[] bitmapSource, ManagedImage image, PixelFormat bitMapPixelFormat)
        {
            var bitmap = BitmapSource.Create(
                (int)image.cols,
                (int)image.rows,
                72, 
                72,
                bitMapPixelFormat, 
                null, 
                bitmapSource, 
                (int)image.stride);

            SaveImage2(bitmap, bitMapPixelFormat);
        }

        /// <summary>
        /// Saves the image as it is, then saves a copy converted to Mono16, as two uncompressed
        /// TIFFs. Both files are replaced on every call.
        /// </summary>
        internal static void SaveManagedImage(ManagedImage image)
        {
            var tiffOption = new TiffOption
            {
                compression = TiffOption.CompressionMethod.None
            };
            image.Save("camera_image.tiff", tiffOption);

            var convertedImaged = new ManagedImage();
            image.Convert(FlyCapture2Managed.PixelFormat.PixelFormatMono16, convertedImaged);
            
            convertedImaged.Save("camera_converted.tiff", tiffOption);
        }

        /// <summary>
        /// Same flow as SaveImageFromBuffer, but the caller supplies the dimensions and dpi, and
        /// the encoder keeps its default compression.
        /// </summary>
        internal static void SaveImage(byte[] image, int width, int height, int stride, int dpiX, int dpiY, PixelFormat bitMapPixelFormat)
        {
            using (var stream = new MemoryStream())
            {
                TiffBitmapEncoder encoder = new TiffBitmapEncoder();

                BitmapSource frame = BitmapSource.Create(
                    width,
                    height,
                    dpiX,
                    dpiY,
                    bitMapPixelFormat,
                    null,
                    image,
                    stride);

                encoder.Frames.Add(BitmapFrame.Create(frame));
                encoder.Save(stream);

                using (FileStream fs = new FileStream("test2_mono" + bitMapPixelFormat.ToString() + ".tiff", FileMode.Create))
                {
                    fs.Write(stream.GetBuffer(), 0, (int)stream.Length);
                    fs.Flush();
                }
            }
        }


        /// <summary>
        /// Reads each pixel as two bytes with the first as the high byte, then shifts right by 4 to
        /// leave a 12-bit value from 0 to 4095, written out in BitConverter's byte order. Example:
        /// bytes 0xAB, 0xCD give 0xABCD, which becomes 0x0ABC and is stored as 0xBC, 0x0A on a
        /// little-endian machine. The result array is sized rows times stride.
        /// </summary>
        internal static unsafe byte[] BitShiftBigEndian16To12Bit(ManagedImage image)
        {
            var result = new byte[image.rows * image.stride];

            var firstByteOfImage = image.data;
            var resultIndex = 0;

            for (uint rows = 0; rows < image.rows; rows++)
            {
                for (uint pixelLocation = 0; pixelLocation < image.cols; pixelLocation++)
                {
                    var upperByte = *firstByteOfImage;
                    ++firstByteOfImage;
                    var lowerByte = *firstByteOfImage;
                    ++firstByteOfImage;

                    var sixteenBit = (ushort)(upperByte << 8);
                    sixteenBit |= lowerByte;

                    var bitShifted = (ushort)(sixteenBit >> 4);
                    
                    var bytes = BitConverter.GetBytes(bitShifted);
                    result[resultIndex] = bytes[0];
                    resultIndex++;
                    result[resultIndex] = bytes[1];
                    resultIndex++;
                }
            }

            return result;
        }


        /// <summary>
        /// Performs the same per-pixel computation as BitShiftBigEndian16To12Bit: the first byte of
        /// each pair is taken as the high byte, the value is shifted right by 4, and it is stored
        /// in BitConverter order.
        /// </summary>
        internal static unsafe byte[] BitShiftLittleEndian16To12Bit(ManagedImage image)
        {
            var firstByteOfImage = image.data;

            var result = new byte[image.rows * image.stride];
            var resultIndex = 0;

            for (uint rows = 0; rows < image.rows; rows++)
            {
                for (uint pixelLocation = 0; pixelLocation < image.cols; pixelLocation++)
                {
                    var upperByte = *firstByteOfImage;
                    ++firstByteOfImage;
                    var lowerByte = *firstByteOfImage;
                    ++firstByteOfImage;
                    
                    var sixteenBit = (ushort)(upperByte << 8);
                    sixteenBit |= lowerByte;
                    
                    var bitShifted = (ushort)(sixteenBit >> 4);
                    
                    var bytes = BitConverter.GetBytes(bitShifted);
                    result[resultIndex] = bytes[0]; 
                    resultIndex++;
                    result[resultIndex] = bytes[1];
                    resultIndex++;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes zeros over receivedDataSize bytes from the start of the data buffer; a size of
        /// zero leaves the buffer untouched.
        /// </summary>
        internal static unsafe void ZeroOutImageData(ManagedImage image)
        {
            var firstByteOfImage = image.data;

            for (var index = 0; index < image.receivedDataSize; index++)
            {
                *firstByteOfImage = 0;
                ++firstByteOfImage;
            }
        }

        /// <summary>
        /// Treats an image as null when the last ten bytes of its received data are all zero, such
        /// as data cleared by ZeroOutImageData. Example: with a receivedDataSize of 100, bytes 90
        /// to 99 are checked, and any nonzero byte among them returns false.
        /// </summary>
        internal static unsafe bool IsNullImage(ManagedImage image)
        {
            var index = image.receivedDataSize - 10;
            if (index <= 0) { index = 0; }
            
            var firstByteOfImage = image.data;
            for (uint rows = index; rows < image.receivedDataSize; rows++)
            {
                if (*(firstByteOfImage + rows) != 0) { return false; }
            }

            return true;
        }
    }
}
