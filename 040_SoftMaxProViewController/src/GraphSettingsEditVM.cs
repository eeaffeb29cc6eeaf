/*
 * View model behind the graph settings pane, editing one GraphSection in place and reading or
 * writing most fit settings straight through its ModelGraphSection. The global-fit flag selects
 * between two paths: with a global fit, the curve fit and parameters come from the section,
 * otherwise from SelectedIndependentPlot. Changing that flag rebuilds the curve fit combo list,
 * because the offered options depend on it. Setters that change the fit, and Validate, share
 * mParameterValidationLock so a validation pass never runs while a fit change is half applied.
 * Each setter raises change notices for every derived property it affects.
 */
namespace SoftMaxPro.ViewController
{
	#region using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.FormulaEditor.ViewModel;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections;

#endregion using directives
	/// <summary>
	/// VM for Graph Settings in the right side pane
	/// </summary>
	public class GraphSettingsEditVM : NotifyPropertyChanged, IDataErrorInfo
	{
		#region private fields

		private readonly GraphSection mGraphSection;
		private GraphPlotVM mSelectedIndependentPlot;
		private System.Collections.ObjectModel.Collection<CurveFitOptionComboItem> mCurveFitComboItems = new System.Collections.ObjectModel.Collection<CurveFitOptionComboItem>();
		private bool mIsValid;
		private readonly object mParameterValidationLock = new object();
		/// <summary>
		/// Text shown in the confidence level box, kept separate from ConfidenceLevel so the user's
		/// own formatting is preserved.
		/// </summary>
		private string mConfidenceLevelString;

		#endregion

		public string ConfidenceLevelString
		{
			get { return mConfidenceLevelString; }
			set
			{
				double inputValue;

				// Input that does not parse under the current culture is dropped, leaving both the
				// text and the model unchanged. For example, "95,5" parses as 95.5 in a culture
				// that uses a comma decimal separator.
				if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out inputValue))
				{
					mConfidenceLevelString = value;
					ConfidenceLevel = inputValue;
				}
			}
		}
		#region constructors

		public GraphSettingsEditVM(GraphSection graphSection)
		{
			mGraphSection = graphSection;
			// With no plots, mSelectedIndependentPlot stays null.
			if (mGraphSection.Plots.Count() > 0)
			{
				mSelectedIndependentPlot = mGraphSection.Plots.First();
			}
			// The combo list must be filled before the first binding reads CurveFits.
			ResetCurveFitOptions();
			// The pattern drops trailing zeros, so 95 shows as "95" and 95.5 as "95.5".
			mConfidenceLevelString = ConfidenceLevel.ToString(@"0.########", CultureInfo.CurrentCulture);
		}

		#endregion constructors

		public GraphSection OriginalGraphSection
		{
			get;
			set;
		}

		#region public properties

		public bool IsValid
		{
			get { return mIsValid; }
		}

		public GraphSection EditedGraphSection
		{
			get { return mGraphSection; }
		}

		public System.Collections.Generic.IEnumerable<GraphPlotVM> Plots
		{
			get { return mGraphSection.Plots.ToArray(); }
		}

		/// <summary>
		/// The plots offered in the reference plot combobox
		/// </summary>
		public System.Collections.Generic.IEnumerable<GraphPlotVM> ReferencePlots
		{
			get { return mGraphSection.Plots.ToArray(); }
		}

		public string GraphFormulaUri
		{
			get { return GraphUtility.GetFitEquationImage(SelectedCurveFit.Option); }
		}

		public GraphPlotVM SelectedIndependentPlot
		{
			get { return mSelectedIndependentPlot; }
			set
			{
				// A new plot changes everything read through SelectedIndependentPlot, so each
				// dependent property is re-announced.
				mSelectedIndependentPlot = value;
				OnPropertyChanged("SelectedIndependentPlot");
				OnPropertyChanged("SelectedCurveFit");
				OnPropertyChanged("CurveFitParameters");
				OnPropertyChanged("SelectedPlotIsWeightingFormula");
				OnPropertyChanged("SelectedPlotWeightsAreInverseVariances");
				OnPropertyChanged("GraphFormulaUri");
				OnPropertyChanged("IsParameterPaneEnabled");
				OnPropertyChanged("IsGlobalFitApplicable");
			}
		}

		public GraphPlotVM SelectedReferencePlotForGlobalFit
		{
			// The model stores the reference plot as an unsigned index into Plots.
			get { return mGraphSection.Plots.ElementAt((int)mGraphSection.ModelGraphSection.GetPLAReferencePlotIndex()); }
			set
			{
				var index = mGraphSection.Plots.ToList().IndexOf(value);
				// Plots not in the section, including null, are ignored.
				if (index < 0)
					return;

				mGraphSection.ModelGraphSection.SetPLAReferencePlotIndex((uint)index);
				OnPropertyChanged("SelectedReferencePlotForGlobalFit");
			}
		}

		public bool IsGlobalFitApplicable
		{
			get
			{
				// The listed fit models return false, so global fitting is not offered for them.
				switch (SelectedCurveFit.Option)
				{
					case DocumentModelWrapper.FitModel.Polynomial:
					case DocumentModelWrapper.FitModel.PolyN:
					case DocumentModelWrapper.FitModel.BiPhasicExponential:
					case DocumentModelWrapper.FitModel.FourPLCOneOverY:
					case DocumentModelWrapper.FitModel.SpectraMaxBiPhasicExponential: return false;
					default: return true;
				}
			}
		}

		public bool IsGlobalFit
		{
			get { return mGraphSection.ModelGraphSection.GetPerformGlobalFit(); }
			set
			{
				// IsGlobalFit and IsIndependentFits are two views of one model flag, so each
				// setter raises both notices.
				if (mGraphSection.ModelGraphSection.GetPerformGlobalFit() == value)
					return;

				lock (mParameterValidationLock)
				{
					mGraphSection.ModelGraphSection.SetPerformGlobalFit(value);
					OnPropertyChanged("IsIndependentFits");
					OnPropertyChanged("IsGlobalFit");
					// The offered fit options depend on IsGlobalFit, so the list is rebuilt after
					// the flag is written.
					ResetCurveFitOptions();
					OnPropertyChanged("SelectedCurveFit");
					OnPropertyChanged("CurveFitParameters");
					OnPropertyChanged("GraphFormulaUri");
				}
			}
		}

		public bool IsIndependentFits
		{
			get { return !mGraphSection.ModelGraphSection.GetPerformGlobalFit(); }
			set
			{
				if (mGraphSection.ModelGraphSection.GetPerformGlobalFit() == !value)
					return;

				lock (mParameterValidationLock)
				{
					mGraphSection.ModelGraphSection.SetPerformGlobalFit(!value);
					OnPropertyChanged("IsIndependentFits");
					OnPropertyChanged("IsGlobalFit");
					ResetCurveFitOptions();
					OnPropertyChanged("SelectedCurveFit");
					OnPropertyChanged("CurveFitParameters");
					OnPropertyChanged("GraphFormulaUri");
				}
			}
		}

		public bool IsParameterPaneEnabled
		{
			get
			{
				// The parameter pane is disabled for the listed fit models.
				switch (SelectedCurveFit.Option)
				{
					case DocumentModelWrapper.FitModel.Linear:
					case DocumentModelWrapper.FitModel.BiPhasicExponential:
					case DocumentModelWrapper.FitModel.Polynomial:
					case DocumentModelWrapper.FitModel.PolyN: return false;
					default: return true;
				}
			}
		}

		public Collection<CurveFitOptionComboItem> CurveFits
		{
			get { return mCurveFitComboItems; }
		}

		public Collection<CurveFitConfidenceIntervalMethodComboItem> ConfidenceIntervalMethods
		{
			get
			{
				// A new collection is built on each read, in the order Asymptotic, ProfileF,
				// optional ProfileChiSqd, then None. Raising ConfidenceIntervalMethods therefore
				// gives bindings a list that reflects the current weighting.
				var result = new Collection<CurveFitConfidenceIntervalMethodComboItem>
				{
					new CurveFitConfidenceIntervalMethodComboItem { IntervalMethod = DocumentModelWrapper.ConfidenceIntervalMethod.Asymptotic },
					new CurveFitConfidenceIntervalMethodComboItem { IntervalMethod = DocumentModelWrapper.ConfidenceIntervalMethod.ProfileF }
				};

				if (IncludeProfileChiSqd())
					result.Add(new CurveFitConfidenceIntervalMethodComboItem { IntervalMethod = DocumentModelWrapper.ConfidenceIntervalMethod.ProfileChiSqd });

				result.Add(new CurveFitConfidenceIntervalMethodComboItem { IntervalMethod = DocumentModelWrapper.ConfidenceIntervalMethod.None });

				return result;
			}
		}

		/// <summary>
		/// Returns false as soon as any plot is null or is not weighted with inverse variances. An
		/// empty plot list returns true.
		/// </summary>
		private bool IncludeProfileChiSqd()
		{
			//Each plot that has all of the weights as inverse variances
			foreach (var plot in Plots)
			{
				if (plot == null || !plot.IsWeightedWithInverseVariances())
					return false;
			}
			return true;
		}

		public CurveFitOptionComboItem SelectedCurveFit
		{
			get
			{
				// In global mode the section's own choice applies; otherwise the item is looked up
				// from the selected plot's model and id.
				if (IsGlobalFit)
					return mGraphSection.SelectedCurveFit;

				return mGraphSection.GetCurveFitOptionComboItem(SelectedIndependentPlot.FitModel, SelectedIndependentPlot.CurveFitId);
			}
			set
			{
				lock (mParameterValidationLock)
				{
					// A null selection, such as one a combo box sends while its list is replaced,
					// is ignored.
					if (value == null)
						return;

					if (IsGlobalFit)
					{
						mGraphSection.SelectedCurveFit = value;
					}
					else
					{
						// The plot's model and id are both assigned before its parameters are
						// refreshed from the settings.
						SelectedIndependentPlot.FitModel = value.Option;
						SelectedIndependentPlot.CurveFitId = value.Id;
						SelectedIndependentPlot.UpdateCurveFitParametersFromSettings();
					}

					OnPropertyChanged("IsParameterPaneEnabled");
					OnPropertyChanged("SelectedCurveFit");
					OnPropertyChanged("CurveFitParameters");
					OnPropertyChanged(() => GraphFormulaUri);
					OnPropertyChanged("IsGlobalFitApplicable");
				}
			}
		}

		public CurveFitConfidenceIntervalMethodComboItem SelectedConfidenceIntervalMethod
		{
			get
			{
				// A new item wrapping the model's current method is returned on each read.
				return new CurveFitConfidenceIntervalMethodComboItem { IntervalMethod = mGraphSection.ModelGraphSection.GetConfidenceIntervalMethod() };
			}
			set
			{
				mGraphSection.ModelGraphSection.SetConfidenceIntervalMethod(value.IntervalMethod);
				OnPropertyChanged("SelectedConfidenceIntervalMethod");
			}
		}

		public bool SelectedPlotIsWeightingFormula
		{
			get { return SelectedIndependentPlot.IsWeightingFormula; }
			set
			{
				SelectedIndependentPlot.IsWeightingFormula = value;
				OnPropertyChanged("SelectedPlotIsWeightingFormula");
				OnPropertyChanged("ConfidenceIntervalMethods");
			}
		}

		public bool SelectedPlotWeightsAreInverseVariances
		{
			get { return SelectedIndependentPlot.WeightsAreInverseVariances; }
			set
			{
				SelectedIndependentPlot.WeightsAreInverseVariances = value;
				// Changing this flag can add or remove ProfileChiSqd from the method list.
				OnPropertyChanged("ConfidenceIntervalMethods");
			}
		}
		#region Model stuffs

		public bool IsRelativePotencyConfidenceInterval
		{
			get { return mGraphSection.ModelGraphSection.GetCalculateRelativePotencyConfidenceIntervals(); }
			set { if (mGraphSection.ModelGraphSection.GetCalculateRelativePotencyConfidenceIntervals() != value) { mGraphSection.ModelGraphSection.SetCalculateRelativePotencyConfidenceIntervals(value); OnPropertyChanged("IsRelativePotencyConfidenceInterval"); } }
		}

		public double ConfidenceLevel
		{
			// The model stores a significance, and the view shows a percentage. For example, a
			// significance of 0.05 reads as 100 * (1 - 0.05) = 95.
			get { return 100 * (1 - mGraphSection.ModelGraphSection.GetConfidenceIntervalSignificance()); }
			set
			{
				// A level of 99 is stored as 1 - 99 / 100 = 0.01.
				mGraphSection.ModelGraphSection.SetConfidenceIntervalSignificance(1 - (value / 100.0));
				OnPropertyChanged("ConfidenceLevel");
			}
		}

		public bool IsCalculateParameterDependencies
		{
			get { return mGraphSection.ModelGraphSection.GetCalculateParameterDependencies(); }
			set { if (mGraphSection.ModelGraphSection.GetCalculateParameterDependencies() != value) { mGraphSection.ModelGraphSection.SetCalculateParameterDependencies(value); OnPropertyChanged("IsCalculateParameterDependencies"); } }
		}

		public bool CalculateConfidenceBand
		{
			get { return mGraphSection.GetCalculateConfidenceBand(); }
			set { if (mGraphSection.GetCalculateConfidenceBand() != value) { mGraphSection.SetCalculateConfidenceBand(value); OnPropertyChanged("CalculateConfidenceBand"); } }
		}

		public bool CalculatePredictionBand
		{
			get { return mGraphSection.GetCalculatePredictionBand(); }
			set { if (mGraphSection.GetCalculatePredictionBand() != value) { mGraphSection.SetCalculatePredictionBand(value); OnPropertyChanged("CalculatePredictionBand"); } }
		}

		public ObservableCollection<CurveFitParameter> CurveFitParameters
		{
			get
			{
				// The collection comes from the same source that SelectedCurveFit uses for the
				// current mode.
				if (IsGlobalFit)
					return mGraphSection.GlobalCurveFitParameters;

				return SelectedIndependentPlot.CurveFitParameters;
			}
		}

		#endregion

		public void ResetCurveFitOptions()
		{
			// A new collection replaces the old one, so CurveFits returns a different instance.
			// The notice below makes bindings pick up that instance.
			mCurveFitComboItems = new Collection<CurveFitOptionComboItem>();
			var options =
				new Collection<CurveFitOptionComboItem>(mGraphSection.FitOptionFactory.GetOptions(IsGlobalFit).ToList());
			foreach (var option in options) mCurveFitComboItems.Add(option);

			OnPropertyChanged("CurveFits");
		}

		public FormulaEditorViewModel EditCustomWeightingFormula()
		{
			// A weighting formula must evaluate to a unitless value.
			return CreateCustomFormulaEditorViewModel(SelectedIndependentPlot.WeightingFormula, ValueKind.Unitless);
		}

		public FormulaEditorViewModel EditCustomFixFormula(CurveFitParameter fitParameter)
		{
			string formulaString = string.Empty;

			formulaString = fitParameter.ParameterInputFormula;

			// A fix formula for a parameter is edited with the Independent value kind.
			return CreateCustomFormulaEditorViewModel(formulaString, ValueKind.Independent);
		}

		private FormulaEditorViewModel CreateCustomFormulaEditorViewModel(string formulaString, ValueKind requireType)
		{
			// The editor is set up to change only the formula, with name, description and comments
			// locked and the data display hidden.
			FormulaEditorViewModel formulaEditorViewModel = new FormulaEditorViewModel("", formulaString, false, requireType, null);
			formulaEditorViewModel.EnableIntellisense = true;
			formulaEditorViewModel.IsFormulaEditable = true;
			formulaEditorViewModel.IsDescriptionEditable = false;
			formulaEditorViewModel.IsCommentsEditable = false;
			formulaEditorViewModel.IsNameEditable = false;
			formulaEditorViewModel.Description = string.Empty;
			formulaEditorViewModel.Comments = string.Empty;
			formulaEditorViewModel.IsDataDisplayVisible = false;
			// Formulas typed in the editor resolve their references against the graph section's
			// model.
			formulaEditorViewModel.Referable = mGraphSection.ReferrableModelGraphSection;
			return formulaEditorViewModel;
		}

		public void CommitWeightingFormulaChanges(FormulaEditorViewModel formulaEditorViewModel)
		{
			// Only the weighting formula text is copied back; nothing else from the editor is
			// applied.
			SelectedIndependentPlot.WeightingFormula = formulaEditorViewModel.Formula;
		}
		#region IDataErrorInfo Members

		/// <summary>
		/// Both IDataErrorInfo members return empty strings, so bindings never see an error through
		/// them. Validity is reported through Validate and IsValid instead.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				return string.Empty;
			}
		}

		public string Error
		{
			get
			{
				return string.Empty;
			}
		}

		public void Validate()
		{
			// The lock is taken so a curve fit or mode change cannot interleave with the check.
			// IsValid is raised after the lock is released.
			mIsValid = true;
			lock (mParameterValidationLock)
			{
				if (IsGlobalFit)
					mIsValid = HasValidCurveFitParameters(EditedGraphSection.GlobalCurveFitParameters);
				else
					mIsValid = HasValidPlots();
			}
			OnPropertyChanged("IsValid");
		}

		private bool HasValidPlots()
		{
			// All stops at the first plot whose Validate returns false, so later plots are not
			// validated in that pass. An empty plot list counts as valid.
			return Plots.All(plotVm => plotVm.Validate());
		}
		#endregion

		/// <summary>
		/// True for an empty collection; otherwise evaluation stops at the first invalid parameter.
		/// </summary>
		public static bool HasValidCurveFitParameters(ObservableCollection<CurveFitParameter> fitParameters)
		{
			return fitParameters.All(parameter => parameter.IsValid());
		}

		#endregion public properties
	}
}
