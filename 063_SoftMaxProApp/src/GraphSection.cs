/*
 * Hosts a graph plot in a document section and puts graph-editing controls in the section's header
 * bar. The constructor builds the plot control and the header items, and it binds every header
 * item to whatever view model becomes the DataContext. DataContextChanged keeps a typed reference
 * to that view model, and each dialog method uses it to open a modal editor. On OK the edit is
 * committed through the parent experiment section or the graph view model; on cancel the edited
 * copy is discarded. For printing, the graph image is pulled out of the body panel, scaled, and
 * appended to the base class's bitmaps.
 */
namespace SoftMaxProApp
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using GALRARIX.Printing;
    using GALRARIX.SoftMaxPro.CommonWpfLibrary;
    using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
    using SoftMaxPro.ViewController;

    /// <summary>
    /// The graph section.
    /// </summary>
    public class GraphSection : SubsectionBase
    {
        /// <summary>
        /// ViewModel object
        /// </summary>
        private SoftMaxPro.ViewController.GraphSection mGraphSectionVM = null;

        /// <summary>
        /// mGraphPlotControl object.
        /// </summary>
        private GraphPlotControl mGraphPlotControl = null;

        /// <summary>
        /// mEditGrap button.
        /// </summary>
        private Button mEditGraphButton = null;


        /// <summary>
        /// Graph appearance button
        /// </summary>
        private Button mGraphAppearanceButton = null;

        /// <summary>
        /// mCurveFitLabel
        /// </summary>
        private System.Windows.Controls.TextBlock mCurveFitLabel = null;

        /// <summary>
        /// mCurveFitComboBox
        /// </summary>
        private GraphCurveFitPicker mCurveFitComboBox = null;

        /// <summary>
        /// mCurveFitSettingsButton
        /// </summary>
        private Button mCurveFitSettingsButton = null;

        /// <summary>
        /// Indicates whether object is disposed.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Graph control margin used when printing.
        /// </summary>
        private int GraphControlMargin = 5;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphSection"/> class.
        /// </summary>
        public GraphSection()
            : base()
        {
            // The plot control and header items are built before the DataContext handler is
            // attached, so the bindings exist when the first view model arrives.
            this.InitializeGraphPlotControl();
            this.DataContextChanged += this.GraphSection_DataContextChanged;
        }

        /// <summary>
        /// Handles the DataContextChanged event of the <see cref="SoftMaxProApp.GraphSection"/> instance.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void GraphSection_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Both casts use as, so a DataContext of any other type gives null and is treated as
            // no graph view model.
            var oldGraphVM = e.OldValue as SoftMaxPro.ViewController.GraphSection;
            var newGraphVM = e.NewValue as SoftMaxPro.ViewController.GraphSection;
            if (oldGraphVM != null)
            {
                // Dropping the old reference first means a switch to a non-graph DataContext
                // leaves the field null, so every dialog method returns early.
                this.mGraphSectionVM = null;
            }

            if (newGraphVM != null)
            {
                this.mGraphSectionVM = newGraphVM;
            }
        }

        /// <summary>
        /// Initializes the graph plot control.
        /// </summary>
        private void InitializeGraphPlotControl()
        {
            this.mGraphPlotControl = new GraphPlotControl();
            // A left click anywhere on the plot selects the whole section as a white-space click.
            this.mGraphPlotControl.AddHandler(Grid.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnGraphControlMouseLeftButtonDown));
            this.AddToBody(this.mGraphPlotControl);
            this.AddGraphHeaderItems();
        }

        /// <summary>
        /// Called when [graph control mouse left button down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnGraphControlMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ClickedOn.WhiteSpace tells the base class the click hit no specific item inside the
            // section.
            this.SelectSection(ClickedOn.WhiteSpace);
        }

        /// <summary>
        /// Adds the graph header items.
        /// </summary>
        private void AddGraphHeaderItems()
        {
            // Each header button gets a pack URI image plus bindings with no explicit Source, so
            // they resolve against the DataContext, which is the graph view model.
            var imageSource = new BitmapImage(new Uri(@"pack://application:,,,/Resources/Edit_Graph.png"));
            this.mEditGraphButton = this.AddCompositeHeaderButton(imageSource);
            // Enable state follows the view model one way; the button never writes back.
            this.mEditGraphButton.SetBinding(Grid.IsEnabledProperty, GetButtonEnableBinding("IsEditGraphButtonEnabled"));
            this.mEditGraphButton.SetBinding(Grid.VisibilityProperty, this.GetHeaderButtonVisibilityBinding());
            this.mEditGraphButton.Click += new RoutedEventHandler(this.EditGraphButton_Click);
            this.mEditGraphButton.ToolTip = SoftMaxProApp.Properties.Resources.PlotEditor;

            var graphAppearanceImgSource = new BitmapImage(new Uri(@"pack://application:,,,/Resources/Graph_Appearance.png"));
            this.mGraphAppearanceButton = this.AddCompositeHeaderButton(graphAppearanceImgSource);
            this.mGraphAppearanceButton.SetBinding(Grid.IsEnabledProperty, GetButtonEnableBinding("IsGraphAppearanceButtonEnabled"));
            this.mGraphAppearanceButton.SetBinding(Grid.VisibilityProperty, this.GetHeaderButtonVisibilityBinding());
            this.mGraphAppearanceButton.Click += new RoutedEventHandler(this.ShowGraphAppearanceDialog);
            this.mGraphAppearanceButton.ToolTip = SoftMaxProApp.Properties.Resources.GraphAppearance;

            // Adds a 5-unit gap that separates the two edit buttons from the curve-fit group that
            // follows.
            this.AddSpaceAfterLastHeaderBarItem(5);

            // The label and picker are added here so they sit between the gap and the curve-fit
            // settings button in the header order.
            this.AddCurveFitItemsLabelAndComboBox();

            var curveFitImgsource = new BitmapImage(new Uri(@"pack://application:,,,/Resources/curvefitset.png"));
            this.mCurveFitSettingsButton = this.AddCompositeHeaderButton(curveFitImgsource);
            this.mCurveFitSettingsButton.SetBinding(Grid.IsEnabledProperty, GetButtonEnableBinding("IsGraphSettingsButtonEnabled"));
            // The line-graph variant of the visibility binding also depends on
            // IsCurveFitSettingsVisible, so this button can be hidden while the other header
            // buttons show.
            this.mCurveFitSettingsButton.SetBinding(Grid.VisibilityProperty, this.GetHeaderButtonVisibilityBindingForLineGraph());
            this.mCurveFitSettingsButton.Click += new RoutedEventHandler(this.ShowFitSettingsDialog);
            this.mCurveFitSettingsButton.ToolTip = SoftMaxProApp.Properties.Resources.CurveFitSettings;
            // This replaces the IsEnabled binding set on the picker in
            // AddCurveFitItemsLabelAndComboBox, so the picker's enable state follows
            // IsEditGraphButtonEnabled rather than IsGraphSettingsButtonEnabled.
            this.mCurveFitComboBox.SetBinding(Grid.IsEnabledProperty, GetButtonEnableBinding("IsEditGraphButtonEnabled"));
        }

        /// <summary>
        /// Gets the header button visibility binding for line graph.
        /// </summary>
        /// <returns>Returns object that has header button visibility for line graph bindings.</returns>
        private MultiBinding GetHeaderButtonVisibilityBindingForLineGraph()
        {
            // Starts from the base header visibility multi-binding and appends one more source;
            // how the sources combine is left to that binding's converter.
            var headerButtonVisibilityForLineGraph = GetHeaderButtonVisibilityBinding();
            var curveFitVisibility = new Binding("IsCurveFitSettingsVisible")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay,
            };
            headerButtonVisibilityForLineGraph.Bindings.Add(curveFitVisibility);

            return headerButtonVisibilityForLineGraph;
        }

        /// <summary>
        /// Gets the button binding.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Button binding.</returns>
        private static Binding GetButtonEnableBinding(string path)
        {
            // Each call builds a new one-way binding on the given property path, updated on
            // PropertyChanged.
            return new Binding(path)
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay,
            };
        }

        /// <summary>
        /// Adds curve fit items label and combo box.
        /// </summary>
        private void AddCurveFitItemsLabelAndComboBox()
        {
            // The label uses the same line-graph visibility binding as the picker and settings
            // button, so all three show and hide together.
            this.mCurveFitLabel = new System.Windows.Controls.TextBlock()
            {
                Text = SoftMaxPro.ViewController.Properties.Resources.CurveFitComboLabel,
                FontWeight = FontWeights.Normal,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
            };
            this.mCurveFitLabel.SetBinding(Grid.VisibilityProperty, this.GetHeaderButtonVisibilityBindingForLineGraph());

            this.mCurveFitComboBox = new GraphCurveFitPicker();
            // A fixed width of 300 keeps the picker from resizing with the selected fit's text.
            this.mCurveFitComboBox.Width = 300;
            this.mCurveFitComboBox.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            // The list of fits comes from the view model's CurveFits collection.
            this.mCurveFitComboBox.SetBinding(GraphCurveFitPicker.ItemsSourceProperty, "CurveFits");
            this.mCurveFitComboBox.SetBinding(Grid.IsEnabledProperty, GetButtonEnableBinding("IsGraphSettingsButtonEnabled"));
            this.mCurveFitComboBox.SetBinding(Grid.VisibilityProperty, this.GetHeaderButtonVisibilityBindingForLineGraph());

            Binding graphSelectedFitBinding = new Binding("SelectedCurveFit");
            // Two-way mode makes a user's choice in the picker write back to SelectedCurveFit on
            // the view model.
            graphSelectedFitBinding.Mode = System.Windows.Data.BindingMode.TwoWay; //Must switch binding mode to two-way.
            this.mCurveFitComboBox.SetBinding(GraphCurveFitPicker.SelectedItemProperty, graphSelectedFitBinding);

            this.AddHeaderItem(this.mCurveFitLabel);
            this.AddHeaderItem(this.mCurveFitComboBox);
        }

        /// <summary>
        /// Edits the graph button_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void EditGraphButton_Click(object sender, RoutedEventArgs e)
        {
            // The header button and the GraphSettings menu override both end up in
            // ShowGraphSettings.
            this.ShowGraphSettings();
        }

        /// <summary>
        /// Shows the graph settings.
        /// </summary>
        private void ShowGraphSettings()
        {
            // With no graph view model bound, nothing can be edited, so the click does nothing.
            if (this.mGraphSectionVM == null)
            {
                return;
            }

            // The edit is committed or rolled back through the parent experiment section, so a
            // graph view model without one cannot be edited here.
            SoftMaxPro.ViewController.ExperimentSection expSection = this.mGraphSectionVM.Parent as SoftMaxPro.ViewController.ExperimentSection;
            if (expSection == null)
            {
                return;
            }

            // The document's dirty flag is saved before the edit starts so a cancel can put it
            // back.
            var isContainerDirty = expSection.ParentDocument.IsDirty;

            SoftMaxPro.ViewController.GraphSectionEditVM graphEditSectionVM = this.mGraphSectionVM.EditGraphSection();
            // The main window is set as owner so the modal dialog stays centred over it and blocks
            // it.
            GraphSectionEditDialog dialog = new GraphSectionEditDialog(graphEditSectionVM) { Owner = Application.Current.MainWindow };
            var result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true counts as OK, so a null or
            // false result goes to the cancel path.
            if (result.HasValue && result == true)
            {
                expSection.CommitAddOrEditGraphSection(graphEditSectionVM);
            }
            else
            {
                // On cancel the edited section is removed and the saved dirty flag is restored, so
                // opening and cancelling the dialog does not mark the document changed.
                expSection.RemoveClonedGraphSection(graphEditSectionVM.EditedGraphSection);
                expSection.ParentDocument.IsDirty = isContainerDirty;
            }

            // The dialog is disposed on both the OK and the cancel path.
            dialog.Dispose();
        }

        /// <summary>
        /// Shows the fit settings dialog.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ShowFitSettingsDialog(object sender, RoutedEventArgs e)
        {
            // Forwards the settings button click to the parameterless overload, which Settings()
            // also calls.
            this.ShowFitSettingsDialog();
        }

        /// <summary>
        /// Graph appearance button click to show appearance dialog.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ShowGraphAppearanceDialog(object sender, RoutedEventArgs e)
        {
            // Forwards the appearance button click to the parameterless overload, which
            // GraphAppearance() also calls.
            ShowGraphAppearanceDialog();
        }

        /// <summary>
        /// Shows the fit settings dialog.
        /// </summary>
        private void ShowFitSettingsDialog()
        {
            if (this.mGraphSectionVM == null)
            {
                return;
            }

            // Same guard as ShowGraphSettings: the fit settings edit needs an ExperimentSection
            // parent to commit or roll back.
            SoftMaxPro.ViewController.ExperimentSection expSection = this.mGraphSectionVM.Parent as SoftMaxPro.ViewController.ExperimentSection;

            if (expSection == null)
            {
                return;
            }

            var isContainerDirty = expSection.ParentDocument.IsDirty;

            // EditFitSettings supplies the edit view model the dialog works on; its
            // EditedGraphSection is the copy discarded on cancel.
            var graphEditSectionVM = this.mGraphSectionVM.EditFitSettings();

            FitSettingsDialog dialog = new FitSettingsDialog(graphEditSectionVM) { Owner = Application.Current.MainWindow };
            var result = dialog.ShowDialog();

            if (result.HasValue && result == true)
            {
                // Fit settings are committed through the experiment section, unlike appearance
                // edits, which the graph view model commits itself.
                expSection.CommitFitSettingsEditedGraphSection(graphEditSectionVM);
            }
            else
            {
                expSection.RemoveClonedGraphSection(graphEditSectionVM.EditedGraphSection);
                expSection.ParentDocument.IsDirty = isContainerDirty;
            }

            dialog.Dispose();
        }

        /// <summary>
        /// Shows the graph appearance dialog.
        /// </summary>
        private void ShowGraphAppearanceDialog()
        {
            // Appearance editing needs only the graph view model, so it has no parent check and no
            // saved dirty flag.
            if (this.mGraphSectionVM == null)
            {
                return;
            }

            var graphEditSectionVM = this.mGraphSectionVM.EditAppearance();

            AppearanceDialog dialog = new AppearanceDialog(graphEditSectionVM) { Owner = Application.Current.MainWindow };
            var result = dialog.ShowDialog();

            if (result.HasValue && result == true)
            {
                // After committing, each plot's axis flags are set again from the Y-axis scale.
                // For example, Log sets YLogNumericAxisType true and YLinearNumericAxisType false,
                // and a scale that is neither sets both false.
                this.mGraphSectionVM.CommitAppearanceEditedGraphSection(graphEditSectionVM);
                foreach (GraphPlotVM plot in this.mGraphSectionVM.Plots)
                {
                    plot.YLinearNumericAxisType = this.mGraphSectionVM.GraphOptions.YAxisScaleProperty == AxisScale.Linear;
                    plot.YLogNumericAxisType = this.mGraphSectionVM.GraphOptions.YAxisScaleProperty == AxisScale.Log;
                }

                // Runs after the plots are updated so the check sees the new axis settings.
                this.mGraphSectionVM.CheckCalculationChanged();
            }

            dialog.Dispose();
        }

        /// <summary>
        /// Releases all resource used by the <see cref="SoftMaxProApp.GraphSection" /> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose" /> when you are finished using the
        /// <see cref="SoftMaxProApp.GraphSection" />. The <see cref="Dispose" /> method leaves the
        /// <see cref="SoftMaxProApp.GraphSection" /> in an unusable state. After
        /// calling <see cref="Dispose" />, you must release all references to the
        /// <see cref="SoftMaxProApp.GraphSection" /> so the garbage collector can reclaim the memory
        /// that the <see cref="SoftMaxProApp.GraphSection" /> was occupying.</remarks>
        public override void Dispose()
        {
            // The base Dispose runs inside Dispose(true), before this class unhooks its own events
            // and releases its controls.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Function to dispose the object
        /// </summary>
        /// <param name="disposing">A boolean indicating whether to dispose managed resources or not.</param>
        private void Dispose(bool disposing)
        {
            if (this.disposed == false)
            {
                if (disposing)
                {
                    // Call base class Dispose() implementation.
                    base.Dispose();

                    // Event handlers are removed before the button fields are set to null, because
                    // UnsubscribeEvents reads those fields.
                    this.UnsubscribeEvents();

                    this.mCurveFitLabel = null;
                    this.mCurveFitComboBox = null;
                    this.mCurveFitSettingsButton = null;
                    this.mGraphSectionVM = null;
                    this.mEditGraphButton = null;
                    // A new delegate can remove the handler because delegates compare equal by
                    // target and method.
                    this.mGraphPlotControl.RemoveHandler(Grid.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnGraphControlMouseLeftButtonDown));
                    this.mGraphPlotControl.Dispose();
                }
            }

            // The flag is set after the first call, so any later call skips all cleanup.
            this.disposed = true;
        }

        private void UnsubscribeEvents()
        {
            this.DataContextChanged -= this.GraphSection_DataContextChanged;
            this.mEditGraphButton.Click -= this.EditGraphButton_Click;
            this.mGraphAppearanceButton.Click -= this.ShowGraphAppearanceDialog;
            this.mCurveFitSettingsButton.Click -= this.ShowFitSettingsDialog;
        }


        /// <summary>
        /// Returns the base class's bitmaps with the graph snapshot appended last;
        /// pageBreakCandidates is passed through from the base call unchanged.
        /// </summary>
        public override IEnumerable<SnapshotBitmap> GetOtherBitmapsForPrinting(double scaleX, double scaleY, out double[] pageBreakCandidates)
        {
            // collect the content and place it into an enumerable
            // because the code below is going to want a read
            // write collection type.

            var baseClassContent = base.GetOtherBitmapsForPrinting(scaleX, scaleY, out pageBreakCandidates);
            // The base result is copied into a Collection so the graph bitmap can be added; a null
            // base result becomes an empty collection.
            Collection<SnapshotBitmap> listOfBitmaps = null;
            if (baseClassContent != null)
            {
                listOfBitmaps = new Collection<SnapshotBitmap>(baseClassContent.ToList());
            }
            else
            {
                listOfBitmaps = new Collection<SnapshotBitmap>();
            }

            Rect position = Rect.Empty;

            BitmapSource imgSource = null;

            // When the body has no plot in the expected place, imgSource stays null and position
            // is Rect.Empty, and that entry is still appended.
            imgSource = this.GetGraphImageSource(scaleX, scaleY, out position);

            listOfBitmaps.Add(new SnapshotBitmap
            {
                SourceBitmap = imgSource,
                Position = position
            });

            return listOfBitmaps;
        }

        public override double[] GetPageBreakRowCandidatesForPrinting()
        {
            // Page breaks come from the plot's legend, measured against the body panel that is
            // also returned for printing.
            return this.mGraphPlotControl.controlLegend.GetPageBreakRowCandidatesForPrinting(this.GetFrameworkElementForPrinting());
        }

        internal BitmapSource GetGraphImageSource(double scaleX, double scaleY, out Rect graphImageRect)
        {
            BitmapSource imageSource = null;
            graphImageRect = Rect.Empty;
            // The graph is found by walking the body panel instead of using mGraphPlotControl
            // directly.
            Panel mainControl = this.mBodyPanel;
            if (mainControl != null)
            {
                // Requires the body's first child to be a StackPanel whose first child is a
                // GraphPlotControl; any other layout yields a null image and Rect.Empty.
                bool hasCorrectNbrRowsAndChildrenObjects = mainControl.Children.Count > 0
                    && mainControl.Children[0] is StackPanel
                    && (mainControl.Children[0] as StackPanel).Children.Count > 0
                    && (mainControl.Children[0] as StackPanel).Children[0] is GraphPlotControl;
                if (hasCorrectNbrRowsAndChildrenObjects)
                {
                    GraphPlotControl graphPlotCntrl = (mainControl.Children[0] as StackPanel).Children[0] as GraphPlotControl;
                    ZoomedGraphControl zoomGraphCntrl = graphPlotCntrl.controlParent.Child as ZoomedGraphControl;
                    // The current font scale and the print scale are multiplied per axis to get
                    // the factor that divides the image size.
                    Point fontScaleFactor = graphPlotCntrl.GetCurrentFontScaleFactor();
                    double sizeFactorX = fontScaleFactor.X * scaleX;
                    double sizeFactorY = fontScaleFactor.Y * scaleY;
                    int margin = this.GraphControlMargin;

                    var graphImage = zoomGraphCntrl.Image;
                    // The rectangle is inset by the margin on both axes. For example, an image 600
                    // wide with font scale X 1.5 and scaleX 2 gives a factor of 3, so the printed
                    // width is 200, starting at x = 5.
                    graphImageRect = new Rect(margin, margin, graphImage.Width / sizeFactorX, graphImage.Height / sizeFactorY);
                    // The scaled rectangle and the zoomed control's image are passed to
                    // PrintUtility to produce the bitmap that is printed.
                    imageSource = PrintUtility.GetGraphImageSource(graphImage, graphImageRect);
                }
            }

            return imageSource;
        }

        /// <summary>
        /// Menu-level entry points send the graph settings, appearance and settings commands to the
        /// same dialog methods the header buttons use.
        /// </summary>
        public override void GraphSettings()
        {
            this.ShowGraphSettings();
        }

        public override void GraphAppearance()
        {
            this.ShowGraphAppearanceDialog();
        }

        public override FrameworkElement GetFrameworkElementForPrinting()
        {
            // The body panel is the element measured for printing and used for legend page breaks.
            return this.mBodyPanel;
        }

        public override void Settings()
        {
            this.ShowFitSettingsDialog();
        }

        /// <summary>
        /// Print, preview, template editor, formula and acquired-data commands do nothing for a
        /// graph section.
        /// </summary>
        public override void Print()
        {
        }

        public override void PrintPreview()
        {
        }

        public override void TemplateEditor()
        {
        }

        public override void NewFormula()
        {
        }

        public override void AcquiredDataDisplay()
        {
        }
    }
}
