/*
 * Keeps a most-recent-first list of experiment paths, capped at ten, that also acts as a command
 * for opening one of them. UpdateExperiment moves a known path to the front or inserts a new one
 * there. Execute passes a listed path to the callback set through SetOpenExperimentCallback if the
 * file still exists; otherwise it posts a notification and drops the path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Input;

using BelleRo.ErrorHandling;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
	/// <summary>
	/// A list of paths of previously loaded experiments
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class RecentExperiments : StringCollectionParameter, ICommand
	{
		private const int ExperimentLimit = 10;
		private const string ResourceFacilityName = "BelleRo.NX.Logic";
		private Action<string> _openExperimentCallback;
		private readonly NotificationHelper _notificationHelper = new NotificationHelper(ResourceFacilityName);
		/// <summary>
		/// In the custom module editor the display name is blanked before construction; otherwise
		/// the arguments pass through unchanged.
		/// </summary>
		public static RecentExperiments Create(ParameterSuite container, string id, string displayName, string description)
		{

			if (ApplicationLogic.IsCustomModuleEditor)
			{
				displayName = string.Empty;
			}

			return new RecentExperiments(container, id, displayName, description);
		}
		RecentExperiments(ParameterSuite container, string id, string displayName, string description)
			: base(container, id, displayName, description)
		{
		}

		public void SetOpenExperimentCallback(Action<string> openExperimentCallback)
		{
			_openExperimentCallback = openExperimentCallback;
		}

		#region RecentlySelected

		public void UpdateExperiment(string newPath)
		{
			if (Contains(newPath))
			{
				var index = IndexOf(newPath);
				Move(index, 0);
				return;
			}
			// Example: with ten entries, index 9 is removed before the new path goes in at index
			// 0, so Count stays at ten.
			if (Count == ExperimentLimit)
			{
				RemoveAt(ExperimentLimit - 1);
			}
			Insert(0, newPath);
		}
		#endregion
		#region ICommand implementation

		public void Execute(object parameter)
		{
			if (parameter is string path && Contains(path))
			{
				// A missing callback is treated like a missing file, so the path is removed from
				// the list.
				if (File.Exists(path) && _openExperimentCallback != null)
				{
					_openExperimentCallback.Invoke(path);
				}
				else
				{
					_notificationHelper.Info(4201, path);
					Remove(path);
				}
			}
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public event EventHandler CanExecuteChanged;

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Required for the ICommand interface")]
		void _RaiseCanExecuteChangedEvent()
		{
			var canExecuteChanged = CanExecuteChanged;
			canExecuteChanged?.Invoke(this, new EventArgs());
		}
		#endregion
	}
}
