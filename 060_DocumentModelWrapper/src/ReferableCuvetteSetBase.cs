/*
 * Adds no members; it passes the native cuvette-set pointer through to FormulaEnabledObject
 * unchanged.
 */
namespace DocumentModelWrapper
{
    public unsafe class ReferableCuvetteSetBase : FormulaEnabledObject, IReferable
    {
        public ReferableCuvetteSetBase(SampleModel.CCuvetteSetSection* inModelObject) : base(inModelObject)
        {
        }
    }
}
