using System.Windows.Controls;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
	/// <summary>
	/// Used to return the appropriate UI based on the section type
	/// </summary>
	public static class SectionUICreator
	{
		/// <summary>
		/// Returns base control section
		/// </summary>
		/// <param name="section">Section</param>
		/// <returns>Control</returns>
		public static Control GetSection(ISection section)
		{
			Control retControl = null;
			// if section type is ExperimentSection a Label with height zero is returned.
			if (section.GetType() == typeof (SoftMaxPro.ViewController.ExperimentSection))
			{
				// Experiment sections get a zero-height label, so they take up no space but the
				// caller still receives a non-null control.
				retControl = new Label {Height = 0};
			}
			else
			{
				// For an unrecognised section type this returns null.
				retControl = GetSectionUI(section);
			}
			return retControl;
		}

		/// <summary>
		/// Returns base section
		/// </summary>
		/// <param name="section">Section</param>
		/// <returns>Section UI</returns>
		public static SectionBase GetSectionUI(ISection section)
		{
			SectionBase retVal = null;
			if (section == null)
			{
				return null;
			}

			// Exact type matches are used, so subclasses of these section types fall through and
			// yield null.
			if (section.GetType() == typeof (SoftMaxPro.ViewController.PlateSection))
			{
				retVal = new PlateSection();
			}
			else if (section.GetType() == typeof (SoftMaxPro.ViewController.NoteSection))
			{
				retVal = new NoteSection();
			}
			else if (section.GetType() == typeof (SoftMaxPro.ViewController.CuvetteSetSection))
			{
				retVal = new CuvetteSetSection();
			}
			else if (section.GetType() == typeof (SoftMaxPro.ViewController.GroupSection))
			{
				retVal = new GroupSection();
			}
			else if (section.GetType() == typeof (SoftMaxPro.ViewController.GraphSection))
			{
				retVal = new GraphSection();
			}
			return retVal;
		}
	}
}
