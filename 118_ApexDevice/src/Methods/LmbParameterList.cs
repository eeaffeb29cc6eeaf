/*
 * Appends bandwidth parameters to a method's parameter list and the matching bandwidth indexes to
 * its filter command, choosing by the method's MeasureTech. Excitation choices are 9 and 15 and
 * emission choices 15 and 25 unless a subclass overrides them. The instance remembers the pair it
 * last created and keeps BandwithSumRoundedTo5Nm, their sum rounded up to a multiple of 5, current
 * through change handlers.
 */
using static Nordanix.ResourceReader.Resources;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using System;

namespace Apex.Device.Methods
{
    public class LmbParameterList
    {
        private MethodParameter mExBandwidth;
        private MethodParameter mEmBandwidth;
        /// <summary>
        /// Resets the remembered pair and sum first. Absorbance returns the list unchanged. The
        /// luminescence types, AlphaScreen and dual fluorescence get only an emission bandwidth
        /// that is not remembered, so the sum stays 0. Every other technique gets both bandwidths,
        /// with the sum computed immediately.
        /// </summary>
        public MethodParameter[] CreateParametersList(IDetectMethod methodV2)
        {
            mEmBandwidth = mExBandwidth = null;
            BandwithSumRoundedTo5Nm = 0;
            switch (methodV2.MeasTech)
            {
                case MeasureTech.Absorbance:
                    {
                        return methodV2.Parameters;
                    }
                case MeasureTech.LuminescenceGlow:
                case MeasureTech.AlphaScreen:
                case MeasureTech.Luminescence:
                case MeasureTech.LuminescenceFlash:
                case MeasureTech.FluorescenceIntensityDual:
                    {
                        return CreateParametersList(methodV2.Parameters, GetEmBandWithParam());
                    }
                default:
                    {
                        mExBandwidth = GetExBandWithParam();
                        mExBandwidth.OnChange += BandWidthChanged;
                        mEmBandwidth = GetEmBandWithParam();
                        mEmBandwidth.OnChange += BandWidthChanged;
                        BandWidthChanged();
                        return CreateParametersList(methodV2.Parameters, mExBandwidth, mEmBandwidth);
                    }
            }
        }

        /// <summary>
        /// Absorbance adds the index of a freshly built excitation parameter's default.
        /// Luminescence types add the emission index unless the method is an IFluidInjection, and
        /// AlphaScreen adds nothing. Other techniques add the excitation index plus one and the
        /// emission index; during a scan with several excitation and emission points they instead
        /// add ExBandwithValues.Length and EmBandwithValues.Length - 1, which is 2 and 1 with the
        /// defaults.
        /// </summary>
        public string AddBandwithParametersToFiltersCommand(string filtersCommand, IDetectMethod methodV2, ITunableWL tunable)
        {
            switch (methodV2.MeasTech)
            {
                case MeasureTech.Absorbance:
                    return string.Format("{0} {1}", filtersCommand, GetIndexOfValue(ExBandwithValues, GetExBandWithParam()));
                case MeasureTech.LuminescenceGlow:
                case MeasureTech.Luminescence:
                case MeasureTech.LuminescenceFlash:
                    {
                        if (methodV2 is IFluidInjection)
                            return filtersCommand;
                        return string.Format("{0} {1}", filtersCommand, GetIndexOfValue(EmBandwithValues, tunable.EmissionBandwidth));
                    }
                case MeasureTech.AlphaScreen:
                    return filtersCommand;
                default:
                    return string.Format("{0} {1} {2}", filtersCommand,
                        IsWavelengthOptimization(methodV2, tunable) ? ExBandwithValues.Length : GetIndexOfValue(ExBandwithValues, tunable.ExcitationBandwidth) + 1,
                        IsWavelengthOptimization(methodV2, tunable) ? EmBandwithValues.Length - 1 : GetIndexOfValue(EmBandwithValues, tunable.EmissionBandwidth));
            }
        }

        private static bool IsWavelengthOptimization(IDetectMethod methodV2, ITunableWL tunable)
        {
            if (methodV2.MeasType != MeasureTypes.WavelengthScan)
                return false;

            return tunable.EmissionPoints.Length > 1 && tunable.ExcitationPoints.Length > 1;
        }

        /// <summary>
        /// A null parameter or a value absent from the choices maps to index 0. Array.IndexOf
        /// compares with Equals, so a value of a different boxed numeric type than the choices is
        /// not found.
        /// </summary>
        private static int GetIndexOfValue(object[] array, MethodParameter parameter)
        {
            if (parameter == null)
                return 0;
            int pos = Array.IndexOf(array, parameter.Value);
            if (pos == -1)
                return 0;
            return pos;
        }

        /// <summary>
        /// Copies the old list and then the additions in order, so the added parameters always end
        /// up last.
        /// </summary>
        protected MethodParameter[] CreateParametersList(MethodParameter[] oldList, params MethodParameter[] paramsToAdd)
        {
            var result = new MethodParameter[oldList.Length + paramsToAdd.Length];
            oldList.CopyTo(result, 0);
            int pos = oldList.Length;
            foreach (var parameter in paramsToAdd)
            {
                result[pos++] = parameter;
            }
            return result;
        }

        /// <summary>
        /// 9 and 15 are the first choices of the default lists; with an empty list the default
        /// becomes 0.
        /// </summary>
        public MethodParameter GetExBandWithParam()
        {
            return new MethodParameter("ExBandWidth", Text.GetText("ExBandWidth"), ExBandwithValues.Length > 0 ? 9 : 0, ExBandwithValues);
        }
        public MethodParameter GetEmBandWithParam()
        {
            return new MethodParameter("EmBandWidth", Text.GetText("EmBandWidth"), EmBandwithValues.Length > 0 ? 15 : 0, EmBandwithValues);
        }

        public int BandwithSumRoundedTo5Nm { get; set; }
        protected virtual object[] ExBandwithValues
        {
            get { return new object[] { 9, 15 }; }
        }

        protected virtual object[] EmBandwithValues
        {
            get { return new object[] { 15, 25 }; }
        }

        /// <summary>
        /// Rounds the sum up to the next multiple of 5: 9 + 15 = 24 gives 25, while 15 + 25 = 40
        /// stays 40.
        /// </summary>
        private void BandWidthChanged()
        {
            if (mExBandwidth != null && mEmBandwidth != null)
            {
                var sum = (int)mExBandwidth + (int)mEmBandwidth;
                var test = sum / 5.0;
                BandwithSumRoundedTo5Nm = (int)(Math.Ceiling(test)) * 5;
            }
            else
                BandwithSumRoundedTo5Nm = 0;
        }
    }
}
