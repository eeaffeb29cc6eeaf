/*
 * Leaf tree node that exposes a ValueParameter's display name and value as text for binding.
 */
namespace GALRARIX.Utilities.ParameterViewModels
{
    public class ValueParameterViewModel : TreeViewItemViewModel
    {
        private ValueParameter mParameter;

        public ValueParameterViewModel(ValueParameter parameter, TreeViewItemViewModel parent)
            : base(parent)
        {
            mParameter = parameter;
        }

        public ValueParameterViewModel(ValueParameter parameter)
            : base(null )
        {
            mParameter = parameter;
        }

        public string DisplayName
        {
            get { return mParameter.DisplayName; }
        }

        public string Value
        {
            get
            {
                // The as cast gives null whenever Value does not hold a string.
                var stringValue = mParameter.Value as string;
                return stringValue;
            }
        }
    }
}
