using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;

namespace Apex.Device.Cartridges {

   /// <summary>
   /// Cartridge description: compatibility checks, filter sets, names, channel layout and custom
   /// parameters.
   /// </summary>
   public interface ICartridge
   {

      /// <summary>
      /// Returns true when this labware is compatible with the instrument represented by the Instrument Identity
      /// </summary>
      /// <param name="instrumentIdentity"></param>
      /// <returns></returns>
      bool IsCompatibleWith(InstrumentIdentity instrumentIdentity);

      /// <summary>
      /// Returns true when this labware is compatible with the instrument represented by the Instrument Family and Version
      /// </summary>
      /// <param name="family"></param>
      /// <param name="version"></param>
      /// <returns></returns>
      bool IsCompatibleWith(InstrumentFamily family, InstrumentVersion version);

      #region --- Filter sets ---
      /// <summary>
      /// A list of all filter sets on this cartridge
      /// </summary>
      FilterSet[] FilterSets { get; }

      /// <summary>
      /// Looks up one of the FilterSets by name.
      /// </summary>
      FilterSet GetFilterSet(string name);

      /// <summary>
      /// Initialises the cartridge from a configuration string.
      /// </summary>
      void InitCartridge(string config);

      #endregion

      #region --- Names ---
      /// <summary>
      /// Full meaningful name of the cartridge e.g. LUM
      /// </summary>
      string LongCodedName { get; }

      /// <summary>
      /// Short name e.g. LU
      /// </summary>
      string ShortCodedName { get; }

      #endregion

      #region --- Layout of the cartridge ---

      /// <summary>
      /// Number of measurement channels (wells) on the cartridge
      /// </summary>
      int NrOfChannels { get; }

      /// <summary>
      /// Gets all plate formats that can be used on this instrument
      /// </summary>
      PlateFormats PlateFormats { get; }
      #endregion

      #region --- Metadata for custom parameter
      /// <summary>
      /// Gets the parameter for the cartridge by the given name.
      /// </summary>
      /// <param name="paramName">The name of the parameter needed</param>
      /// <returns>The method parameter</returns>
      MethodParameter GetCustomParameter(string paramName);

      /// <summary>
      /// Gets the maximum value for a custom parameter defined on the cartridge
      /// The value from the config is checked against the given maximum value
      /// and the smallest is returned. If the config value is 0 or not given it returns the
      /// given maximum
      /// </summary>
      /// <param name="paramName">the key (paramName)for the parameter</param>
      /// <param name="defaultValue">the maximum value</param>
      /// <returns></returns>
      double GetCustomParameterMaximum(string paramName, double defaultValue);
      #endregion

   }

}
