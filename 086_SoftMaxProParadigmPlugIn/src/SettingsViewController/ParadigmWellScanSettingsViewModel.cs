/*
 * Extends the generic well-scan view model with the plug-in's settings. It reads point spacing
 * limits, supported densities, well size, scan points and supported patterns from the settings
 * cast to ParadigmWellScanSettings. Setting point spacing rejects values below the minimum and
 * re-raises every dependent property. It then asks the pane view model to refresh its summary.
 * ScanPattern matches the checked option against the supported patterns and falls back to the
 * other line pattern or to Fill.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
	public class ParadigmWellScanSettingsViewModel : WellScanSettingsViewModel
	{
		/// <summary>
		/// Kept to refresh the settings summary after edits and to read the plate's well shape.
		/// </summary>
		private readonly MaxlineSettingsPaneViewModel _mSettingsController;

		public ParadigmWellScanSettingsViewModel(MaxlineSettingsPaneViewModel settingsController)
			: base(settingsController)
		{
			_mSettingsController = settingsController;
		}

		#region Public properties

		public double PointSpacing
		{
			get { return mMaxlineWellScanSettings.PointSpacing; }
			set
			{
				// Values below MinPointSpacing are dropped silently with no notification; this
				// setter checks only the lower limit.
				if (value < (mMaxlineWellScanSettings as ParadigmWellScanSettings).MinPointSpacing)
					return;
				mMaxlineWellScanSettings.PointSpacing = value;
				// Spacing affects which densities are supported and how many points fit a well, so
				// each derived property is re-raised for bound controls to re-read.
				OnPropertyChanged("SupportedDensities");
				OnPropertyChanged("SelectedDensity");
				OnPropertyChanged("PointSpacing");
				OnPropertyChanged("MaxDensity");
				OnPropertyChanged("Density");
				OnPropertyChanged("PointsPerWell");
				OnPropertyChanged("IsDensityVariable");
				_mSettingsController.RefreshSettingsSummary();
			}
		}

		public double MinPointSpacing
		{
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).MinPointSpacing; }
		}

		public double MaxPointSpacing
		{
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).MaxPointSpacing; }
		}

		public double PointSpacingStep
		{
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).PointSpacingStep; }
		}

		public int MaxDensity
		{
			// The last entry is taken as the maximum and the first as the minimum. For example,
			// densities {1, 2, 4} give MaxDensity 4 and MinDensity 1, so IsDensityVariable is
			// true.
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).SupportedDensities[(mMaxlineWellScanSettings as ParadigmWellScanSettings).SupportedDensities.Count - 1]; }
		}

		public int MinDensity
		{
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).SupportedDensities[0]; }
		}

		public double WellSize
		{
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).WellSize; }
		}

		public Collection<WellScanPoint> GetScanPoints
		{
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).GetFillWellScanPoints; }
		}

		public WellScanPattern ScanPattern
		{
			get
			{
				// Reading this can change the checked options. If the checked line pattern is
				// unsupported, the other line pattern is checked when supported, otherwise Fill.
				// For example, vertical checked with only horizontal and fill supported checks
				// horizontal and returns HorizontalLine.
				if (IsVerticalPatternChecked)
				{
					if (VerticalScanVisible == Visibility.Visible)
						return WellScanPattern.VerticalLine;
					if (HorizontalScanVisible == Visibility.Visible)
					{
						IsHorizontalPatternChecked = true;
						return WellScanPattern.HorizontalLine;
					}
					IsFillPatternChecked = true;
					return WellScanPattern.Fill;
				}
				if (IsHorizontalPatternChecked)
				{
					if (HorizontalScanVisible == Visibility.Visible)
						return WellScanPattern.HorizontalLine;
					if (VerticalScanVisible == Visibility.Visible)
					{
						IsVerticalPatternChecked = true;
						return WellScanPattern.VerticalLine;
					}
					IsFillPatternChecked = true;
					return WellScanPattern.Fill;
				}
				// When neither line option is checked, Fill is returned.
				return WellScanPattern.Fill;
			}
		}

		protected override void UpdatePattern(WellScanPattern pattern)
		{
			base.UpdatePattern(pattern);
			// ScanPattern derives from the pattern flags, so it is re-raised after the base
			// update.
			OnPropertyChanged("ScanPattern");
		}

		public int Density
		{
			get { return SelectedDensity; }
			set
			{
				// Alias for SelectedDensity that also raises a notification under its own name.
				SelectedDensity = value;
				OnPropertyChanged("Density");
			}
		}

		public Visibility HorizontalScanVisible
		{
			// Each visibility is Visible only when the settings list that pattern, otherwise
			// Collapsed.
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).SupportedScanPattern.Contains(WellScanPattern.HorizontalLine) ? Visibility.Visible : Visibility.Collapsed; }
		}

		public Visibility VerticalScanVisible
		{
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).SupportedScanPattern.Contains(WellScanPattern.VerticalLine) ? Visibility.Visible : Visibility.Collapsed; }
		}

		public Visibility CrossScanVisible
		{
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).SupportedScanPattern.Contains(WellScanPattern.Cross) ? Visibility.Visible : Visibility.Collapsed; }
		}

		public Visibility FillScanVisible
		{
			get { return (mMaxlineWellScanSettings as ParadigmWellScanSettings).SupportedScanPattern.Contains(WellScanPattern.Fill) ? Visibility.Visible : Visibility.Collapsed; }
		}

		public bool IsPointSpacingVariable
		{
			// Equal limits mean the spacing is fixed.
			get { return (MaxPointSpacing > MinPointSpacing); }
		}

		public bool IsDensityVariable
		{
			get { return (MaxDensity > MinDensity); }
		}

		public bool WellShapeRectangular
		{
			get {
				// Any exception while walking the plate chain yields false, so an unreadable shape
				// counts as not rectangular, the same as any shape other than "Square".
				try
				{
					return _mSettingsController.Settings.Plate.Microplate.PlateSpecification.WellShape == "Square";
				}
				catch
				{
					return false;
				}
			}
		}
		#endregion
	}
}
