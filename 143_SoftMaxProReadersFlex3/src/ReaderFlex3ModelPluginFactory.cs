using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.PluginFramework;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReadersFlex3.Properties;

namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// Implements the ReaderFlex3ModelPluginFactory class
    /// </summary>
    [PluginAttribute(Category = "SoftMaxPro.ReaderModelPlugin")]
    public static class ReaderFlex3ModelPluginFactory
    {
        /// <summary>
		/// This field AllSpectras is used to store the list of instrument descriptor builders
		/// </summary>
		private static readonly List<DescriptorBuilder> AllSpectras = new DescriptorBuilder[]
		{
			new DescriptorBuilder(                
				new InstrumentDescription(
				"Flexstation III", 
				Resources.FlexStation3, 
				"Flexstation"), 
				() => new Flex3Model()),           
		}.ToList();

        /// <summary>
		/// Creates and returns the Flex Model object.
		/// </summary>
		/// <returns>Flex V3 model object</returns>
		[PluginFactoryAttribute(Metadata = "SoftMaxProPlugin")]
        public static IReaderModelPlugin Activator()
        {
            // Build up from descriptors
			return new ReaderModelPlugin(AllSpectras);
        }
    }
}
