/*
 * Draws run-length encoded binary masks into 1-bit-per-pixel byte buffers. Data holds (x, y,
 * length) runs, each setting length pixels on row y from column x relative to Meta's origin.
 * PrepareForPyramid snaps that origin to a tile grid and shifts the runs to match; Draw paints
 * runs falling inside a destination window, and DrawBynaryCell paints runs at their raw
 * coordinates.
 */
namespace DalsaDex.Shared.Models.Image
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using DalsaDex.Common.Akka.Interfaces;
    using DalsaDex.Shared.Interfaces.Image;
    using DalsaDex.Shared.Models.Experiment;

    /// <summary>
    /// SourceImageRunList
    /// </summary>
    [Serializable]
    public class SourceImageRunList : IPyramidSourceImage
    {
        public List<Tuple<int, int, int>> Data { get; set; }
    
        public SourceImageBase Meta { get; set; }

        public void PrepareForPyramid(int tileSizeX, int tileSizeY)
        {
            // shiftX is how far CoordX lies past the tile boundary below it. Example: CoordX 130,
            // SizeX 100, tile 64 gives shiftX 2, CoordX 128, and SizeX ((100 + 2 - 1) / 64 + 1) *
            // 64 = 128, which covers the old columns 130 to 229.
            int shiftX = Meta.CoordX - ((Meta.CoordX / tileSizeX) * tileSizeX);
            int shiftY = Meta.CoordY - ((Meta.CoordY / tileSizeY) * tileSizeY);
            Meta.CoordX -= shiftX;
            Meta.CoordY -= shiftY;
            Meta.SizeX = ((Meta.SizeX + shiftX - 1) / tileSizeX + 1) * tileSizeX;
            Meta.SizeY = ((Meta.SizeY + shiftY - 1) / tileSizeY + 1) * tileSizeY;
            // Runs move by the shift so they stay on the same absolute pixels after the origin
            // moved back; a new list replaces Data.
            Data = Data.Select(o => new Tuple<int, int, int>(o.Item1 + shiftX, o.Item2 + shiftY, o.Item3)).ToList();
        }

        /// <summary>
        /// Draws the specified dest image.
        /// </summary>
        /// <param name="destImage">The dest image.</param>
        public void Draw(byte[] destImage, Rectangle destRect, int destSizeX, ref int coordX, ref int coordY, decimal levelFactor, int bitsPerPixel)
        {
            // destSizeX arrives as the row width in pixels and becomes the row stride in bytes.
            destSizeX = destSizeX / 8;
            foreach (Tuple<int, int, int> elem in Data)
            {
                // Run start in window coordinates: run x plus Meta.CoordX minus coordX. Runs on
                // rows outside the window, or wholly left or right of it, are skipped.
                int startPixelX = elem.Item1 - coordX + Meta.CoordX;
                int startPixelY = elem.Item2 - coordY + Meta.CoordY;
                int length = elem.Item3;
                if (startPixelY < 0 || startPixelY >= destRect.SizeY || startPixelX + length - 1 < 0 ||
                    startPixelX >= destRect.SizeX)
                {
                    continue;
                }

                int pixelIndexStart = Math.Max(startPixelX, 0) + destRect.X;
                int pixelIndexEnd = Math.Min(startPixelX + length, destRect.SizeX) + destRect.X;
                int startBitsOffset = pixelIndexStart % 8;
                int endBitsOffset = pixelIndexEnd % 8;
                // Pixels are packed most significant bit first. Example: start 10 gives offset 2
                // and mask 0b00111111, pixels 10 to 15 of byte 1; a run ending in that byte at 13
                // clears the low 3 bits, giving 0b00111000 for pixels 10 to 12.
                if (startBitsOffset != 0)
                {
                    startBitsOffset = 8 - startBitsOffset;
                    byte mask = (byte)((1 << startBitsOffset) - 1);
                    if (((pixelIndexStart >> 3) == (pixelIndexEnd >> 3)) && endBitsOffset != 0)
                    {
                        mask ^= (byte)((1 << (8 - endBitsOffset)) - 1);
                        endBitsOffset = 0;
                        pixelIndexEnd -= endBitsOffset;
                    }
                    destImage[destSizeX * (startPixelY + destRect.Y) + (pixelIndexStart >> 3)] |= mask;
                    pixelIndexStart += startBitsOffset;
                }
                // A tail ending inside a byte sets its high bits: end 21 gives mask 0b11111000,
                // pixels 16 to 20, and pixelIndexEnd drops to 16.
                if (endBitsOffset != 0)
                {
                    byte mask = (byte)(255 ^ ((1 << (8 - endBitsOffset)) - 1));
                    destImage[destSizeX * (startPixelY + destRect.Y) + (pixelIndexEnd >> 3)] |= mask;
                    pixelIndexEnd -= endBitsOffset;
                }
                // Whole bytes between the aligned ends are set at once; partial bytes use OR so
                // other pixels stay set.
                for (int pixelIndex = pixelIndexStart; pixelIndex < pixelIndexEnd; pixelIndex += 8)
                {
                    destImage[destSizeX * (startPixelY + destRect.Y) + (pixelIndex >> 3)] = 255;
                }
            }

            // The caller's coordX and coordY advance by the window size only after the runs were
            // drawn with the values passed in.
            coordX += destRect.SizeX;
            coordY += destRect.SizeY;
        }

        /// <summary>
        /// Draws the binary cell.
        /// </summary>
        /// <param name="destImage">The dest image.</param>
        /// <param name="destSize">Size of the dest.</param>
        /// <param name="destSizeXBits">The dest size x bits.</param>
        public void DrawBynaryCell(byte[] destImage, Size destSize, int destSizeXBits)
        {
            // BitArray copies the bytes and counts bits from the least significant bit of each
            // byte; runs use raw Data coordinates, with destSizeXBits as the row stride in bits.
            BitArray destImageBitArray = new BitArray(destImage);

            foreach (Tuple<int, int, int> elem in Data)
            {
                int startPixelX = elem.Item1;
                int startPixelY = elem.Item2;
                int length = elem.Item3;
                if (startPixelY < 0 || startPixelY >= destSize.Y || startPixelX + length - 1 < 0 || startPixelX >= destSize.X)
                {
                    continue;
                }

                int pixelIndexStart = Math.Max(startPixelX, 0);
                int pixelIndexEnd = Math.Min(startPixelX + length, destSize.X);
                for (int pixelIndex = pixelIndexStart; pixelIndex < pixelIndexEnd; ++pixelIndex)
                {
                    destImageBitArray[destSizeXBits * startPixelY + pixelIndex] = true;
                }
            }

            // Only this copy-back puts the drawn bits into destImage.
            destImageBitArray.CopyTo(destImage, 0);
        }
    }

    /// <summary>
    /// The source image run list extended.
    /// </summary>
    [Serializable]
    public class SourceImageRunListExt : SourceImageRunList
    {
        /// <summary>
        /// NOTE: THIS CONSTRUCTOR IS USED BY JSON, DO NOT DELETE IT
        /// Initializes a new instance of the <see cref="SourceImageRunListExt"/> class.
        /// </summary>
        public SourceImageRunListExt()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceImageRunListExt"/> class.
        /// </summary>
        /// <param name="image">
        /// The Source Image Run List.
        /// </param>
        public SourceImageRunListExt(SourceImageRunList image)
        {
            // Data and Meta are shared with the source, not copied; PrepareForPyramid on either
            // changes the shared Meta in place but gives only its caller a new Data list.
            Data = image.Data;
            Meta = image.Meta;
        }

        /// <summary>
        /// Gets or sets the experiment images actor.
        /// </summary>
        public IActor ExperimentImagesActor { get; set; }

        /// <summary>
        /// Gets or sets the image pyramid storage.
        /// </summary>
        public IImagePyramidStorage ImagePyramidStorage { get; set; }
    }
}
