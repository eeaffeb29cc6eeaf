using System;

namespace Apex.Device.Cartridges
{
   /// <summary>
   /// Flags, so Top | Bottom (3) describes both levels.
   /// </summary>
   [Flags]
   public enum CartridgeLevel
   {
      Top = 1,
      Bottom = 2,
       // Names the Paradigm plug-in (086) uses.
       Both = 3,
       LuminecentA = 4,
       Solid = 8
   }

   /// <summary>
   /// Numbers are explicit and have gaps (13 to 16, 18, 25), so values must match the stored type
   /// numbers rather than the order of the list.
   /// </summary>
   public enum CartridgeType
   {
      NotInstalled = 0,
      FILed = 1,
      FIDual = 2,
      FPLed = 3,
      TRLed = 4,
      TRFlash = 5,
      Lumi = 6,
      AbsFlash = 7,
      Multi = 8,
      PhotoAct = 9,
      FRET = 10,
      AbsDet = 11,
      ALPHA = 12,
      FITune = 17, //change typenr to match fitune board
      NanoTRF = 19, //custom cartridge for NanoTRF FI 
      ImageEm = 20,
      ImagingGoldenEye = 21, //singlecamera for M1e
      ABSScanEx = 22,
      ABSScanEm = 23,
      Reserved24 = 24,// Reserved for later use
      LmbMono = 26, // full blown lmb without filter support
      ImagingPellalin = 27,
      ImagingLight = 28,
      EnhancedTRF = 29,
      Injector = 30,
      // Lid types the multimode read (038) names; no stored type number is known for them.
      BottomLid = 101,
      BottomWhiteLid = 102,
      UpperLidBlue = 103,
      UpperLidWhite = 104,
       // Names the Paradigm plug-in (086) uses.
       DTALower = 105,
       Puffer = 106,
       TA = 107,
       // Names the FilterMax plug-in (096) uses.
       Ampli = 108,
       // Names the LMB plug-in (075) uses.
       ImagedOnTop = 109,
       PellalinOnTop = 110,
       Manual_Pipette = 111
   }

}
