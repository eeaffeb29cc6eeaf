namespace BelleRo.Utilities.Transforms {
   using BelleRo.Utilities.Parameters;

   /// <summary>
   /// Represents the parameters for the fixed-size "find blobs" transformation.
   /// </summary>
   public interface IFindBlobsTransformParameters : IFindBlobsTransformSizeParameters {
      /// <summary>Represents the value that the night must be above the background to be labeled as a blob</summary>
      ValueParameter<int> IntensityAboveBackground { get; }
   }
}
