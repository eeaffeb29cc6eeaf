using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace GALRARIX.PlateControl.WellControls.ViewModel
{
    /// <summary>
    /// A Single Text Well object
    /// </summary>
    public class TextWellVM : WellControlViewModel
    {

        #region Private Variables

        private double mTextWellFontSize;
        private System.Windows.FontStyle mFontStyle = FontStyles.Normal;
        private System.Windows.FontWeight mFontWeight = FontWeights.Normal;

        private object mData;
        private IEnumerable<string> mItems;
        private bool mIsSizingToContent;

        #endregion

        #region Private Functions

        private void Initialize()
        {
            // Goes through the property setter, so a change notification is raised during
            // construction.
            TextWellFontSize = 10.0;
            TextWellPadding = 2.0;
        }

        #endregion


        #region Constructors

        /// <summary>
        /// This constructor is called with the well index and the well plate as parameters.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="wellPlate"></param>
        public TextWellVM(int index, IWellPlate wellPlate)
            : base(index, wellPlate)
        {
            Initialize();
        }

        /// <summary>
        /// This constructor is called with well parameter of WellBase passed as parameter.
        /// </summary>
        /// <param name="well"></param>
        public TextWellVM(WellBase well)
            : base(well)
        {
            Initialize();
        }

        /// <summary>
        /// This constructor is called with well parameter of Well passed as parameter.
        /// </summary>
        /// <param name="well"></param>
        public TextWellVM(IWell well)
            : base(well)
        {
            Initialize();
        }

        public TextWellVM(int index, int rows, int columns)
            : base(index, rows, columns)
        {
            Initialize();
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property is used to set the Data to the text which has to be displayed in the well for a particular well.
        /// </summary>
        public object Data
        {
            get
            {
                return mData;
            }
            set
            {
                mData = value;
                OnPropertyChanged("Data");
                if (value != null)
                {
                    // Lines are split on newline only; a carriage return stays at the end of each
                    // line.
                    string[] lines = value.ToString().Split('\n');
                    // Items' change handler rebuilds mData from these lines by rejoining them with
                    // newlines, which gives the same text back as a string instead of the original
                    // object.
                    Items = lines;
                }
                else
                {
                    Items = null;
                }
            }
        }

        /// <summary>
        /// This property is used to set the font size of the text which has to be displayed in the well
        /// </summary>
        public double TextWellFontSize
        {
            get
            {
                return mTextWellFontSize;
            }
            set
            {
                mTextWellFontSize = value;
                OnPropertyChanged("TextWellFontSize");
            }
        }

        /// <summary>
        /// This property is used to set the font style (e.g. italic, normal) of the text which is displayed in the well
        /// </summary>
        public System.Windows.FontStyle FontStyle
        {
            get
            {
                return mFontStyle;
            }
            set
            {
                mFontStyle = value;
                OnPropertyChanged("FontStyle");
            }
        }

        /// <summary>
        /// This property is used to set the font weight (e.g. bold, normal) of the text which has to be displayed in well.
        /// </summary>
        public System.Windows.FontWeight FontWeight
        {
            get
            {
                return mFontWeight;
            }
            set
            {
                mFontWeight = value;
                OnPropertyChanged("FontWeight");
            }
        }

        /// <summary>
        /// This property is used to set the padding for the text which has to be displayed in the well
        /// </summary>
        public double TextWellPadding { get; set; }

        /// <summary>
        /// This property is used to set the cache of Text which has to be displayed in the well
        /// </summary>
        public IEnumerable<string> Items
        {
            get
            {
                return mItems;
            }
            set
            {
                // Compared by reference, so a new array with the same lines still counts as a
                // change.
                if (mItems != value)
                {
                    var oldItems = mItems;
                    mItems = value;
                    OnItemsChanged(oldItems, value);
                    OnPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// This function is used to append the text data using string builder
        /// </summary>
        /// <param name="oldItems"></param>
        /// <param name="newItems"></param>
        protected virtual void OnItemsChanged(IEnumerable<string> oldItems, IEnumerable<string> newItems)
        {
            if (newItems != null)
            {
                StringBuilder sb = new StringBuilder();
                // All is used only to loop; the lambda always returns true so every item is
                // visited.
                newItems.All(
                 eachitem =>
                 {
                     sb.Append(eachitem);
                     sb.Append('\n');
                     return true;
                 });
                // Writes the field directly so Data is not raised again and does not re-split. A
                // trailing empty line is lost, so "a\n" becomes "a".
                mData = sb.ToString().TrimEnd('\n');
            }
            else
            {
                mData = null;
            }
        }

        /// <summary>
        /// This property is used to set the sizing for the text in the well.
        /// </summary>
        public bool IsSizingToContent
        {
            get
            {
                return mIsSizingToContent;
            }
            set
            {
                mIsSizingToContent = value;
                OnPropertyChanged("IsSizingToContent");
            }
        }

        #endregion

        #region --------Other Methods----------

        public override void Clear()
        {
            base.Clear();
            Items = null;
        }
        #endregion
    }
}
