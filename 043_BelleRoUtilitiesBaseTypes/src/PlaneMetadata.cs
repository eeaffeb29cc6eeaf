using System;
using System.Collections.Generic;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// The metadata of one image plane: named values such as the wavelength, the spatial
   /// calibration or the site of the plane, keyed by the MetadataKeys names.
   /// </summary>
   [CLSCompliant(true)]
   public class PlaneMetadata {

      /// <summary>
      /// Construct a new instance around the given values; the dictionary is kept, not copied.
      /// </summary>
      public PlaneMetadata(Dictionary<string, object> data) {
         Data = data;
         }

      /// <summary>
      /// Get the metadata values by name.
      /// </summary>
      public Dictionary<string, object> Data {
         get;
         private set;
         }

      /// <summary>
      /// Make a copy with its own dictionary, so values set on the copy leave the source as it is.
      /// The values themselves are shared.
      /// </summary>
      public static PlaneMetadata ClonePlaneMetadata(PlaneMetadata source) {
         return new PlaneMetadata(new Dictionary<string, object>(source.Data));
         }
      }
   }
