/*
 * Names used for DataTable columns and for a column property, each a private constant read through
 * a static getter. The selection name contains a space, "Is Selected", so matches must include it,
 * while "RowVisibility" has none.
 */
namespace BelleRo.Globals
{
    ///<summary>
    ///This class is used to contain data.table id's
    ///</summary>
    public static class DataTableColumnName
    {
        private const string _IsSelected = "Is Selected";
        private const string _rowVisibilityColumnHeader = "RowVisibility";

        public static string IsSelected
        {
            get
            {
                return _IsSelected;
            }
        }

        public static string RowVisibility
        {
            get
            {
                return _rowVisibilityColumnHeader;
            }
        }
    }

    public static class DataTableColumnProperty
    {
        private const string _IsHiddenProperty = "IsHidden";

        public static string IsHidden
        {
            get
            {
                return _IsHiddenProperty;
            }
        }
    }
}
