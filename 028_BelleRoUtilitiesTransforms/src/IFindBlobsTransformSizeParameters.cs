namespace BelleRo.Utilities.Transforms {
   using BelleRo.Utilities.Parameters;

   /// <summary>
   /// Represents the parameters for the variant of a "find blobs" transformation that takes user-defined size ranges for initial feature finding.
   /// </summary>
   public interface IFindBlobsTransformSizeParameters {
      /// <summary>Represents the minimum width of a blob.</summary>
      ValueParameter<double> MinBlobWidth { get; }

      /// <summary>Represents the maximum width of a blob.</summary>
      ValueParameter<double> MaxBlobWidth { get; }
   }
}
