// Stands in for the data grid of the outside Infragistics WPF library
// (Infragistics.Windows.DataPresenter in InfragisticsWPF3.DataPresenter.v10.3), which is not served
// here. The grid is a plain Control that keeps its field layouts, settings, theme and data source; it
// draws no records or headers of its own.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.DataPresenter
{
    public class DataPresenterBase : Control
    {
        public DataPresenterBase()
        {
            FieldLayouts = new FieldLayoutCollection(this);
            FieldSettings = new FieldSettings();
        }

        public FieldLayoutCollection FieldLayouts { get; private set; }

        public FieldSettings FieldSettings { get; set; }

        public IEnumerable DataSource { get; set; }

        /// <summary>
        /// The name of the look; the stand-in draws nothing, so it is only kept.
        /// </summary>
        public string Theme { get; set; }

        /// <summary>
        /// The stand-in has no scrolling panel, so there is nothing to scroll.
        /// </summary>
        public IScrollInfo ScrollInfo
        {
            get { return null; }
        }
    }

    public class XamDataGrid : DataPresenterBase
    {
        public XamDataGrid()
        {
            ViewSettings = new GridViewSettings();
        }

        public GridViewSettings ViewSettings { get; set; }

        public ReportViewBase ReportView { get; set; }
    }

    public class ReportViewBase
    {
    }

    public class TabularReportView : ReportViewBase
    {
        public bool ExcludeExpandedState { get; set; }
    }

    public class GridViewSettings
    {
        public bool UseNestedPanels { get; set; }

        public double HeightInInfiniteContainers { get; set; }
    }

    public class FieldSettings
    {
        public TextWrapping LabelTextWrapping { get; set; }

        public TextTrimming LabelTextTrimming { get; set; }

        public double CellMaxWidth { get; set; }
    }

    public class FieldLayoutCollection : ObservableCollection<FieldLayout>
    {
        public FieldLayoutCollection(DataPresenterBase dataPresenter)
        {
            DataPresenter = dataPresenter;
        }

        public DataPresenterBase DataPresenter { get; private set; }
    }

    public class FieldLayout
    {
        public FieldLayout()
        {
            Fields = new FieldCollection();
        }

        public FieldCollection Fields { get; private set; }
    }

    /// <summary>
    /// Keeps each field's owner, so that a field knows its own index.
    /// </summary>
    public class FieldCollection : ObservableCollection<Field>
    {
        protected override void InsertItem(int index, Field item)
        {
            item.Owner = this;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (Field field in this)
            {
                field.Owner = null;
            }
            base.ClearItems();
        }
    }

    public class LabelPresenter : ContentControl
    {
        public Field Field { get; set; }

        public DataPresenterBase DataPresenter { get; set; }
    }

    public class HeaderLabelArea : Control
    {
    }
}
