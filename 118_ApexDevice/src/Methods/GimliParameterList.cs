/*
 * Returns empty excitation and emission bandwidth value arrays instead of the inherited ones.
 */
namespace Apex.Device.Methods
{
    public class GimliParameterList : LmbParameterList
    {
        protected override object[] EmBandwithValues { get { return new object[0]; } }
        protected override object[] ExBandwithValues { get { return new object[0]; } }
    }
}
