using System.Collections.ObjectModel;

namespace GALRARIX.Utilities.ParameterViewModels
{
    public class SettingsTreeViewModel : NotifyPropertyChangedImplementation
    {
        private ParameterSuite mSettingsParameters;
        private ObservableCollection<TreeViewItemViewModel> mTreeParameters;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameter">ParameterSuite object whose parameters are shown in the tree</param>
        public SettingsTreeViewModel(ParameterSuite parameter)
        {
            mSettingsParameters = parameter;
            // Refresh creates the tree collection on first use and stores the suite again.
            Refresh(parameter);
        }

        /// <summary>
        /// Property to expose ParameterSuite's DisplayName property
        /// </summary>
        public string ParameterName
        {
            get
            {
                return mSettingsParameters.DisplayName;
            }
        }

        /// <summary>
        /// Property to expose ParameterSuite's Parameters collection
        /// </summary>
        public ObservableCollection<TreeViewItemViewModel> TreeParameters
        {
            get
            {
                return mTreeParameters;
            }
        }

        /// <summary>
        /// Refreshes the SettingsTreeViewModel object with the parameters from the parameter six file
        /// </summary>
        /// <param name="settingsParameters">ParameterSuite object containing parameters loaded from the parameter six file</param>
        public void Refresh(ParameterSuite settingsParameters)
        {
            var children = LoadChildren(settingsParameters);
            // The first call adopts the new collection. Later calls clear and refill the same
            // instance, so bindings to TreeParameters keep seeing its changes.
            if (mTreeParameters == null)
                mTreeParameters = children;
            else
            {
                mTreeParameters.Clear();
                foreach (var child in children)
                    mTreeParameters.Add(child);
            }
            // ParameterName reads this suite from now on; no PropertyChanged is raised for it.
            mSettingsParameters = settingsParameters;
        }

        /// <summary>
        /// Loads the child view objects
        /// </summary>
        /// <param name="settingsParameters">ParameterSuite object containing parameters loaded from the parameter six file</param>
        private static ObservableCollection<TreeViewItemViewModel> LoadChildren(ParameterSuite settingsParameters)
        {
            var parameters = new ObservableCollection<TreeViewItemViewModel>();

            // Top-level nodes are built without a parent, so their Parent is null; deeper nodes
            // get theirs from ParameterSuiteViewModel. As there, only exact types match.
            foreach (IParameterBase treeParameter in settingsParameters.Parameters)
            {
                if (treeParameter.GetType() == typeof(ParameterSuite))
                    parameters.Add(new ParameterSuiteViewModel((ParameterSuite)treeParameter));
                else if (treeParameter.GetType() == typeof(ValueParameter))
                    parameters.Add(new ValueParameterViewModel((ValueParameter)treeParameter));
            }

            return parameters;
        }
    }
}
