/*
 * Assigns each native file format a fixed numeric identifier. Wrappers report these through
 * GetFormatId, GetImageInfo and GetPlaneInfo, so the numbers form part of that contract and should
 * be kept stable.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.FileEngine
{
   #pragma warning disable 1591

   /// <summary>
   /// Lists the native file formats recognized by the file engine.
   /// </summary>
   [CLSCompliant(true)]
   public enum FormatId
   {
      /// <summary>
      /// Zero is the enum's default, so an uninitialized FormatId field or ref argument reads as
      /// Unknown.
      /// </summary>
      Unknown = 0x0000,
      /// <summary>
      /// Sequential, Import and NdSequential sit together in the low 0x0010 to 0x0012 range, apart
      /// from the formats numbered from 0x0100 upward.
      /// </summary>
      Sequential = 0x0010,
      Import= 0x0011,
      /// <summary>
      /// These attributes only silence code-analysis naming warnings about "Nd" and have no effect
      /// at run time.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Nd")]
      [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Nd")]
      NdSequential = 0x0012,
      Stk = 0x0100,
      /// <summary>
      /// MetaTiff is 0x0150, between Stk and Tiff, so values are not all multiples of 0x0100.
      /// </summary>
      MetaTiff = 0x0150,
      Tiff = 0x0200,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Zeiss")]
      Zeiss = 0x0300,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Nd")]
      [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Nd")]
      Nd = 0x0400,
      Nikon = 0x0500,
      Jpeg = 0x0600,
      Bmp = 0x0700,
      MetaFluor = 0x0800,
      OlympusTiff = 0x0900,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oif")]
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Fluo")]
      OlympusFluoViewOif = 0x1000,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Oib")]
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Fluo")]
      OlympusFluoViewOib = 0x1100,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Rad")]
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Mrc")]
      BioRadMrc500 = 0x1200,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Spe")]
      WinViewSpe = 0x1300,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Lif")]
      LeicaLif = 0x1400,
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Nd")]
      [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Nd")]
      NikonNd2 = 0x1600,
      /// <summary>
      /// This member is declared after NikonNd2 but has the lower value 0x1500, so listing by
      /// value, as Enum.GetValues does, puts it before NikonNd2.
      /// </summary>
      [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Fsx")]
      OlympusFsx100Tiff = 0x1500,
   }

	#pragma warning restore 1591
}
