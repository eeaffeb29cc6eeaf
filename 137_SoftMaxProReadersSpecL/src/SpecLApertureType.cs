namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    ///  Indicates what type of aperture the instrument has
    /// </summary>
    public enum SpecLApertureType
    {
        /// <summary>
        /// Unknown type.
        /// </summary>
        LumiAperUnknown = 0,
        /// <summary>
        /// 96 well aperture.
        /// </summary>
        LumiAper96 = 1,
        /// <summary>
        /// 384 well aperture.
        /// </summary>
        LumiAper384 = 2,
        /// <summary>
        /// Both type of aperture.
        /// </summary>
        LumiAperBoth = LumiAper96 + LumiAper384
    }
}
