/*
 * Builds this reader's settings editor in two forms: a standalone window and an embeddable user
 * control. Each call makes a new acquisition plan manager from the given settings, so the window
 * and the control never share one manager.
 */
using System.Windows.Controls;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using SoftMaxPro.LMBPlugIn.AcquisitionPlan;
using SoftMaxPro.ParadigmPlugIn;
using AcquisitionPlanUI;
using GimliAcquisitionPlanManager;
using LmbAcquisitionPlanManager.SettingsUI;

namespace GimliAcquisitionPlanManager
{
	class GimliAcqPlanEditorProvider : IReaderSettingsEditorProvider
	{
		#region Constructors
		public static IReaderSettingsEditorProvider Generate()
		{
			return new GimliAcqPlanEditorProvider();
		}

		/// <summary>
		/// The private constructor means instances come only from Generate.
		/// </summary>
		private GimliAcqPlanEditorProvider() { }
		#endregion

		#region Methods

		public CustomizableWindow CreateEditorWindow(IParadigmSettings settings)
		{
			return AcquisitionPlanEditorFactory.CreateEditorWindow(GimliAcquisitionPlanManager.Generate(settings));
		}

		public UserControl CreateEditorControl(IParadigmSettings settings)
		{
			return new AcquisitionPlanSettingsUserControl(GimliAcquisitionPlanManager.Generate(settings));
		}
		#endregion
	}
}
