using System;
using System.Collections.Generic;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// The metadata of one image plane: named values such as the wavelength, the spatial
   /// calibration or the site of the plane, keyed by the MetadataKeys names.
   /// </summary>
   [CLSCompliant(true)]
   public class PlaneMetadata : IMemoryConsumer {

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
      /// Get the memory the values take, estimated from the key and string lengths (two bytes a
      /// character) and eight bytes for any other value, so the cache can account for metadata.
      /// </summary>
      public long MemoryConsumptionInBytes {
         get {
            long bytes = 0;
            foreach (KeyValuePair<string, object> entry in Data) {
               string text = entry.Value as string;
               bytes += 2 * entry.Key.Length + (text != null ? 2 * text.Length : 8);
               }
            return bytes;
            }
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
