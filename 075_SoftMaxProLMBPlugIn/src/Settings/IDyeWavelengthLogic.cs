
/*
 * Names a dye and tests wavelengths, in nanometres, against its excitation and emission.
 */
namespace SoftMaxPro.LMBPlugIn.Settings
{
    internal  interface IDyeWavelengthLogic
    {
        string Name { get; }
        bool IsExcitationWavelength(double wavelengthNm);
        bool IsEmissionWavelength(double wavelengthNm);
     }

}
