using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// One table column's saved state, its name and whether it is shown. Both values are
    /// persistent.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ColumnEnableItem : ParameterSuite
    {
        public ValueParameter<bool> IsColumnEnabled
        {
            get;
            private set;
        }

        public ValueParameter<string> ColumnName
        {
            get;
            private set;
        }

        private void _Initialize()
        {
            // Both parameters are created in every constructor, so the default constructor used
            // when loading saved data still has slots to fill.
            IsColumnEnabled =  ValueParameter<bool>.Create(this, "IsColumnEnabled", "IsColumnEnabled", "IsColumnEnabled", false);
            IsColumnEnabled.SetIsPersistent(true);
            ColumnName =  ValueParameter<string>.Create(this, "ColumnName", "ColumnName", "ColumnName", string.Empty);
            ColumnName.SetIsPersistent(true);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnEnableItem"/> class.
        /// </summary>
        public ColumnEnableItem()
            : base("ColumnEnableItem")
        {
            _Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnEnableItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        public ColumnEnableItem(string name, bool isEnabled)
            : base(name)
        {
            _Initialize();
            // The suite ID and ColumnName both hold the name. Lookups in QuerySetting use
            // ColumnName.
            ColumnName.SetValue(name);
            IsColumnEnabled.SetValue(isEnabled);

        }
    }
}
