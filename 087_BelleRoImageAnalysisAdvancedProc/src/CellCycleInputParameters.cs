using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.CellCycle;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class CellCycleInputParameters : InputParametersBase
    {
     	/// <summary>
     	/// The input images are kept so that loading from XML can re-apply availability. Index 1 is
     	/// the mitotic image and index 2 the apoptotic image.
     	/// </summary>
     	private readonly MultipleInputImageNames _inputImages;
		
		/// <summary>
        /// Gets the dna content feature.
        /// </summary>
        /// <value>The nucleus feature.</value>    
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId="Dna")]
        public FeatureDecorator DnaContentFeature
        {
            get; private set;
        }

		/// <summary>
		/// Gets the background method.
		/// </summary>
		/// <value>The background method.</value>
		public FixedEnumParameter<BackgroundMethod> BackgroundMethodUsed
    {
			get; private set;
		}

		/// <summary>
		/// Gets the gray levels.
		/// </summary>
		/// <value>The gray levels.</value>
		public ValueParameter<double> GrayLevels
		{
			get; private set;
		}
		
		/// <summary>
		/// Gets the classification intensity display name.
		/// </summary>
		/// <value>The classification intensity display name.</value>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public string ClassificationIntensityDisplayName
		 {
			 get {return UserStrings.ClassificationIntensityDisplayName;}
		 }
	
		/// <summary>
		/// Gets the G0/G1 cutoff parameter.
		/// </summary>
		/// <value>The G0/G1 cutoff.</value>
    	public ValueParameter<double> G0G1Cutoff
		{
			get; private set;
		}

		/// <summary>
		/// Gets the S/G2 cutoff parameter.
		/// </summary>
		/// <value>The S/G2 cutoff.</value>
		public ValueParameter<double> SG2Cutoff
		{
			get; private set;
		}
		
		/// <summary>
		/// Gets the mitotic classification display name.
		/// </summary>
		/// <value>The mitotic classification display name.</value>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public string MitoticClassificationDisplayName
		 {
			 get {return UserStrings.MitoticClassificationDisplayName;}
		 }
		
		/// <summary>
		/// Gets the mitotic method.
		/// </summary>
		/// <value>The mitotic method.</value>
		public FixedEnumParameter<MitoticMethodType> MitoticMethod
    	{
			get; private set;
		}

		/// <summary>
		/// Gets the mitotic cutoff intensity
		/// </summary>
		/// <value>The mitotic intensity.</value>
		public ValueParameter<double> MitoticIntensity
		{
			get; private set;
		}
		
		/// <summary>
		/// Gets the apoptotic feature.
		/// </summary>
		/// <value>The apoptotic feature.</value>
		public StainedFeatureDecorator ApoptoticFeature
    	{
			get; private set;
		}

		/// <summary>
		/// Gets the root algorithm type.
		/// </summary>
		/// <value>The root algorithm type.</value>
		public FixedEnumParameter<RootAlgorithm> RootAlgorithmType
		{
			get; private set;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="CellCycleInputParameters"/> class.
        /// </summary>
        /// <param name="inputImages">The input images used in the parameters.</param>
        public CellCycleInputParameters(MultipleInputImageNames inputImages)
        {
        	this._inputImages = inputImages;
            // The final argument is true here, unlike in angiogenesis, and changes how the
            // decorator is built. The widths are 5 to 30 pixels and the intensity is 100.
            DnaContentFeature = new FeatureDecorator(this, UserStrings.CellCycleDnaContentDisplayName,
                                            "cellCycleDnaContentMinimumWidth", 5, 
                                            "cellCycleDnaContentMaximumWidth", 30,
                                            "cellCycleDnaContentIntensity", 100,
                                            null, true);
            DnaContentFeature.ApproximateMinimumWidth.SetExtendedData("InputColumnNameAndId", "DNA Content Minimum Width");
            DnaContentFeature.ApproximateMaximumWidth.SetExtendedData("InputColumnNameAndId", "DNA Content Maximum Width");
            DnaContentFeature.Intensity.SetExtendedData("InputColumnNameAndId", "DNA Content Intensity Above Local Background");

			// The default of user-given gray levels makes the GrayLevels parameter editable at
			// first.
			BackgroundMethodUsed
                = FixedEnumParameter<BackgroundMethod>.Create(this, "cellCycleBackgroundMethodId", UserStrings.CellCycleBackgroundMethodDisplayName,
                                                              UserStrings.CellCycleBackgroundMethodDescription, (int)BackgroundMethod.UserGivenGrayLevels);
            BackgroundMethodUsed.SetIsPersistent(true);
            BackgroundMethodUsed.SetExtendedData("InputColumnNameAndId", "Background Subtraction");
			
			// A gray-level value of 0 by default means nothing is subtracted until the user sets
			// one.
			GrayLevels = ValueParameter<double>.Create(this, "cellCycleGrayLevels", UserStrings.CellCycleGrayLevelsDisplayName, UserStrings.CellCycleGrayLevelsDescription, 0);
            GrayLevels.SetIsPersistent(true);
            GrayLevels.SetExtendedData("InputColumnNameAndId", "Subtraction Intensity");
			
			// The defaults put the G0/G1 cutoff at 100, below the S/G2 cutoff of 200. Intensities
			// between them fall into S phase.
			G0G1Cutoff = ValueParameter<double>.Create(this, "cellCycleG0G1Cutoff", UserStrings.CellCycleG0G1CutoffDisplayName, UserStrings.CellCycleG0G1CutoffDescription, 100);
            G0G1Cutoff.SetIsPersistent(true);
            // The doubled slash is part of the column label as stored.
            G0G1Cutoff.SetExtendedData("InputColumnNameAndId", "G0//G1 Cutoff");
			
			SG2Cutoff = ValueParameter<double>.Create(this, "cellCycleSG2Cutoff", UserStrings.CellCycleSG2CutoffDisplayName, UserStrings.CellCycleSG2CutoffDescription, 200);
            SG2Cutoff.SetIsPersistent(true);
            SG2Cutoff.SetExtendedData("InputColumnNameAndId", "S Phase Cutoff");
			
			// Thresholding is the default mitotic method, so the mitotic stain image stays
			// unavailable unless staining is chosen.
			MitoticMethod
                = FixedEnumParameter<MitoticMethodType>.Create(this, "cellCycleMitoticMethod", UserStrings.CellCycleMitoticMethodDisplayName,
                                                              UserStrings.CellCycleMitoticMethodDescription, (int)MitoticMethodType.DnaAverageIntensity);
                        MitoticMethod.SetIsPersistent(true);
            MitoticMethod.SetExtendedData("InputColumnNameAndId", "Mitotic Detection Method");
			
			MitoticIntensity = ValueParameter<double>.Create(this, "cellCycleMitoticIntensity", UserStrings.CellCycleMitoticIntensityDisplayName, UserStrings.CellCycleMitoticIntensityDescription, 100);

			MitoticIntensity.SetIsPersistent(true);
			MitoticIntensity.SetExtendedData("InputColumnNameAndId", "Mitotic Intensity");
			
			// The apoptotic feature also carries stained-area and use flags. The use flag controls
			// whether the apoptotic image is available.
			ApoptoticFeature = new StainedFeatureDecorator(this, UserStrings.CellCycleApoptoticDisplayName,
                                            "cellCycleApoptoticMinimumWidth", 5,
                                            "cellCycleApoptoticMaximumWidth", 30,
                                            "cellCycleApoptoticIntensity", 100,
                                            "cellCycleApoptoticStainedArea",
                                            "cellCycleApoptoticUseFeature");
            ApoptoticFeature.ApproximateMinimumWidth.SetExtendedData("InputColumnNameAndId", "Apoptotic Minimum Width");
            ApoptoticFeature.ApproximateMaximumWidth.SetExtendedData("InputColumnNameAndId", "Apoptotic Maximum Width");
            ApoptoticFeature.Intensity.SetExtendedData("InputColumnNameAndId", "Apoptotic Intensity Above Local Background");
            ApoptoticFeature.StainedArea.SetExtendedData("InputColumnNameAndId", "Apoptotic Area Stained");
            ApoptoticFeature.UseFeature.SetExtendedData("InputColumnNameAndId", "Use Apoptotic Stain");
			
			// The Helmholtz-Whitney algorithm is the default. It is persisted as an int like the
			// other enums.
			RootAlgorithmType
                = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType", UserStrings.RootAlgorithmDisplayName,
                                                              UserStrings.RootAlgorithmDescription, (int)RootAlgorithm.HelmholtzWhitney);
            RootAlgorithmType.SetIsPersistent(true);
            RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");	
        }

		/// <summary>
		/// Loads parameters from an XML element.
		/// </summary>
		/// <param name="xmlElement">The XML element to load parameters from.</param>
		public override void FromXml(XElement xmlElement)
		{
			// Loading values through the base class does not fire change handlers, so the
			// dependent enable and availability states are re-derived below. Without this, loaded
			// settings would show stale editability.
			base.FromXml(xmlElement);
            DnaContentFeature.RefreshEnableState();
            ApoptoticFeature.RefreshEnableState();
            // The fixed indices mean the image list must keep the mitotic image at position 1 and
            // the apoptotic image at position 2.
            HandleMitoticMethodChange(MitoticMethod, _inputImages[1]);
            HandleApoptoticUseChange(ApoptoticFeature.UseFeature, _inputImages[2]);
            HandleBackgroundMethodChange(BackgroundMethodUsed, GrayLevels);
		}

		/// <summary>
		/// Handles the mitotic method change.
		/// </summary>
		/// <param name="sourceParameter">The source parameter.</param>
		/// <param name="image">The image.</param>
    	public static void HandleMitoticMethodChange(ParameterBase sourceParameter, ParameterBase image)
		{
			// A parameter of another type is ignored silently.
			FixedEnumParameter<MitoticMethodType> parameter = sourceParameter as FixedEnumParameter<MitoticMethodType>;
			if(parameter != null) {
				// Only the mitotic-specific staining method needs the extra image, so every other
				// method hides it.
				bool isStainedMethod = (parameter.EnumValue == MitoticMethodType.MitoticSpecificStaining);
				image.SetIsModifiable(isStainedMethod);
				image.SetIsAvailable(isStainedMethod);
			}
		}

    	/// <summary>
    	/// Handles the apoptotic use change.
    	/// </summary>
    	/// <param name="sourceParameter">The source parameter.</param>
    	/// <param name="image">The image.</param>
    	public static void HandleApoptoticUseChange(ParameterBase sourceParameter, ParameterBase image)
    	{
    		// The use flag turns the apoptotic image on and off. Any non-bool parameter leaves it
    		// unchanged.
    		ValueParameter<bool> parameter = sourceParameter as ValueParameter<bool>;
    		if (parameter != null)
    		{
    			bool isModifiable = parameter.GetValue();
    			image.SetIsModifiable(isModifiable);
    			image.SetIsAvailable(isModifiable);
    		}
    	}

    	/// <summary>
    	/// Handles the background method change.
    	/// </summary>
    	/// <param name="sourceParameter">The source parameter.</param>
    	/// <param name="parameter">The parameter.</param>
    	public static void HandleBackgroundMethodChange(ParameterBase sourceParameter, ParameterBase parameter)
    	{
    		// Only editability changes here. The gray-level value is kept while disabled and may
    		// still be used later.
    		FixedEnumParameter<BackgroundMethod> enumParameter = sourceParameter as FixedEnumParameter<BackgroundMethod>;
            if (enumParameter != null)
            {
                parameter.SetIsModifiable(enumParameter.EnumValue == BackgroundMethod.UserGivenGrayLevels);
            }

        }
    }
}
