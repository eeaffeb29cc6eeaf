/*
 * Hosts the content of one cuvette item, which is defined in XAML; the constructor only loads that
 * markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace GALRARIX.PlateControl
{

    /// <summary>
    /// Interaction logic for CuvetteControlItem.xaml
    /// </summary>
    public partial class CuvetteControlItem : UserControl
    {


        #region C'tor

        public CuvetteControlItem()
        {
            InitializeComponent();
        }

        #endregion


        public void Dispose()
        {

        }

    }
}
