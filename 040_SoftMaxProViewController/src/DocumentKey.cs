using System;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Identifies a document by display name, model name, file name and order.
    /// </summary>
    public class DocumentKey
    {
        private string _displayName;

        /// <summary> 
        /// Occurs when a property value changes. 
        /// </summary> 
        public event EventHandler NameChanged;
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                // Setting the same value raises no event.
                if (DisplayName == value) return;
                _displayName = value;
                this.OnNameChanged();
            }
        }

        /// <summary>
        ///     The file name of the document,used for deleting
        /// </summary>
        public string NameInModel { get; set; }

        /// <summary>
        ///     The file name of the doc/xml/sml file
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// To get and set the order number of experiment
        /// </summary>
        public int OrderIndex { get; set; }


        /// <summary>
        /// Raises the NameChanged event. 
        /// </summary>
        protected virtual void OnNameChanged()
        {
            NameChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
