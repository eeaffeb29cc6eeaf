/*
 * Items container in this theme that hides the connection after the last property designer among
 * its items.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.Workflow.Presentation.Activities.Themes.HorizontalApe
{
    public partial class ActivityPropertyContainer
    {
        public ActivityPropertyContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the base update. Every ThemedActivityPropertyDesigner is made visible, then
        /// the last one is collapsed. For items P1, text, P2: P1 and P2 become visible, then P2 is
        /// collapsed, and the text item is skipped.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            ThemedActivityPropertyDesigner element = null;

            foreach (var xItem in Items)
            {
                var xElement = xItem as ThemedActivityPropertyDesigner;
                if (xElement == null)
                    continue;

                xElement.NextPropertyConnectionVisibility = Visibility.Visible;
                element = xElement;
            }

            if (element != null)
            {
                element.NextPropertyConnectionVisibility = Visibility.Collapsed;
            }
        }
    }
}
