/*
 * Code-behind for the statement add/edit control; after loading its XAML it puts keyboard focus in
 * the title text box.
 */
using System.Windows;
using System.Windows.Controls;


namespace GALRARIX.SoftMaxProGxP.UserControls
{
    public partial class AddEditStatement : UserControl
    {
        public AddEditStatement()
        {
            InitializeComponent();
            StatementTitleTextBox.Focus();      
        }
    }
}
