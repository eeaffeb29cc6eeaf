using GALRARIX.MovableControls;
using GALRARIX.Printing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace SoftMaxProApp
{
	public abstract class SectionBase : MovableContentControl, ISectionBaseUi, ISnapshotSourceControl, IDisposable, IComponentConnector, IStyleConnector
	{
		public static readonly DependencyProperty IsErrorProperty = DependencyProperty.Register("ControllerBasection", typeof(bool), typeof(SectionBase), new FrameworkPropertyMetadata(false));

		private BaseSection mBaseSection;

		private const double mThumbnailReduction = 3;

		private const double mThumbnailMaxHeight = 480;

		private bool mIsDocumentView;

		private bool disposed;

		private bool mIsHeaderMovedToTopThumb;

		private double mInitialWidth;

		private double mSectionZoomFactor;

		internal Grid mainGrid;

		internal DockPanel PART_HeaderBar;

		internal TextBlock sectionNameToolbarLabel;

		internal ContentControl specialContentAfterName;

		internal Border ButtonBorder;

		internal Grid PART_HeaderBarGrid;

		internal Image expanderButton;

		internal Button mCloseButton;

		internal StackPanel mBodyPanel;

		internal StackPanel mBody;

		private bool _contentLoaded;

		public bool IsDocumentView
		{
			get
			{
				return this.mIsDocumentView;
			}
			set
			{
				this.mIsDocumentView = value;
				this.mCloseButton.Visibility = ((!this.mIsDocumentView) ? Visibility.Visible : Visibility.Collapsed);
			}
		}

		protected bool IsExpanded
		{
			get
			{
				if (this.mBaseSection == null)
				{
					return false;
				}
				return this.mBaseSection.IsExpanded;
			}
		}

		protected bool IsSelectedSectionToBePrinted
		{
			get
			{
				if (this.mBaseSection == null)
				{
					return false;
				}
				return this.mBaseSection.IsSelectedSectionToBePrinted;
			}
		}

		public abstract FrameworkElement GetFrameworkElementForPrinting();

		public virtual IEnumerable<SnapshotBitmap> GetOtherBitmapsForPrinting(double scaleX, double scaleY, out double[] pageBreakCandidates)
		{
			pageBreakCandidates = null;
			return null;
		}

		public virtual double[] GetPageBreakRowCandidatesForPrinting()
		{
			return null;
		}

		public abstract void Print();

		public abstract void PrintPreview();

		public abstract void Settings();

		public abstract void TemplateEditor();

		public abstract void NewFormula();

		public abstract void AcquiredDataDisplay();

		public abstract void GraphSettings();

		public virtual void GraphAppearance()
		{
		}

		protected abstract bool SuppressActivate();

		protected static bool IsShiftKey()
		{
			return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
		}

		protected static bool IsCtrlKey()
		{
			return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
		}

		public virtual void Rename()
		{
			if (this.mBaseSection == null)
			{
				return;
			}
			if (ApplicationController.DocumentController.User != null)
			{
				ApplicationController.DocumentController.User.Rename(this.mBaseSection);
			}
		}

		protected void SelectSection(ClickedOn clickedOn)
		{
			if (this.mBaseSection == null || this.mBaseSection.IsSelected)
			{
				return;
			}
			if (!this.mBaseSection.IsSelected)
			{
				this.mBaseSection.SelectSection(clickedOn, KeyboardKeyPressed.None, ClickCount.SingleClick);
				Keyboard.Focus(this);
			}
		}

		protected Button AddCompositeHeaderButton(ImageSource bitmapImage)
		{
			Button button = this.GenerateButton(bitmapImage, saveSpace: false);
			this.AddHeaderItem(button);
			return button;
		}

		protected Button GenerateButton(ImageSource bitmapImage, bool saveSpace)
		{
			return new Button
			{
				Content = new Infragistics.Windows.Controls.AutoDisabledImage
				{
					Source = bitmapImage
				},
				Height = 22.0,
				Width = (double)(saveSpace ? 22 : 30),
				Style = (Style)FindResource("HeaderButtonStyle")
			};
		}

		protected void AddHeaderItem(UIElement uiElement)
		{
			uiElement.IsEnabled = false;
			AddColumnToHeaderBarGrid(GridLength.Auto);
			AddElementToLastColumnInHeaderBarGrid(uiElement);
			AddSpaceAfterLastHeaderBarItem(5);
		}

		public double ThumbnailWidth
		{
			get
			{
				return this.mBody.ActualWidth / 3.0;
			}
		}

		public double ThumbnailHeight
		{
			get
			{
				return ((this.mBody.ActualHeight < 480.0) ? this.mBody.ActualHeight : 480.0) / 3.0;
			}
		}

		public virtual void SwitchBetweenViews(bool isAlternateViewSelected)
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!this.disposed && disposing)
			{
				this.CloseEvent = null;
				UnsubscribeEvents();
				ResizeDecoratorControl resizeDecoratorControl = base.Template.FindName("PART_ResizeDecorator", this) as ResizeDecoratorControl;
				if (resizeDecoratorControl != null)
				{
					resizeDecoratorControl.TopThumb.Dispose();
					resizeDecoratorControl.RightThumb.Dispose();
					resizeDecoratorControl.LeftThumb.Dispose();
					resizeDecoratorControl.BottomThumb.Dispose();
					resizeDecoratorControl.RightBottomThumb.Dispose();
					resizeDecoratorControl = null;
				}
			}
			this.disposed = true;
		}

		private void UnsubscribeEvents()
		{
			base.SizeChanged -= SectionBase_SizeChanged;
			base.DataContextChanged -= SectionBase_DataContextChanged;
			base.PreviewMouseRightButtonDown -= SectionBody_PreviewMouseRightButtonDown;
			base.Loaded -= SectionBase_Loaded;
		}

		protected void AddSpaceAfterLastHeaderBarItem(int spaceWidth)
		{
			AddColumnToHeaderBarGrid(new GridLength(spaceWidth));
		}

		private static void Update(UIElement uiElement)
		{
			uiElement.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
			uiElement.Arrange(new Rect(uiElement.DesiredSize));
		}

		protected void AddToBody(UIElement element)
		{
			this.mBody.Children.Add(element);
		}

		protected void RemoveFromBody(UIElement element)
		{
			if (this.mBody.Children.Contains(element))
			{
				this.mBody.Children.Remove(element);
			}
		}

		public bool IsUpdateKnownHeightAndWidth
		{
			get;
			set;
		}

		private void SectionBase_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			UpdateKnownHeight();
		}

		protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
		{
			System.Windows.Size result = base.ArrangeOverride(arrangeBounds);
			UpdateKnownHeight();
			return result;
		}

		private void UpdateKnownHeight()
		{
			if (this.mBaseSection != null && IsUpdateKnownHeightAndWidth)
			{
				this.mBaseSection.KnownHeight = base.ActualHeight;
				this.mBaseSection.KnownWidth = base.ActualWidth;
			}
		}

		private void SectionBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			BaseSection baseSection = e.OldValue as BaseSection;
			BaseSection baseSection2 = e.NewValue as BaseSection;
			if (baseSection != null)
			{
				this.mBaseSection = null;
				baseSection.SectionBaseUi = null;
				base.SizeChanged -= SectionBase_SizeChanged;
			}
			if (baseSection2 != null)
			{
				this.mBaseSection = baseSection2;
				baseSection2.SectionBaseUi = this;
				base.SizeChanged += SectionBase_SizeChanged;
			}
		}

		protected SectionBase()
			: base(new GALRARIX.MovableControls.ViewModel.MovableControlViewModel())
		{
			InitializeSectionBase();
			base.DataContextChanged += SectionBase_DataContextChanged;
		}

		private void InitializeSectionBase()
		{
			InitializeComponent();
			ContextMenu = null;
			Update(mHeaderBar);
			MinWidth = 600.0;
			base.Width = BaseSection.MinimumWidthOfSections;
			base.Background = XamlResourceHelper.GetBrushColor("Transparent");
			base.PreviewMouseRightButtonDown += SectionBody_PreviewMouseRightButtonDown;
			base.Loaded += SectionBase_Loaded;
		}

		public bool ControllerBasection
		{
			get
			{
				return (bool)GetValue(IsErrorProperty);
			}
			set
			{
				SetValue(IsErrorProperty, value);
			}
		}

		public event EventHandler CloseEvent;

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.mBaseSection != null)
			{
				this.CloseEvent(this.mBaseSection, null);
			}
		}

		private void PART_TopThumbTemplateContent_MouseMove(object sender, MouseEventArgs e)
		{
			ResizeDecoratorControl resizeDecoratorControl = base.Template.FindName("PART_ResizeDecorator", this) as ResizeDecoratorControl;
			bool sourceIsPanel = e.Source is Panel;
			resizeDecoratorControl.TopThumb.Cursor = ((sourceIsPanel && !IsDocumentView) ? System.Windows.Input.Cursors.SizeAll : null);
		}

		protected DockPanel mHeaderBar => this.PART_HeaderBar;

		private Grid headerBarGrid => this.PART_HeaderBarGrid;

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			ApplyTemplate();
		}

		public virtual void SetUIOnViewController()
		{
			if (this.mBaseSection != null)
			{
				this.mBaseSection.SectionBaseUi = this;
			}
		}

		private void SectionBase_Loaded(object sender, RoutedEventArgs e)
		{
			if (!this.mIsHeaderMovedToTopThumb)
			{
				ResizeDecoratorControl resizeDecoratorControl = base.Template.FindName("PART_ResizeDecorator", this) as ResizeDecoratorControl;
				if (resizeDecoratorControl != null)
				{
					resizeDecoratorControl.TopThumb.ApplyTemplate();
					Grid grid = resizeDecoratorControl.TopThumb.Template.FindName("PART_TopThumbTemplateContent", resizeDecoratorControl.TopThumb) as Grid;
					this.mainGrid.Children.Remove(PART_HeaderBar);
					grid.Children.Add(PART_HeaderBar);
					MinHeight = 0.0;
					this.mIsHeaderMovedToTopThumb = true;
					resizeDecoratorControl.RightBottomThumb.Cursor = null;
					resizeDecoratorControl.LeftThumb.Cursor = null;
					resizeDecoratorControl.RightThumb.Cursor = null;
					resizeDecoratorControl.BottomThumb.Cursor = null;
					if (IsDocumentView)
					{
						resizeDecoratorControl.TopThumb.Cursor = null;
					}
					resizeDecoratorControl.ShadowBorder.Effect = new DropShadowEffect
					{
						BlurRadius = 8.0,
						Color = Color.FromRgb(102, 102, 102),
						Direction = 376.0,
						ShadowDepth = 0.0
					};
				}
				this.mInitialWidth = base.ActualWidth;
				SetSectionZoomFactor(this.mSectionZoomFactor);
			}
		}

		public void SetSectionZoomFactor(double zoomFactor)
		{
			this.mSectionZoomFactor = zoomFactor;
			double val = Math.Min(Math.Max(base.MinWidth, this.mInitialWidth * this.mSectionZoomFactor), base.MaxWidth);
			if (this.mInitialWidth > 0.0)
			{
				this.mBody.LayoutTransform = new ScaleTransform(zoomFactor, zoomFactor);
				base.Width = val;
			}
		}

		private void AddColumnToHeaderBarGrid(GridLength width)
		{
			ColumnDefinition item = new ColumnDefinition
			{
				Width = width
			};
			int index = headerBarGrid.ColumnDefinitions.Count - 1;
			headerBarGrid.ColumnDefinitions.Insert(index, item);
		}

		private void AddElementToLastColumnInHeaderBarGrid(UIElement uiElement)
		{
			int column = headerBarGrid.ColumnDefinitions.Count - 2;
			Grid.SetColumn(uiElement, column);
			headerBarGrid.Children.Add(uiElement);
		}

		protected bool ReplaceElementInHeaderBarGrid(UIElement uiElementOld, UIElement uiElementNew)
		{
			int index = headerBarGrid.Children.IndexOf(uiElementOld);
			if (index >= 0)
			{
				headerBarGrid.Children.RemoveAt(index);
				headerBarGrid.Children.Insert(index, uiElementNew);
				return true;
			}
			return false;
		}

		protected bool RemoveElementInHeaderBarGrid(UIElement uiElement)
		{
			int index = headerBarGrid.Children.IndexOf(uiElement);
			if (index >= 0)
			{
				headerBarGrid.Children.RemoveAt(index);
				return true;
			}
			return false;
		}

		protected void RemoveAllElementsInHeaderBarGrid()
		{
			headerBarGrid.Children.Clear();
			if (headerBarGrid.ColumnDefinitions.Count > 4)
			{
				headerBarGrid.ColumnDefinitions.RemoveRange(4, headerBarGrid.ColumnDefinitions.Count - 4);
			}
		}

		private void HeaderBar_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ButtonState == MouseButtonState.Pressed)
			{
				SelectSection(ClickedOn.HeaderBar);
			}
		}

		private void ExpanderButton_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (this.mBaseSection == null)
			{
				return;
			}
			if (!IsSelectedSectionIsReading())
			{
				if (IsShiftKey() || IsCtrlKey())
				{
					return;
				}
				NodeModel expandSection = this.mBaseSection;
				expandSection.IsExpanded = !expandSection.IsExpanded;
				if (!SuppressActivate())
				{
					SelectSection(ClickedOn.HeaderBar);
				}
			}
		}

		private bool IsSelectedSectionIsReading()
		{
			if (this.mBaseSection == null)
			{
				return false;
			}
			bool result = false;
			if (this.mBaseSection.GetType() == typeof(SoftMaxPro.ViewController.CuvetteSetSection) && ((SoftMaxPro.ViewController.CuvetteSetSection)this.mBaseSection).IsReading)
			{
				result = true;
			}
			if (this.mBaseSection.GetType() == typeof(SoftMaxPro.ViewController.PlateSection) && ((SoftMaxPro.ViewController.PlateSection)this.mBaseSection).IsReading)
			{
				result = true;
			}
			return result;
		}

		private void Title_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (this.mBaseSection != null && this.mBaseSection.IsSelected && !IsShiftKey() && !IsCtrlKey())
			{
				if (GetType() == typeof(GroupSection))
				{
					if (ApplicationController.DocumentController.CommandController.UserHasPermissionToEditGroupSection)
					{
						(this.mBaseSection as SoftMaxPro.ViewController.GroupSection).EditGroupSection();
					}
				}
				else if (!(this is GraphSection) && ApplicationController.DocumentController.CommandController.IsEditGraphButtonEnabled)
				{
					this.mBaseSection.Rename();
				}
				e.Handled = true;
			}
		}

		private void SectionBody_PreviewMouseRightButtonDown(object sender, RoutedEventArgs e)
		{
			if (GetType() != typeof(SoftMaxPro.ViewController.ExperimentSection))
			{
				SelectSection(ClickedOn.Body);
			}
		}

		public override byte[] MovableObjectsContent
		{
			get
			{
				return new byte[0];
			}
			set
			{
			}
		}

		internal bool IsUIForViewModel(ISection section)
		{
			if (this.mBaseSection == null)
			{
				return false;
			}
			return section == this.mBaseSection;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!this._contentLoaded)
			{
				this._contentLoaded = true;
				Uri resourceLocator = new Uri("/SoftMaxProApp;component/sectionbase.xaml", UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 2:
				this.mainGrid = (Grid)target;
				break;
			case 3:
				this.PART_HeaderBar = (DockPanel)target;
				this.PART_HeaderBar.MouseDown += HeaderBar_MouseDown;
				break;
			case 4:
				((Label)target).MouseDoubleClick += Title_MouseDoubleClick;
				break;
			case 5:
				this.sectionNameToolbarLabel = (TextBlock)target;
				break;
			case 6:
				this.specialContentAfterName = (ContentControl)target;
				break;
			case 7:
				this.ButtonBorder = (Border)target;
				break;
			case 8:
				this.PART_HeaderBarGrid = (Grid)target;
				break;
			case 9:
				this.expanderButton = (Image)target;
				this.expanderButton.MouseDown += ExpanderButton_MouseDown;
				break;
			case 10:
				this.mCloseButton = (Button)target;
				this.mCloseButton.Click += CloseButton_Click;
				break;
			case 11:
				this.mBodyPanel = (StackPanel)target;
				break;
			case 12:
				this.mBody = (StackPanel)target;
				break;
			default:
				this._contentLoaded = true;
				break;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		void IStyleConnector.Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				((Grid)target).MouseMove += PART_TopThumbTemplateContent_MouseMove;
			}
		}
	}
}
