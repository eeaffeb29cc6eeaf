/*
 * Exposes a native graph section as a calculator and curve-fit parameter container. Plot
 * management and all setters forward to Module1, while most fit-setting getters read the structure
 * returned by Module1.GetGraphFitSettings directly at fixed byte offsets, so getters and setters
 * take different routes to the same settings. Parameter formula roles are translated between the
 * managed ParameterFormulaRole and native FormulaRole enums, and each direction handles unknown
 * values differently. The calculator part lives 204 bytes into the native section, and the change
 * and circular flags are bytes within it.
 */
using std;
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public partial class GraphSection : FormulaGraphSectionBase, ICalculator, ICurveFitParameterContainer
    {
        public unsafe GraphSection(SampleModel.CGraphSection* inGraphSection)
            : base(inGraphSection)
        {
        }

        /// <summary>
        /// Each call creates a new Plot wrapper for the pointer Module1.AddGraphPlotDefault
        /// returns.
        /// </summary>
        public unsafe Plot AddPlot()
        {
            return new Plot(Module1.AddGraphPlotDefault(this.mModelObject));
        }

        public unsafe void DeletePlots()
        {
            Module1.ResetGraphPlots(this.mModelObject);
        }

        /// <summary>
        /// Reads two 32-bit values at bytes 4 and 8 of the fit settings and divides their
        /// difference by 32 with a right shift of 5. For example, 1000 and 1096 give (1096 - 1000)
        /// &gt;&gt; 5 = 96 / 32 = 3 parameters. Subtraction binds tighter than the shift, so the
        /// difference is taken first.
        /// </summary>
        public unsafe uint GetNumberOfParameters()
        {
            std.SizedVector* ptr = (std.SizedVector*)((byte*)Module1.GetGraphFitSettings(this.mModelObject) + 4);
            return (uint)(*(int*)((byte*)ptr + 4) - *(int*)ptr >> 5);
        }

        public unsafe uint GetNumPlots()
        {
            return Module1.GetGraphPlotCount(this.mModelObject);
        }

        /// <summary>
        /// The first 32-bit value of the fit settings is cast straight to FitModel, so a native
        /// value maps to the managed member with the same number.
        /// </summary>
        public virtual unsafe FitModel GetFitModel()
        {
            return (FitModel)(*(int*)Module1.GetGraphFitSettings(this.mModelObject));
        }

        /// <summary>
        /// The setter goes through Module1.SetGraphFitModel instead, casting the managed value back
        /// by number.
        /// </summary>
        public virtual unsafe void SetFitModel(FitModel inFitModel)
        {
            Module1.SetGraphFitModel(this.mModelObject, (CurveFitModel.FitModel)inFitModel);
        }

        public virtual string GetFormulaFunctionName()
        {
            return "";
        }

        public virtual void SetFormulaFunctionName(string name)
        {
        }

        public unsafe void ValidateConfidenceIntervalMethod()
        {
            Module1.ClearGraphSection(this.mModelObject);
        }

        /// <summary>
        /// Native None, Fixed and Seed map to the managed roles of the same name, and any other
        /// native value also yields None.
        /// </summary>
        public virtual unsafe ParameterFormulaRole GetParameterFormulaRole(uint parameterIndex)
        {
            SampleModel.ParameterSettings.FormulaRole parameterRole = Module1.GetGraphFormulaRole(this.mModelObject, parameterIndex);
            ParameterFormulaRole result;
            if (parameterRole != SampleModel.ParameterSettings.FormulaRole.None)
            {
                if (parameterRole != SampleModel.ParameterSettings.FormulaRole.Fixed)
                {
                    if (parameterRole == SampleModel.ParameterSettings.FormulaRole.Seed)
                    {
                        result = ParameterFormulaRole.Seed;
                    }
                    else
                    {
                        result = ParameterFormulaRole.None;
                    }
                }
                else
                {
                    result = ParameterFormulaRole.Fixed;
                }
            }
            else
            {
                result = ParameterFormulaRole.None;
            }
            return result;
        }

        /// <summary>
        /// Reverse mapping: None, Fixed and Seed each set the matching native role, while any other
        /// managed value returns without calling Module1, so this method leaves the role unchanged.
        /// </summary>
        public virtual unsafe void SetParameterFormulaRole(uint parameterIndex, ParameterFormulaRole role)
        {
            ParameterFormulaRole parameterFormulaRole = role;

            if (parameterFormulaRole != ParameterFormulaRole.None)
            {
                if (parameterFormulaRole == ParameterFormulaRole.Fixed)
                {
                    Module1.SetGraphFormulaRole(this.mModelObject, parameterIndex, SampleModel.ParameterSettings.FormulaRole.Fixed);
                    return;
                }
                if (parameterFormulaRole != ParameterFormulaRole.Seed)
                {
                    return;
                }
                Module1.SetGraphFormulaRole(this.mModelObject, parameterIndex, SampleModel.ParameterSettings.FormulaRole.Seed);
                return;
            }
            else
            {
                Module1.SetGraphFormulaRole(this.mModelObject, parameterIndex, SampleModel.ParameterSettings.FormulaRole.None);
                return;
            }
        }

        /// <summary>
        /// Applies to the section as a whole, since no parameter index is passed. Roles other than
        /// the three known ones return false without calling Module1.
        /// </summary>
        public virtual unsafe bool FitParameterRoleApplicable(ParameterFormulaRole role)
        {
            switch (role)
            {
                case ParameterFormulaRole.None:
                    return Module1.HasGraphFormulaRole(this.mModelObject, SampleModel.ParameterSettings.FormulaRole.None);
                case ParameterFormulaRole.Fixed:
                    return Module1.HasGraphFormulaRole(this.mModelObject, SampleModel.ParameterSettings.FormulaRole.Fixed);
                case ParameterFormulaRole.Seed:
                    return Module1.HasGraphFormulaRole(this.mModelObject, SampleModel.ParameterSettings.FormulaRole.Seed);
            }
            return false;
        }

        public virtual unsafe void SetCalculateConfidenceInterval(uint parameterIndex, bool calculateConfidenceInterval)
        {
            Module1.SetGraphItemVisible(this.mModelObject, parameterIndex, calculateConfidenceInterval);
        }

        /// <summary>
        /// Byte 40 of the fit settings; any nonzero value reads as true.
        /// </summary>
        public unsafe bool GetPerformGlobalFit()
        {
            return *((byte*)Module1.GetGraphFitSettings(this.mModelObject) + 40) != 0;
        }

        public unsafe void SetPerformGlobalFit(bool performGlobalFit)
        {
            Module1.SetGraphLocked(this.mModelObject, performGlobalFit);
        }

        public unsafe uint GetPLAReferencePlotIndex()
        {
            return *(uint*)((byte*)Module1.GetGraphFitSettings(this.mModelObject) + 44);
        }

        public unsafe void SetPLAReferencePlotIndex(uint plotIndex)
        {
            Module1.SetGraphIndex(this.mModelObject, plotIndex);
        }

        /// <summary>
        /// Value at byte 48, read directly as the managed ConfidenceIntervalMethod.
        /// </summary>
        public unsafe ConfidenceIntervalMethod GetConfidenceIntervalMethod()
        {
            return *(ConfidenceIntervalMethod*)((byte*)Module1.GetGraphFitSettings(this.mModelObject) + 48);
        }

        public unsafe void SetConfidenceIntervalMethod(ConfidenceIntervalMethod method)
        {
            Module1.SetGraphConfidenceMethod(this.mModelObject, (SampleModel.ConfidenceIntervalMethod)method);
        }

        public unsafe double GetConfidenceIntervalSignificance()
        {
            return (double)(*(double*)((byte*)Module1.GetGraphFitSettings(this.mModelObject) + 56));
        }

        public unsafe void SetConfidenceIntervalSignificance(double significance)
        {
            Module1.SetGraphScale(this.mModelObject, significance);
        }

        /// <summary>
        /// Bytes 64 and 65 hold two separate flags; this getter reads 64 and the next one reads 65.
        /// </summary>
        public unsafe bool GetCalculateRelativePotencyConfidenceIntervals()
        {
            return *((byte*)Module1.GetGraphFitSettings(this.mModelObject) + 64) != 0;
        }

        public unsafe void SetCalculateRelativePotencyConfidenceIntervals(bool calculateConfidenceInterval)
        {
            Module1.SetGraphEnabled(this.mModelObject, calculateConfidenceInterval);
        }

        public unsafe bool GetCalculateParameterDependencies()
        {
            return *((byte*)Module1.GetGraphFitSettings(this.mModelObject) + 65) != 0;
        }

        public unsafe void SetCalculateParameterDependencies(bool calculateParameterDependencies)
        {
            Module1.SetGraphVisible(this.mModelObject, calculateParameterDependencies);
        }

        /// <summary>
        /// The array is built by Module1.dve from the range Module1.GetGraphValueRange returns.
        /// </summary>
        public virtual unsafe ParameterData[] GetParameterResults()
        {
            return Module1.dve(Module1.GetGraphValueRange(this.mModelObject));
        }

        public unsafe double GetCorrCoeffSqd()
        {
            return (double)Module1.GetGraphScale(this.mModelObject);
        }

        /// <summary>
        /// The calculator begins 204 bytes into the native section; a null section gives a null
        /// calculator, not the address 204.
        /// </summary>
        public virtual unsafe SampleModel.CCalculator* GetCalculator()
        {
            SampleModel.CGraphSection* ptr = this.mModelObject;
            return (SampleModel.CCalculator*)((ptr != null) ? ((byte*)ptr + 204) : null);
        }

        /// <summary>
        /// Byte 210 is offset 6 from the calculator at 204, the same relative offset FormulaColumn
        /// uses. Unlike GetCalculator there is no null check, so mModelObject must be set.
        /// </summary>
        public virtual unsafe bool CalculationChanged()
        {
            return *((byte*)this.mModelObject + 210) != 0;
        }

        public virtual unsafe void ClearCalculationChanged()
        {
            *(sbyte*)((byte*)this.mModelObject + 210) = 0;
        }

        /// <summary>
        /// Byte 209 is 204 + 5, matching FormulaColumn's circular flag at offset 5 from its
        /// calculator.
        /// </summary>
        public virtual unsafe bool IsCircular()
        {
            return *((byte*)this.mModelObject + 209) != 0;
        }
    }
}
