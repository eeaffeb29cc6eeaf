/*
 * Holds the raw pixel bytes of a source image together with the SourceImageBase that places it:
 * CoordX and CoordY give its origin and SizeX its row length in pixels. Draw copies these pixels
 * into a destination buffer. When levelFactor is 1 it copies whole rows. Otherwise it keeps only
 * the source rows and columns whose position times levelFactor, truncated, reaches a new integer.
 * The updated coordinates are passed back through ref parameters.
 */
using System;
using System.Drawing;
using DalsaDex.Shared.Interfaces.Image;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Models.Image
{
    [Serializable]
    public class SourceImageMatrix : IPyramidSourceImage
    {
        public SourceImageMatrix()
        {
        }

        public SourceImageMatrix(SourceImageFull image)
        {
            this.Data = image.Data;
            this.Meta = image;
        }
        
        public Byte[] Data { get; set; }
        
        public SourceImageBase Meta { get; set; }

        #region IPyramidSourceImage impl

        /// <summary>
        /// coordX and coordY are absolute source coordinates of the first pixel to read. Both
        /// buffers are row-major with bitsPerPixel/8 bytes per pixel, so 16 bits gives 2 bytes. On
        /// return, coordY has moved past every source row consumed, and coordX past the columns of
        /// the last row drawn.
        /// </summary>
        public void Draw(byte[] destImage, Rectangle destRect, int destSizeX, ref int coordX, ref int coordY, decimal levelFactor, int bitsPerPixel)
        {
            int row = destRect.Y;
            int finish = destRect.Y + destRect.SizeY;
            int bytePerPixEl = bitsPerPixel / 8;
            // A row is kept when truncating coordY*levelFactor gives a new integer. With a factor
            // of 0.5 starting at 0, rows 0, 2 and 4 are kept and rows 1 and 3 are skipped.
            bool isVisiblePixelRow = coordY == 0 || unchecked((int)((decimal)coordY * levelFactor) != (int)((decimal)(coordY - 1) * levelFactor));
            decimal rowValue = unchecked((decimal)coordY * levelFactor);
            Int32 startCoordX = coordX;
          
            while (true)
            {
                if (isVisiblePixelRow || levelFactor == 1)
                {
                    // Skipped rows never reach this check, so the loop ends only on a row that
                    // would be kept.
                    if (row >= finish) break;

                    coordX = startCoordX;

                    int col = destRect.X;
                    int seqWidth = destRect.SizeX;
                   
                    if (levelFactor == 1)
                    {
                        // The source offset is (coordY - Meta.CoordY) rows of Meta.SizeX pixels
                        // plus (coordX - Meta.CoordX) pixels; the destination offset uses
                        // destSizeX pixels per row.
                        Array.Copy(this.Data,
                            ((int)(coordY - this.Meta.CoordY) * this.Meta.SizeX + ((int)coordX - this.Meta.CoordX)) * bytePerPixEl,
                            destImage,
                            (((int)row * destSizeX + (int)col) * bytePerPixEl),
                            seqWidth * bytePerPixEl);
                        coordX = coordX + seqWidth;
                    }
                    else
                    {
                        bool isVisiblePixelCol = coordX == 0 || unchecked((int)((decimal)coordX * levelFactor) != (int)((decimal)(coordX - 1) * levelFactor));
                        decimal colValue = unchecked((decimal)coordX * levelFactor);

                        for (; ; )
                        {
                            if (isVisiblePixelCol)
                            {
                                // As with rows, the column loop ends only at a kept column, so
                                // coordX stops on the next source column that would be drawn.
                                if (seqWidth <= 0) break;

                                for (int i = 0; i < bytePerPixEl; i++)
                                {
                                    destImage[((int)row * destSizeX + (int)col) * bytePerPixEl + i] =
                                        this.Data[((int)(coordY - this.Meta.CoordY) * this.Meta.SizeX + ((int)coordX - this.Meta.CoordX)) * bytePerPixEl + i];
                                }

                                col++;
                                seqWidth--;
                            }

                            // This is the same truncation test as for rows, done incrementally:
                            // colValue is coordX*levelFactor, and the result decides whether
                            // column coordX+1 is kept.
                            isVisiblePixelCol = !unchecked((int)(colValue + levelFactor) == (int)colValue);

                            colValue += levelFactor;
                            coordX = coordX + 1;
                        }
                    }

                    row++;
                }

                if (levelFactor != 1)
                {
                    isVisiblePixelRow = !unchecked((int)(rowValue + levelFactor) == (int)rowValue);

                    rowValue += levelFactor;  
                }
                   
                coordY = coordY + 1;
            }
        }

        public void PrepareForPyramid(int tileSizeX, int tileSizeY)
        {
        }

        #endregion
    }
}
