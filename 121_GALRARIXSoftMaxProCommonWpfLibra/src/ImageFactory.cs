using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Image factory, which will return image from the dictionary, depends upon input parameters.
    /// </summary>    
    public static class ImageFactory
    {
        /// <summary>
        /// A static cache that is never cleared or locked; cached images are shared with every
        /// caller and live for the life of the process, so callers must not dispose them.
        /// </summary>
        private static Dictionary<string, Image> imageDictionary = new Dictionary<string, Image>();

        /// <summary>
        /// Get the image based on the input parameters to the method.
        /// </summary>
        /// <param name="symbolName">Type of the symbol.</param>
        /// <param name="foregroundColor">Foreground color of the symbol to be rendered.</param>        
        /// <param name="imageSize">Size of the image.</param>
        /// <param name="symbolSize">Size of the symbol to be drawn.</param>
        /// <param name="penWidth">Width of Pen used to create symbol image.</param>      
        /// <returns>image based on the input.</returns>
        public static Image GetImage(ChartSymbol symbolName, Color foregroundColor,
            int imageSize, int symbolSize, float penWidth = 1f)
        {
            // The key includes penWidth, so calls differing only in pen width get separate images.
            string symbolKey = GetSymbolKey(symbolName, ref foregroundColor, imageSize, symbolSize, penWidth);

            Image theImage;
            ImageFactory.FindImage(symbolKey, out theImage);

            if (theImage != null)
                return theImage;
                      
                // A symbol not in this switch leaves theImage null, and that null is cached and
                // returned.
                switch (symbolName)
                {
                    case ChartSymbol.FullCircle:
                        theImage = ImageFactory.GetFullCircle(foregroundColor, imageSize, symbolSize);
                        break;
                    case ChartSymbol.FullSquare:
                        theImage = ImageFactory.GetFullSquare(foregroundColor, imageSize, symbolSize);
                        break;
                    case ChartSymbol.FullTriangle:
                        theImage = ImageFactory.GetFullTriangle(foregroundColor, imageSize, symbolSize);
                        break;
                    case ChartSymbol.FullDiamond:
                        theImage = ImageFactory.GetFullDiamond(foregroundColor, imageSize, symbolSize);
                        break;
                    case ChartSymbol.EmptyCircle:
                        theImage = ImageFactory.GetEmptyCircle(foregroundColor, imageSize, symbolSize, penWidth);
                        break;
                    case ChartSymbol.EmptySquare:
                        theImage = ImageFactory.GetEmptySquare(foregroundColor, imageSize, symbolSize, penWidth);
                        break;
                    case ChartSymbol.EmptyTriangle:
                        theImage = ImageFactory.GetEmptyTriangle(foregroundColor, imageSize, symbolSize, penWidth);
                        break;
                    case ChartSymbol.EmptyDiamond:
                        theImage = ImageFactory.GetEmptyDiamond(foregroundColor, imageSize, symbolSize, penWidth);
                        break;
                    case ChartSymbol.VerticalLine:
                        theImage = ImageFactory.GetLineImage(foregroundColor, false, imageSize, symbolSize, penWidth);
                        break;
                    case ChartSymbol.HorizontalLine:
                        theImage = ImageFactory.GetLineImage(foregroundColor, true, imageSize, symbolSize, penWidth);
                        break;
                    
                    default:
                        break;
                }
                // Add throws on a duplicate key, which only a concurrent caller racing past the
                // lookup could cause.
                imageDictionary.Add(symbolKey, theImage);
                return theImage;
        }

        /// <summary>
        /// The Bitmap, brush and pen are kept inside the returned image or left for the finalizer;
        /// only the Graphics is disposed.
        /// </summary>
        private static Image GetFullCircle(Color brushColor, int imageSize, int symbolSize)
        {
           Bitmap tempImage = new Bitmap (imageSize, imageSize);

           Graphics imageGraphics = Graphics.FromImage (tempImage);
           imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;
        
           //define Brush
           SolidBrush myBrush = new SolidBrush(brushColor);

            // calculate top-left
           int topLeft = (imageSize/2) - (symbolSize/2);
           
           // draw circle
           imageGraphics.FillEllipse(myBrush, topLeft, topLeft, symbolSize - 1, symbolSize - 1);

           //clean up
           imageGraphics.Dispose();

           return tempImage;          
        }

        private static Image GetFullSquare(Color brushColor, int imageSize, int symbolSize)
        {
            Bitmap tempImage = new Bitmap(imageSize, imageSize);

            Graphics imageGraphics = Graphics.FromImage(tempImage);
            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;

            //define Brush
            SolidBrush myBrush = new SolidBrush(brushColor);

            // calculate top-left
            int topLeft = (imageSize / 2) - (symbolSize / 2);

            // draw square

            imageGraphics.FillRectangle(myBrush, topLeft, topLeft, symbolSize, symbolSize);

            //clean up
            imageGraphics.Dispose();

            return tempImage;
        }

        private static Image GetFullTriangle(Color brushColor, int imageSize, int symbolSize)
        {
            Bitmap tempImage = new Bitmap(imageSize, imageSize);

            Graphics imageGraphics = Graphics.FromImage(tempImage);
            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;

            //define Brush
            SolidBrush myBrush = new SolidBrush(brushColor);

            // calculate top-left
            int topLeft = (imageSize / 2) - (symbolSize / 2);
            // Apex at the top center, base along the bottom inset; imageSize 16 and topLeft 3 give
            // (8,3), (3,13) and (13,13).
            Point point1 = new Point((imageSize / 2), topLeft);
            Point point2 = new Point(topLeft, imageSize - topLeft);
            // The base runs from topLeft to imageSize - topLeft, so its span follows imageSize,
            // not symbolSize, and equals symbolSize only when the two halves are exact.
            Point point3 = new Point(imageSize - topLeft, imageSize - topLeft);

            Point[] curvePoints ={point1,point2,point3};

            // draw triangle
            imageGraphics.FillPolygon(myBrush, curvePoints);

            //clean up
            imageGraphics.Dispose();

            return tempImage;
        }

        private static Image GetFullDiamond(Color brushColor, int imageSize, int symbolSize)
        {
            Bitmap tempImage = new Bitmap(imageSize, imageSize);

            Graphics imageGraphics = Graphics.FromImage(tempImage);
            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            
            //define Brush
            SolidBrush myBrush = new SolidBrush(brushColor);

            // calculate top-left
            int topLeft = (imageSize / 2) - (symbolSize / 2);

           
            // Top, left, bottom and right midpoints; imageSize 16 and topLeft 3 give (8,3), (3,8),
            // (8,13) and (13,8).
            Point point1 = new Point((imageSize / 2), topLeft);
            Point point2 = new Point(topLeft, (imageSize / 2));
            Point point3 = new Point((imageSize / 2), imageSize - topLeft);
            Point point4 = new Point(imageSize - topLeft, (imageSize / 2));

            Point[] curvePoints ={point1,point2,point3,point4};

            // draw diamond
            imageGraphics.FillPolygon(myBrush, curvePoints);

            //clean up
            imageGraphics.Dispose();

            return tempImage;
        }

        private static Image GetEmptyCircle(Color penColor, int imageSize, int symbolSize, float penWidth)
        {
          
            Bitmap tempImage = new Bitmap(imageSize, imageSize);

            Graphics imageGraphics = Graphics.FromImage(tempImage);
            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            imageGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

           //define pen
           Pen myPen = new Pen(penColor, penWidth);

            // calculate top-left
            int squarediameter =(int)(2 * penWidth);
            // Inset by one pen width so the stroke, centered on the outline, stays within the
            // symbol box.
            int topLeft = (imageSize/2) - (symbolSize/2) + (int)penWidth;
            // symbolSize 10 and penWidth 2 give a diameter of 6 starting at 5, so the outer edge
            // of the stroke spans 4 to 12, about symbolSize - 2.
            int symboldiameter = symbolSize - squarediameter;
         
           // draw circle
            imageGraphics.DrawEllipse(myPen, topLeft, topLeft, symboldiameter, symboldiameter);

           //clean up
           imageGraphics.Dispose();

           return tempImage;
        }        

        private static Image GetEmptySquare(Color penColor, int imageSize, int symbolSize, float penWidth)
        {
            Bitmap tempImage = new Bitmap(imageSize, imageSize);

            Graphics imageGraphics = Graphics.FromImage(tempImage);
            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;

            //define pen
           
            Pen myPen = new Pen(penColor, penWidth);
            // Truncates before doubling, while the circle truncates after: penWidth 1.5 gives 2
            // here and 3 there.
            int squareDiameter = 2 * (int)penWidth;
            // calculate top-left
            int topLeft = (imageSize / 2) - (symbolSize / 2) + (int)penWidth;
            // A symbolSize below twice the pen width makes this negative, and the rectangle draws
            // nothing or draws wrongly.
            int height = symbolSize - squareDiameter;

            // draw square
            imageGraphics.DrawRectangle(myPen, topLeft, topLeft, height, height);

            //clean up
            imageGraphics.Dispose();

            return tempImage;
        }

        private static Image GetEmptyTriangle(Color penColor, int imageSize, int symbolSize, float penWidth)
        {
            Bitmap tempImage = new Bitmap(imageSize, imageSize);

            Graphics imageGraphics = Graphics.FromImage(tempImage);
            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;

            //define pen
           
            Pen myPen = new Pen(penColor, penWidth);
            int squareDiameter = 2 * (int)penWidth;

            // calculate top-left
            int topLeft = (imageSize / 2) - (symbolSize / 2);           
            Point point1 = new Point((imageSize / 2), (topLeft + (int)penWidth));
            // The base corners are inset by two pen widths but the apex by one, which keeps the
            // outline inside the box at its sharp corners.
            Point point2 = new Point(topLeft + squareDiameter, imageSize - topLeft - squareDiameter);
            Point point3 = new Point(imageSize - topLeft - squareDiameter, imageSize - topLeft - squareDiameter);

            Point[] curvePoints ={point1,point2,point3};

            // draw triangle
            imageGraphics.DrawPolygon(myPen, curvePoints);

            //clean up
            imageGraphics.Dispose();

            return tempImage;
        }

        private static Image GetEmptyDiamond(Color penColor, int imageSize, int symbolSize, float penWidth)
        {
            Bitmap tempImage = new Bitmap(imageSize, imageSize);

            Graphics imageGraphics = Graphics.FromImage(tempImage);
            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;

            //define pen
            Pen myPen = new Pen(penColor, penWidth);

            // calculate top-left
            int topLeft = (imageSize / 2) - (symbolSize / 2);           
            // Each point is pulled inward by one truncated pen width so the stroke is not cut off
            // at the tips.
            Point point1 = new Point((imageSize / 2), (topLeft + (int)penWidth));
            Point point2 = new Point(topLeft + (int)penWidth , (imageSize / 2));
            Point point3 = new Point((imageSize / 2), imageSize - topLeft - (int)penWidth);
            Point point4 = new Point(imageSize - topLeft - (int)penWidth, (imageSize / 2));

            Point[] curvePoints ={point1,point2,point3,point4};

            // draw diamond
            imageGraphics.DrawPolygon(myPen, curvePoints);

            //clean up
            imageGraphics.Dispose();

            return tempImage;
        }       

        private static Image GetLineImage(Color penColor, bool isHorizontal, int imageSize, int symbolSize, float penWidth)
        {
            Bitmap tempImage = new Bitmap(imageSize, imageSize);
            Graphics imageGraphics = Graphics.FromImage(tempImage);
            imageGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            Pen myPen = new Pen(penColor, penWidth);
            Point point1, point2;
            if (isHorizontal)
            {
                // These lines run from 0 to symbolSize, not across imageSize, so a symbolSize
                // smaller than imageSize leaves the line off center.
                point1 = new Point(0, symbolSize / 2);
                point2 = new Point(symbolSize, symbolSize / 2);
            }
            else
            {
                point1 = new Point(symbolSize / 2, 0);
                point2 = new Point(symbolSize / 2, symbolSize);
            }
            imageGraphics.DrawLine(myPen, point1, point2);

            //clean up
            imageGraphics.Dispose();
            return tempImage;
        }

        /// <summary>
        /// Get the image based on the input parameters to the method.
        /// </summary>
        /// <param name="brushColor">Brush color of the symbol to be rendered.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <param name="symbolSize">Size of the symbol to be drawn.</param>
        /// <param name="penWidth">Width of Pen used to create symbol image.</param>
        /// <param name="isHorizontal">Whether to draw Horizontal Line or not.</param>
        /// <param name="lineStyle">Line Style.</param>
        /// <returns>image based on the input.</returns>
        public static Image GetLineImage(Color brushColor, int imageSize, int symbolSize, float penWidth, bool isHorizontal,
            DashStyle lineStyle)
        {
            // Fixed length; the bitmap is 70 wide even for a vertical line, and only symbolSize
            // high.
            int lineLength = 70; //Max lenght limit for the horizontal and vertical line graph object
            // This overload skips the cache, so every call allocates a new bitmap for the caller
            // to own.
            Bitmap tempImage = new Bitmap(lineLength, symbolSize);
            Graphics imageGraphics = Graphics.FromImage(tempImage);            

            Pen myPen = new Pen(brushColor, penWidth);
            myPen.DashStyle = lineStyle;

            // PageScale multiplies all coordinates by penWidth, so the coordinates below are
            // divided by penWidth to keep the line at the same place in the bitmap.
            imageGraphics.PageScale = penWidth;

            PointF pointToDrawFrom;
            PointF pointToDrawTo;
            
            if (isHorizontal)
            {
                pointToDrawFrom = new PointF(0, imageSize / 2 / penWidth);
                pointToDrawTo = new PointF(lineLength / penWidth, imageSize / 2 / penWidth);
            }
            else
            {
                pointToDrawFrom = new PointF(imageSize / 2 / penWidth, 0);
                pointToDrawTo = new PointF(imageSize / 2 / penWidth, lineLength / penWidth);
            }

            imageGraphics.DrawLine(myPen, pointToDrawFrom, pointToDrawTo);

            //clean up
            imageGraphics.Dispose();

            return tempImage;
        }

        /// <summary>
        /// Finds the image in the static collection of images for re-use. 
        /// </summary>
        /// <param name="symbolKey">Symbol to retrieve from static images to re-use. </param>
        /// <param name="theImage">Image found by the key.</param>        
        private static void FindImage(string symbolKey, out Image theImage)
        {
            imageDictionary.TryGetValue(symbolKey, out theImage);            
        }

        /// <summary>
        /// Indetifies a key by which we can re-use the images stored in the collection.
        /// </summary>
        /// <param name="symbolName">Type of symbol.</param>
        /// <param name="foregroundColor">Foreground color of the image.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <param name="symbolSize">Size of the symbol.</param>
        /// <returns>Combination of input parameters in string to produce a key for dictionary to store and use the image </returns>
        private static string GetSymbolKey(ChartSymbol symbolName, ref Color foregroundColor, int imageSize, int symbolSize, float penWidth)
        {
            // Color.ToString gives the named or ARGB form, so distinct colors give distinct keys;
            // the fixed text between fields only keeps adjacent numbers apart.
            return symbolName.ToString() + "IN" + foregroundColor.ToString() + "OFF Image SIZE" + imageSize + "and Symbol SIZE" + symbolSize + "PEN" + penWidth;
        }       
    }   
}
