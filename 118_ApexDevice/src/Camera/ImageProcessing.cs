/*
 * Measures plate height from camera images of a plate carrier, checks whether a plate is inserted,
 * reads a barcode, and keeps images and a tab-separated results log in one shared folder.
 * CalculatePlateHeight first calls FindCameraOffset and stores its result in the static
 * mImageOffset. GetImageSection adds that offset to every fixed search rectangle, so offset
 * detection has to come before any section is cut. Each section is filtered and reduced to a
 * per-row brightness histogram by GetHistogram, and GetPosition finds edge rows in it that
 * CalculateHeight turns into millimetres. All images and log rows share the time-based FileName
 * prefix, and SaveImage prunes old files before each save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Apex.Remoting;
using Castle.Core.Internal;
using Gimli.JsonObjects.DummyData;
using Soldalia.Camera.Interfaces;
using ZXing;

namespace Apex.Device.Camera
{
    public static class ImageProcessing
    {
        /// <summary>
        /// Number of files the data folder may hold before CheckIfNotMoreThan200FilesOnDisk prunes
        /// it; the config value must lie in 0..1000, otherwise the default 80 is used.
        /// </summary>
        public static int MMaxSavedImages { get; set; } = Config.GetIntValueFromConfig("PlateHeightMaxSavedImageForDebug", 80, 0, 1000);
        /// <summary>
        /// Gates trace timing and the intermediate filter images; the input images, the barcode
        /// crop and the log rows are written whether or not this is set.
        /// </summary>
        public static bool SaveDebugImages { get; set; } = false;

        /// <summary>
        /// Static initializers run in textual order, so this field must stay above
        /// MSummaryPlateHeight, which builds its path from it; the folder path ends in a backslash,
        /// so appending a file name gives a full path.
        /// </summary>
        private static readonly DirectoryInfo MDirInfo = GetGimliPlateHeightDir();
        private static readonly string MSummaryPlateHeight = $"{MDirInfo}PlateHeightDetectionResults.txt";

        #region Center of reflector 1600x1200
        private static double mPlateCarrierBottomThickness = 2; // Thickness of the outer upper edge compared to the bottom of the carrier
        private static double mPlateCarrierShiftOffset = 1;     // Just a delta to measure some mm near the bottom not at the very edge (edge is rounded)
        /// <summary>
        /// Known carrier height in mm; CalculateHeight divides it by the carrier's height in pixels
        /// to get mm per pixel.
        /// </summary>
        private static double mPlateCarrierHeight = 10;
        #endregion

        /// <summary>
        /// Gray level below which pixels count as 0 in the edge histograms (1..255, default 25).
        /// </summary>
        private static readonly int MIntensityThreshold = Config.GetIntValueFromConfig("PlateHeightMeasurementIntensityThreshold", 25, 1, 255);
        /// <summary>
        /// Serves both as the per-pixel gray threshold in CheckIfPlateIsNotInserted and as the
        /// minimum row value for a peak in CalculatePlateUpperEdgePlate.
        /// </summary>
        private static readonly int MMinHistoValue = Config.GetIntValueFromConfig("PlateHeightMeasurementHistoThreshold", 25, 1, 100);
        /// <summary>
        /// When the brightest row mean of the plate-inserted image stays at or below this value,
        /// the image is reported as having no plate.
        /// </summary>
        private static readonly int MMinPlateDetection = 10;
        /// <summary>
        /// Width for the second minimum filter in ImageProcessingSteps; the first pass uses half of
        /// it.
        /// </summary>
        private static readonly int MMinFilterWidth = Config.GetIntValueFromConfig("PlateHeightMeasurementMinFilterWidth", 85, 1, 125);
        /// <summary>
        /// Bounds that CalculateHeight clamps its result to once the carrier check has passed.
        /// </summary>
        private static readonly double mMinPlateHeight = FluoroGimli.MinimalPlateHeight;
        private static readonly double mMaxPlateHeight = FluoroGimli.MaximalPlateHeight;
        
        //laterally move light ray to plate
        private static readonly Rectangle mRectPlateIsInserted = new Rectangle(
            Config.GetIntValueFromConfig("PlateInsertedSearchLeft", 500, 1000, 1000),
            Config.GetIntValueFromConfig("PlateInsertedSearchTop", 500, 100, 1000),
            Config.GetIntValueFromConfig("PlateInsertedSearchWidth", 500, 100, 1000),
            Config.GetIntValueFromConfig("PlateInsertedSearchHeight", 500, 100, 1000));

        //measure deflection of light ray at plate edge (hidden under carrier) -> correction 
        private static readonly Rectangle mRectPositioning = new Rectangle(
            Config.GetIntValueFromConfig("CameraOffsetSearchX", 1425, 0, 1600) - Config.GetIntValueFromConfig("CameraOffsetSearchSize", 300, 0, 1000) / 2,
            Config.GetIntValueFromConfig("CameraOffsetSearchY", 575, 0, 1200) - Config.GetIntValueFromConfig("CameraOffsetSearchSize", 300, 0, 1000) / 2,
            Config.GetIntValueFromConfig("CameraOffsetSearchSize", 300, 0, 1000),
            Config.GetIntValueFromConfig("CameraOffsetSearchSize", 300, 0, 1000));

        //determine carrier edge in plate measurement position
        // this is both a detection for finding the offset, and also a calculation step in 
        // the carrier height reading.  Only the looking at the y axis matters
        private static readonly Rectangle mRectCarrierHeight = new Rectangle(
            Config.GetIntValueFromConfig("PlateHeightMeasCarrierSearchLeft", 1200, 0, 1600),
            Config.GetIntValueFromConfig("PlateHeightMeasCarrierSearchTop", 690, 0, 1200),
            Config.GetIntValueFromConfig("PlateHeightMeasCarrierSearchWidth", 100, 100, 1000),
            Config.GetIntValueFromConfig("PlateHeightMeasCarrierSearchHeight", 225, 100, 1000));

        //measure deflection of light ray at plate edge -> correction => later with light touching behind the plate
        private static readonly Rectangle mRectPlateHeight = new Rectangle(
            Config.GetIntValueFromConfig("PlateHeightMeasPlateSearchLeft", 1100, 0, 1600),
            Config.GetIntValueFromConfig("PlateHeightMeasPlateSearchTop", 540, 0, 1200),
            Config.GetIntValueFromConfig("PlateHeightMeasPlateSearchWidth", 150, 100, 1000),
            Config.GetIntValueFromConfig("PlateHeightMeasPlateSearchHeight", 200, 100, 1000));

        //when picture has a white plate inside
        private static readonly Rectangle mRectCheckWhitePlate = new Rectangle(
            Config.GetIntValueFromConfig("PlateHeightMeasCheckWhitePlateLeft", 690, 100, 700),
            Config.GetIntValueFromConfig("PlateHeightMeasCheckWhitePlateTop", 690, 200, 1200),
            Config.GetIntValueFromConfig("PlateHeightMeasCheckWhitePlateWidth", 25, 100, 1000),
            Config.GetIntValueFromConfig("PlateHeightMeasCheckWhitePlateHeight", 25, 100, 1000));

        //barcode reading section 
        private static readonly Rectangle mRectBarcode = new Rectangle(
            Config.GetIntValueFromConfig("BarcodeSearchLeft", 100, 100, 700),
            Config.GetIntValueFromConfig("BarcodeSearchTop", 590, 200, 1200),
            Config.GetIntValueFromConfig("BarcodeSearchWidth", 900, 100, 1000),
            Config.GetIntValueFromConfig("BarcodeSearchHeight", 200, 100, 1000));

        /// <summary>
        /// Cached prefix for every saved image and log row; setting it to null or empty makes
        /// FileName build a new one.
        /// </summary>
        private static string mFilename;
        /// <summary>
        /// Pixel shift of the current image from the configured search centre, set by
        /// CalculatePlateHeight through FindCameraOffset and added by GetImageSection to each
        /// section rectangle.
        /// </summary>
        private static Point mImageOffset;

        public static string FileName
        {
            get
            {
                // The prefix is built once from the current time as
                // year_month_day_hour_minute_second_millisecond_ and reused until a caller sets
                // it. All images of one measurement therefore share it, which lets pruning group
                // them.
                if (string.IsNullOrEmpty(mFilename))
                {
                    mFilename = $"{DateTime.Now.Year:D2}_" +
                                $"{DateTime.Now.Month:D2}_" +
                                $"{DateTime.Now.Day:D2}_" +
                                $"{DateTime.Now.Hour:D2}_" +
                                $"{DateTime.Now.Minute:D2}_" +
                                $"{DateTime.Now.Second:D2}_" +
                                $"{DateTime.Now.Millisecond:D3}_";
                }
                return mFilename;
            }

            set => mFilename = value;
        }

        /**
         * bitmap: picture with Lt. positioned above center from the light ray
         *
         * when it is not insed somethe Lt. has a empty solution background
         * so the upper left corner will be white. If it is inserted a plate
         * the background will become dark =>20% darker 
         */
        public static bool CheckIfPlateIsNotInserted(Bitmap picture)
        {
            // Returns true for a null image. Otherwise it returns true when no row of the
            // plate-inserted rectangle has a mean gray above MMinPlateDetection once pixels under
            // MMinHistoValue are zeroed. That rectangle is not shifted by the camera offset.
            // Example: in a 100-pixel row with 5 pixels at 200 and the rest below threshold, the
            // mean is 10, which still counts as no plate. The caller's bitmap is disposed here.
            if (SaveDebugImages)
            {
                GimliTrace.Start("CheckIfPlateNotInserted");
            }

            if (picture == null)
            {
                FWUtils.USBTrace("No IsPlateInserted-Image (null)");
                return true;
            }
            picture.SaveImage(FileName + "Inserted");

            var backgroundImage = picture.Clone(mRectPlateIsInserted, picture.PixelFormat);
            picture.Dispose();

            var histogram = backgroundImage.GetHistogram(MMinHistoValue, false);
            backgroundImage.Dispose();

            if (SaveDebugImages)
            {
                GimliTrace.Stop("CheckIfPlateNotInserted", reason:"");
            }
            return histogram.Max() <= MMinPlateDetection;
        }

        /**
         * this function introduces a third thickness parameter
         * in order to determine the lower edge of the Lt carrier
         * it works because a white an opaque material is used.
         * something else is task for another function
         */
        public static bool isWhitePlate(Bitmap carrierImage)
        {
            // Cuts the white-plate rectangle shifted by the current mImageOffset, so it depends on
            // a prior FindCameraOffset, and reports white when the section's Median() exceeds 50;
            // the input bitmap is not disposed.
            Bitmap myCarrier = GetImageSection(carrierImage, mRectCheckWhitePlate);
            return myCarrier.Median() > 50;
        }

        /// <summary>
        ///
        ///  1. carrierImage detects from the picture a single structure: the Lt carrier and
        ///                  measure 7 mm above (due to offset) the lower EDGE of the carrier
        ///  2. plateImage => get upper EDGE if a plate is inserted
        ///  3. backImage => get DEPRESSION (in a carrier) for empty measurements
        /// </summary>
        public static double CalculatePlateHeight(Bitmap carrierImage, Bitmap plateImage, Bitmap backImage)
        {
            // Returns 0 if any image is null. Otherwise the carrier image gives the offset and the
            // carrier's upper and lower edges. The plate image minus the background image gives
            // the first bright row, which bounds the plate-edge search from above. The three rows
            // then go to CalculateHeight. The carrier and plate bitmaps are disposed here.
            if (SaveDebugImages)
            {
                GimliTrace.Start("CalculatePlateHeight");
            }

            if (carrierImage == null || plateImage == null || backImage == null)
            {
                return 0;
            }
            carrierImage.SaveImage(FileName + "Carrier");

            mImageOffset = FindCameraOffset(carrierImage);

            var carrierEdge = CalculateCarrierEdges(GetImageSection(carrierImage, mRectCarrierHeight));
            // CalculateCarrierEdges returns the lower edge in X and the upper edge in Y, both
            // relative to the section; for example Y 40 with section top 690 and offset Y 10 gives
            // global row 740.
            var carrierUpperEdge = carrierEdge.Y + mRectCarrierHeight.Y + mImageOffset.Y;
            var carrierLowerEdge = carrierEdge.X + mRectCarrierHeight.Y + mImageOffset.Y;
            carrierImage.Dispose();

            plateImage.SaveImage(FileName + "Plate");
            backImage.SaveImage(FileName + "Background");

            // The Subtract result replaces backImage and is disposed after the background edge
            // search.
            backImage = ExtBitmap.Subtract(plateImage, backImage);

            /************************************************
             * 6mm fix unabhaengig vom Platten Detektor
             * wenn eine Platte inserted wird wird lediglich nach der Kante in abh geshiftet gesucht
             */
            var backGroundUpperEdgePlate = CalculateBackgroundEnd(GetImageSection(backImage, mRectPlateHeight)) +
                                           mRectPlateHeight.Y;
            backImage.Dispose();

            // The search window runs from the background edge down to 5 rows below the carrier's
            // upper edge. It is kept in unshifted coordinates because GetImageSection adds the
            // offset again.
            var mySearchHeight = (carrierUpperEdge + 5) - backGroundUpperEdgePlate - mImageOffset.Y;
            const int minDetect = 120;

            // A window of 120 rows or fewer is replaced by one exactly 120 rows tall with the same
            // bottom. Example: carrier upper 700, offset Y 10 and background edge 600 give 95
            // rows, so the top becomes 575 and the height 120.
            backGroundUpperEdgePlate = mySearchHeight > minDetect ? backGroundUpperEdgePlate : (carrierUpperEdge + 5) - mImageOffset.Y - minDetect;
            mySearchHeight = mySearchHeight > minDetect ? mySearchHeight : minDetect;

            var myRectPlate = new Rectangle(
                mRectPlateHeight.X,
                backGroundUpperEdgePlate,
                mRectPlateHeight.Width,
                mySearchHeight);
            // The edge row is relative to the window, so adding the window top and offset Y turns
            // it back into the global row used for the carrier edges.
            var plateUpperEdgePlate = CalculatePlateUpperEdgePlate(GetImageSection(plateImage, myRectPlate)) + myRectPlate.Y + mImageOffset.Y; // global position
            plateImage.Dispose();

            var height = CalculateHeight(carrierLowerEdge, carrierUpperEdge, plateUpperEdgePlate);
            // The fields follow the SaveData header columns; the "#" format writes a zero offset
            // as an empty field.
            SaveData(FileName, mImageOffset.X.ToString("#"), mImageOffset.Y.ToString("#"),
                        carrierUpperEdge.ToString(), carrierLowerEdge.ToString(),
                        (carrierLowerEdge - carrierUpperEdge).ToString("F0"),
                        plateUpperEdgePlate.ToString(),
                        height.ToString("#.00"));
            if (SaveDebugImages)
            {
                GimliTrace.Stop("CalculatePlateHeight", reason:"");
            }

            return height;
        }

        /**
         * Backgroundbild von unterer Kante Carrier bis Plattenoberkante wird berechnet
         */
        private static int CalculateBackgroundEnd(Bitmap backgroundSection)
        {
            // Binarises at gray 30, so each row value is the percentage of bright pixels. It
            // returns 10 rows above the first row from the top with at least 15 percent, so a
            // first such row of 42 gives 32. If no row qualifies, GetPosition returns 0 and the
            // result is -10. The value is relative to the section.
            backgroundSection = backgroundSection.ConvertToGreyscale();
            if (SaveDebugImages)
            {
                backgroundSection.SaveImage(FileName + "BackSection");
            }

            var backGround = backgroundSection.GetHistogram(30, true);
            backgroundSection.Dispose();

            var positionTmp = backGround.GetPosition(true, false, 15) - 10;
            return positionTmp;
        }

        /**
         * Calculate Plateheight according to four different values and some calibration coefficients
         */
        private static double CalculateHeight(int carrierLowerEdge, int carrierUpperEdge, int plateUpperEdgePlate)
        {
            // Height of carrier
            int carrierHeightPixel = carrierLowerEdge - carrierUpperEdge;
            // A carrier height of 1 pixel or less, including a lower edge above the upper one,
            // gives mmPerPixel 0 and an immediate 0 return. Example: edges 700 and 800 give 10/100
            // = 0.1 mm per pixel.
            var mmPerPixel = carrierHeightPixel > 1 ? mPlateCarrierHeight / carrierHeightPixel : 0;

            if (SaveDebugImages)
            {
                Trace.WriteLine($"mmPerPixel:\t{mmPerPixel:F4}");
            }
            if (mmPerPixel < 0.0001)
            {
                FWUtils.USBTrace($"Impossible Carrierheight: \t{mmPerPixel:F4}");
                return 0.00;
            }

            // Height of plate = Height of carrier - distance from carrier edge to plate edge - thickness of carrier bottom
            int plateHeight = carrierLowerEdge - plateUpperEdgePlate;
            // Continuing the example, a plate edge at row 580 gives 220 pixels, or 22 mm, minus 2
            // mm bottom thickness and 1 mm shift, which is 19 mm.
            double plateHeightMm = plateHeight * mmPerPixel - mPlateCarrierBottomThickness - mPlateCarrierShiftOffset;

            // Above 12 mm only 0.1 is subtracted (19 becomes 18.9); otherwise the value is scaled
            // by 0.93 (10 becomes 9.3).
            plateHeightMm = plateHeightMm > 12 ? plateHeightMm - 0.1 : plateHeightMm * 0.93;

            plateHeightMm = Math.Round(plateHeightMm, 2);
            // Rounding happens before clamping, so a height returned from this path always lies
            // within the configured minimum and maximum.
            plateHeightMm = plateHeightMm > mMaxPlateHeight ? mMaxPlateHeight : plateHeightMm;
            plateHeightMm = plateHeightMm < mMinPlateHeight ? mMinPlateHeight : plateHeightMm;


            if (SaveDebugImages)
            {
                Trace.WriteLine($"PlateHeight:\t{plateHeightMm:F4}");
            }
            return plateHeightMm;
        }

        private static Bitmap GetImageSection(Bitmap image, Rectangle rect)
        {
            // Shifts the fixed rectangle by the stored offset before cloning; the shifted
            // rectangle has to lie inside the image for Clone to succeed.
            Rectangle section2 = new Rectangle(rect.X + mImageOffset.X, rect.Y + mImageOffset.Y, rect.Width, rect.Height);
            return image.Clone(section2, image.PixelFormat);
        }


        /// <summary>
        /// this function takes rect area, then normalized histogram
        /// determines exact edge (tear between plate and background)
        ///
        /// benoetigt nicht wirklich eine Offset Korrektur, weil der CarrierOffset bereits korrigiert
        /// im Hochladen des Plate Bildes wird das bereits beruecksichtigt.
        /// </summary>
        public static int CalculatePlateUpperEdgePlate(Bitmap plateSection)
        {
            // Finds the first histogram peak from the top with at least MMinHistoValue, then
            // searches the smoothed histogram starting one row lower. A smoothed peak 1 to 8 rows
            // below replaces the first: peaks 40 and 45 give 45, while 40 and 52 keep 40. The
            // result is relative to the section.
            if (SaveDebugImages)
            {
                GimliTrace.Start("CalculatePlateUpperEdgePlate");
            }

            plateSection = plateSection.ImageProcessingSteps(MMinFilterWidth);
            var hist = plateSection.GetHistogram(MIntensityThreshold, false);
            plateSection.Dispose();

            var positionTmp1 = hist.GetPosition(true, true, MMinHistoValue);
            var bpHist = SmoothHistogram(hist, 1);

            var positionTmp2 = bpHist.GetPosition(true, true, MMinHistoValue, positionTmp1 + 1);
            positionTmp1 = (positionTmp2 - positionTmp1 < 9 && positionTmp2 > positionTmp1) ? positionTmp2 : positionTmp1;

            if (SaveDebugImages)
            {
                GimliTrace.Stop("CalculatePlateUpperEdgePlate", reason: "");
            }

            return positionTmp1;
        }
        /// <summary>
        /// Finds the upper edge of the carrier
        /// </summary>
        ///
        public static Point CalculateCarrierEdges(Bitmap carrierSection)
        {
            //150 Pixel shift due bright cameralight and monochrome reflections on carrier
            //it is mainly real a shift in the histogramm

            if (SaveDebugImages)
            {
                // The upper edge is the first peak from the top that reaches 75. The lower edge
                // comes from scanning upward from 120 rows below it and taking the first row of at
                // least 15, so an upper edge of 40 starts the scan at 160. If that start lies past
                // the section end, the last row is returned.
                GimliTrace.Start("CalculateCarrierEdgePlate");
            }

            carrierSection = carrierSection.ImageProcessingSteps(MMinFilterWidth);

            var hist = carrierSection.GetHistogram(MIntensityThreshold, false);
            carrierSection.Dispose();

            var positionTmp = hist.GetPosition(true, true, 75);
            //Upper Search stops, because a maxima is still be found;

            var positionLow = hist.GetPosition(false, false, 15, positionTmp + 120);

            if (SaveDebugImages)
            {
                GimliTrace.Stop("CalculateCarrierEdgePlate", reason: "");
            }
            return new Point(positionLow, positionTmp);
        }

        /*
         * Take the image taken 1 mm before the border of the carrier. The highest point of this structure is the offset
         * we have to find
         */
        public static Point FindCameraOffset(Bitmap carrierImage)
        {
            // The positioning crop is centred on the configured search point (defaults 1425,575
            // with size 300 give a 300x300 crop at 1275,425) and is cut without any offset. The
            // first point GetMaxima returns is converted to an offset from that centre, so a
            // maximum at 160,140 gives 10,-10. With no maxima the result is -150,-150. A null
            // image returns 0,0 and persists nothing.
            if (SaveDebugImages)
            {
                GimliTrace.Start("FindCameraOffset");
            }

            if (carrierImage == null)
            {
                return new Point(0, 0);
            }

            var positionImage = carrierImage.Clone(mRectPositioning, carrierImage.PixelFormat);
            if (SaveDebugImages)
            {
                positionImage.SaveImage(FileName + "0_Offset");
            }
            var positionTmp = positionImage;

            positionTmp = positionTmp.RimFilter(9, 2, 4);
            var posOff = positionTmp.GetMaxima(100);
            positionTmp.Dispose();

            var position = posOff.Count > 0 ? posOff[0] : new Point(0, 0);
            position.X = position.X + mRectPositioning.X - Config.GetIntValueFromConfig("CameraOffsetSearchX", 1425, 0, 1600);
            position.Y = position.Y + mRectPositioning.Y - Config.GetIntValueFromConfig("CameraOffsetSearchY", 575, 0, 1200);

            // Each SetValueToConfig call saves the settings, and GetBarcodeFromBitmap reads these
            // keys back later.
            Config.SetValueToConfig("CameraOffset.X", position.X);
            Config.SetValueToConfig("CameraOffset.Y", position.Y);

            if (SaveDebugImages)
            {
                GimliTrace.Stop("FindCameraOffset", reason: "");
            }
            return position;
        }

        public static string GetBarcodeFromBitmap(Bitmap image)
        {
            if (image == null)
            {
                FWUtils.USBTrace("No Barcode-Image (null)");
                return "";
            }

            // Reads the offset persisted by FindCameraOffset; stored values outside -125..125 fall
            // back to 0, and the barcode rectangle is shifted by the result.
            var myOffsetX = Config.GetIntValueFromConfig("CameraOffset.X", 0, -125, 125);
            var myOffsetY = Config.GetIntValueFromConfig("CameraOffset.Y", 0, -125, 125);

            var myBarcodeSection = new Rectangle(mRectBarcode.X + myOffsetX, mRectBarcode.Y + myOffsetY, mRectBarcode.Width, mRectBarcode.Height);
            var barcode = string.Empty;
            try
            {
                var myReader = new BarcodeReader();
                var section = image.Clone(myBarcodeSection, image.PixelFormat);
                // The first decode runs on the raw crop; only when it yields no text is the crop
                // converted to greyscale, passed through LocalThreshold(7, 7) and decoded again.
                var result = myReader.Decode(section);

                barcode = result?.Text;
                if (string.IsNullOrEmpty(barcode))
                {
                    section = section.ConvertToGreyscale();
                    section = section.LocalThreshold(7, 7);
                    result = myReader.Decode(section);
                    barcode = result?.Text;
                }
                // The crop is saved under the prefix plus the sanitised barcode, and the input
                // image is disposed only when no exception occurred before this point.
                section.SaveImage(FileName + ToFileNamePart(barcode));

                image.Dispose();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error reading Barcode: " + e.Message);
            }
            // After an exception the barcode keeps whatever was assigned before it, and it is null
            // when a decode returned no result; the log row holds just the prefix and the barcode.
            SaveData(FileName, barcode);

            return barcode;
        }

        private static string ToFileNamePart(string text)
        {
            // Null or empty text is returned unchanged; every character that is invalid in file
            // names becomes '_', so "A/B" gives "A_B".
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            var invalidChars = Path.GetInvalidFileNameChars();
            return new string(text.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }

        private static Bitmap ImageProcessingSteps(this Bitmap bmp, int minFilter)
        {
            if (bmp == null)
            {
                return null;
            }
            if (SaveDebugImages)
            {
                GimliTrace.Start("ImageProcessingSteps");
            }
            // The steps run as greyscale, Smooth(3, 1), a minimum filter at half of
            // MMinFilterWidth, a Prewitt edge filter, a minimum filter at minFilter and then
            // Equalize. With debug on, the stages are saved with the suffixes _1 to _4.
            bmp = bmp.ConvertToGreyscale();
            bmp = bmp.Smooth(3, 1);

            if (SaveDebugImages)
            {
                bmp.SaveImage(FileName + "_1");  // quantisierung...
            }
            bmp = bmp.MinimumFilter(MMinFilterWidth / 2, 1);

            if (SaveDebugImages)
            {
                bmp.SaveImage(FileName + "_2");
            }
            bmp = bmp.PrewittFilter();

            if (SaveDebugImages)
            {
                bmp.SaveImage(FileName + "_3");
            }
            bmp = bmp.MinimumFilter(minFilter, 2);
            bmp = bmp.Equalize();

            if (SaveDebugImages)
            {
                bmp.SaveImage(FileName + "_4");
            }
            if (SaveDebugImages)
            {
                GimliTrace.Stop("ImageProcessingSteps", reason: "");
            }
            return bmp;
        }

        private static long[] GetHistogram(this Bitmap picture, int threshold, bool thresholding)
        {
            // Produces one value per image row: the mean of (R+G+B)/3 over the row after values
            // below the threshold are zeroed. With thresholding, kept pixels count as 100, so the
            // row becomes the percentage at or above the threshold; 3 of 10 pixels gives 30. A
            // null picture gives a one-element zero array, and the picture is disposed after the
            // pass.
            if (picture == null)
            {
                return new long[1];
            }
            var hist = new long[picture.Height];

            var boarder = new Rectangle(0, 0, picture.Width, picture.Height);
            var myLeft = boarder.Left;

            for (var y = 0; y < picture.Size.Height; y++)
            {
                if (y < boarder.Top - 1 || y > boarder.Bottom)
                {
                    continue;
                }
                long sumLine = 0;

                for (var x = myLeft; x < boarder.Right; x++)
                {
                    var pixel = picture.GetPixel(x, y);

                    long gray = 0;
                    gray += pixel.R;
                    gray += pixel.G;
                    gray += pixel.B;
                    // Integer division truncates, so 10+10+11 gives 10.
                    gray = gray > 0 ? (int)gray / (int)3 : 0;

                    if (thresholding)
                    {
                        gray = gray < threshold ? 0 : 100;
                    }
                    else
                    {
                        gray = gray < threshold ? 0 : gray;
                    }
                    sumLine += gray;
                }
                hist[y] = sumLine > 0
                    ? sumLine / (boarder.Right - boarder.Left)
                    : 0;
            }
            picture.Dispose();

            return hist;
        }

        private static long[] SmoothHistogram(long[] hist, int kernelradius)
        {
            var erghist = new long[hist.Length];
            // Triangular smoothing weights offsets -r..r by r-|offset|+1, and those weights sum to
            // (r+1)^2, so dividing by it keeps the scale. For r=1 the weights are 1,2,1 over 4, so
            // index 1 of [0,4,8] gives 16/4 = 4.
            var kernelsum = (kernelradius + 1) * (kernelradius + 1);

            for (var odindex = 0; odindex < hist.Length; odindex++)
            {
                long sum = 0;
                for (var oi = -kernelradius; oi <= kernelradius; oi++)
                {
                    var octpos = odindex + oi;
                    // Indices past either end clamp to the first or last element, so index 0 of
                    // [0,4,8] uses 0,0,4 and gives 1.
                    octpos = octpos < 0
                                 ? 0
                                 : octpos >= hist.Length
                                     ? hist.Length - 1
                                     : octpos;
                    sum += hist[octpos] * (kernelradius - Math.Abs(oi) + 1);
                }
                erghist[odindex] = sum / kernelsum;
            }

            return erghist;
        }

        /// <summary>
        /// Scans from startat, or from the first or last element when startat is 0, in the chosen
        /// direction; a start at or past the end returns the last index. Without findMaximum it
        /// returns the first accepted index. With findMaximum it returns the index before the first
        /// drop after a rise, so [0,10,30,50,40] from the top with threshold 25 gives 3. If nothing
        /// qualifies it returns 0.
        /// </summary>
        private static int GetPosition(this IList<long> myHistogram, bool fromTop, bool findMaximum, long threshold, int startat = 0)
        {
            var maximumFound = false;
            var startPos = startat > 0 ? startat : fromTop ? 0 : myHistogram.Count - 1;

            if (startPos >= myHistogram.Count) return myHistogram.Count - 1;
            var step = fromTop ? 1 : -1;
            var lastValue = myHistogram[startPos];

            for (var i = startPos; i >= 0 && i < myHistogram.Count; i += step)
            {
                // lastValue starts as the start entry, so a nonzero start is accepted at once. In
                // maximum mode lastValue then follows the accepted entries, so after a nonzero one
                // every later entry is checked for the peak even when it is below the threshold.
                if (!(myHistogram[i] >= threshold || lastValue != 0))
                {
                    continue;
                }

                if (!findMaximum)
                {
                    return i;
                }
                if (lastValue < myHistogram[i])
                {
                    maximumFound = true;
                }
                else if (maximumFound)
                {
                    // An equal value also counts as a drop, so the first of two equal peak values
                    // is returned.
                    return i - step;
                }
                lastValue = myHistogram[i];
            }
            return 0;
        }

        /// <summary>
        /// Writes h1, h2, an empty line and then one index-tab-value line per entry to a .txt file
        /// in the data folder, using FileName when fname is empty; a null array writes nothing.
        /// </summary>
        private static void SaveHistogram(long[] histogramm, int h1, int h2, string fname = "")
        {
            if (histogramm == null)
            {
                return;
            }
            fname = string.IsNullOrEmpty(fname) ? FileName : fname;
            var sw = File.CreateText($"{MDirInfo}{fname}.txt");
            sw.WriteLine(h1);
            sw.WriteLine(h2);
            sw.WriteLine();
            for (var i = 0; i < histogramm.Length; i++)
            {
                sw.WriteLine($"{i}\t{histogramm[i]}");
            }
            sw.Close(); sw.Dispose();
        }

        public static void SaveData(params string[] data)
        {
            // Appends one row with each field followed by a tab; the header is written only when
            // the file did not exist before this call.
            var fileExists = File.Exists(MSummaryPlateHeight);
            var sw = File.AppendText(MSummaryPlateHeight);

            if (!fileExists)
            {
                sw.WriteLine("DateTime\tOffsetX\tOffsetY\tCarrierTop\tCarrierBottom\tCarrierWidth\tPlateTop\tPlateHeight");
            }
            foreach (var s in data)
            {
                sw.Write(s + "\t");
            }
            sw.WriteLine();
            sw.Close(); sw.Dispose();
        }

        public static void SaveImage(this Bitmap bmp, string fname = "")
        {
            fname = string.IsNullOrEmpty(fname) ? FileName : fname;
            // Pruning runs before every save; the image is then written as a JPEG at quality 90 to
            // the data folder, named by FileName when fname is empty.
            CheckIfNotMoreThan200FilesOnDisk();

            var savePath = $"{MDirInfo}{fname}.jpg";
            using (EncoderParameters ep = new EncoderParameters(1))
            {
                EncoderParameter qualityParam =
                ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 90L);
                try
                {
                    // Single throws unless exactly one codec with the JPEG format id is found.
                    ImageCodecInfo jpegCodec = ImageCodecInfo.GetImageDecoders().Single(codec =>
                        codec.FormatID == ImageFormat.Jpeg.Guid);
                    bmp.Save(savePath, jpegCodec, ep);
                }
                finally
                {
                    qualityParam?.Dispose();
                }
            }
        }

        private static void CheckIfNotMoreThan200FilesOnDisk()
        {
            try
            {
                // When the folder holds more files than MMaxSavedImages, the 50 oldest by creation
                // time are considered. The name of the first file other than the summary, up to
                // and including its last '_', marks one measurement group. Files are deleted in
                // age order until one lacks that prefix, and rows containing it are then removed
                // from the summary. Errors are only traced.
                var dirtyImages = MDirInfo.GetFileSystemInfos("*.*");
                if (dirtyImages.Length > MMaxSavedImages)
                {
                    var dirtyList = dirtyImages.OrderBy(x => x.CreationTime).ToList();

                    string myShortFileName = "";
                    for (var i = 0; i < 50 && i < dirtyList.Count; i++)
                    {
                        // keep the PlateHeight summary file
                        if (MSummaryPlateHeight.Contains(dirtyList[i].Name))
                        {
                            continue;
                        }

                        myShortFileName = string.IsNullOrEmpty(myShortFileName) ?
                                          dirtyList[i].Name.Substring(0, dirtyList[i].Name.LastIndexOf('_') + 1) :
                                          myShortFileName;
                        if (!dirtyList[i].Name.Contains(myShortFileName)) break;

                        dirtyList[i].Delete();
                    }
                    File.WriteAllLines(MSummaryPlateHeight, File.ReadLines(MSummaryPlateHeight).Where(l => !l.Contains(myShortFileName)).ToList());
                }
            }
            catch (Exception ex)
            {
                FWUtils.USBTrace("Error deleting temp files: " + ex.Message);
            }
        }

        private static DirectoryInfo GetGimliPlateHeightDir()
        {
            // The folder sits under the machine-wide application data folder; a failure to create
            // it is only traced, and the DirectoryInfo is returned regardless.
            var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Sample Vendor\GimliData\PlateHeight\";
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine($"Error creating Folder: {path}\r\n{e.Message}");
            }
            return new DirectoryInfo(path);
        }
    }
}
