using System.Windows.Controls;

namespace Pellalin.ImageProcessingClientTestApp
{
    /// <summary>
    /// Interaction logic for ExperimentView.xaml
    /// </summary>
    public partial class ExperimentView
    {
        /// <summary>
        /// Initializes a new instance of the ExperimentView class.
        /// </summary>
        /// <param name="context">Model object</param>
        public ExperimentView(object context)
        {
            // DataContext is set before InitializeComponent so that bindings resolve against the
            // model when the XAML loads.
            DataContext = context;
            InitializeComponent();
        }
    }
}
