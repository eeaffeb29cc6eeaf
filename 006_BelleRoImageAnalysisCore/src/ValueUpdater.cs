/*
 * Delegate type receiving a source parameter and a dependent parameter.
 */
#region Using Directives

using BelleRo.Utilities.Parameters;

#endregion

namespace BelleRo.ImageAnalysis.Core
{
    public delegate void ValueUpdater(ParameterBase sourceParameter,
        ParameterBase dependentParameter);
}
