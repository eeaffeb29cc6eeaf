using Apex.Extensibility.Interfaces;

namespace Apex.Extensibility.Data
{
    /// <summary>
    /// Class to store the well selection in a dataGridView column
    /// ToString return the selected identifier, but it is possible
    /// to access the layout too
    /// </summary>
    public class WellIdentifierSelection
    {
        #region Variables
        private ILayout layout;
        private string selectedIdentifier = string.Empty;
        #endregion

        #region Methods
        /// <summary>
        /// The layout is fixed at construction. Only the selected identifier can change afterwards.
        /// </summary>
        public WellIdentifierSelection(ILayout layout)
        {
            this.layout = layout;
        }

        /// <summary>
        /// A DataGridView cell shows this text. It is empty until an identifier is selected.
        /// </summary>
        public override string ToString()
        {
            return selectedIdentifier;
        }
        #endregion

        #region Properties
        public ILayout Layout
        {
            get { return layout; }
        }

        public string SelectedIdentifier
        {
            get { return selectedIdentifier; }
            set { selectedIdentifier = value; }
        }
        #endregion
    }
}
