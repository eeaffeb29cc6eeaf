/*
 * Wraps a ParameterSuite as a folder node in a tree and builds its child nodes once, during
 * construction, recursing through nested suites.
 */
namespace GALRARIX.Utilities.ParameterViewModels
{
    /// <summary>
    /// View model for ParameterSuite (folder in tree view)
    /// </summary>
    public class ParameterSuiteViewModel : TreeViewItemViewModel
    {
        private ParameterSuite mParameter;

        public ParameterSuiteViewModel(ParameterSuite parameter, TreeViewItemViewModel parent)
            : base(parent)
        {
            mParameter = parameter;
            LoadChildren();
        }

        /// <summary>
        /// Creates a root node whose Parent stays null.
        /// </summary>
        public ParameterSuiteViewModel( ParameterSuite parameter)
            : base(null )
        {
            mParameter = parameter;
            // Children are filled only here, so later changes to the suite's Parameters do not
            // show in this node.
            LoadChildren();
        }
         
        public string DisplayName
        {
            get { return mParameter.DisplayName; }
        }

        protected sealed override void LoadChildren()
        {
            foreach (IParameterBase p in mParameter.Parameters)
            {
                // The exact type must match, so subclasses of either type and any other
                // IParameterBase get no node.
                if (p.GetType() == typeof (ParameterSuite))
                    Children.Add(new ParameterSuiteViewModel((ParameterSuite) p, this));
                else if (p.GetType() == typeof (ValueParameter))
                    Children.Add(new ValueParameterViewModel((ValueParameter) p, this));
            }
        }
    }
}
