using System;
using System.Windows;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class TogglingImageSMPRadioButton : SMPRadioButton
    {

        //----------------------------------------------------------------------------------------
        // ButtonText Dependency Property
        //
        public static readonly DependencyProperty ButtonTextProperty =
                DependencyProperty.Register("ButtonText", typeof(string), typeof(TogglingImageSMPRadioButton),
                        new FrameworkPropertyMetadata(String.Empty,
                                FrameworkPropertyMetadataOptions.AffectsRender,
                                new PropertyChangedCallback(OnButtonTextPropertyChanged)));


        /// <summary>
        /// Runs once for the type before first use. Overriding DefaultStyleKey makes WPF look up a
        /// default style keyed on this type in the theme resources; without it, the control would
        /// take the base SMPRadioButton style.
        /// </summary>
        static TogglingImageSMPRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TogglingImageSMPRadioButton), new FrameworkPropertyMetadata(typeof(TogglingImageSMPRadioButton)));
        }
        //----------------------------------------------------------------------------------------
        public string ButtonText
        {
            // Plain wrapper over the dependency property. XAML and bindings set the value through
            // ButtonTextProperty directly and bypass this accessor, so any logic added here would
            // not run for them.
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        //----------------------------------------------------------------------------------------
        private static void OnButtonTextPropertyChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only with this type as owner, so the sender is this
            // control or a subclass of it.
            TogglingImageSMPRadioButton target = ((TogglingImageSMPRadioButton)(d));
            string oldButtonTextProperty = ((string)(e.OldValue));
            // The old value comes from the event args, and the new one is read back from the
            // property, which by now holds the updated effective value.
            string newButtonTextProperty = target.ButtonText;
            // Forwards to the instance hook, which is empty here; subclasses override it to react
            // to caption changes.
            target.OnButtonTextPropertyChanged(oldButtonTextProperty, newButtonTextProperty);
        }

        //----------------------------------------------------------------------------------------
        protected virtual void OnButtonTextPropertyChanged(string oldButtonTextProperty,
                        string newButtonTextProperty)
        {
        }
        /// <summary>
        /// Image shown for the selected state, defaulting to null. AffectsRender invalidates
        /// rendering whenever the source changes.
        /// </summary>
        public static readonly DependencyProperty IsSelectedImageSourceProperty =
                DependencyProperty.Register("IsSelectedImageSource", typeof(ImageSource), typeof(TogglingImageSMPRadioButton),
                        new FrameworkPropertyMetadata(null,
                                FrameworkPropertyMetadataOptions.AffectsRender,
                                new PropertyChangedCallback(OnIsSelectedImageSourcePropertyChanged)));

        /// <summary>
        /// Typed wrapper; as with ButtonText, bindings bypass it and go through the dependency
        /// property.
        /// </summary>
        public ImageSource IsSelectedImageSource
        {
            get { return (ImageSource)GetValue(IsSelectedImageSourceProperty); }
            set { SetValue(IsSelectedImageSourceProperty, value); }
        }

        //----------------------------------------------------------------------------------------
        private static void OnIsSelectedImageSourcePropertyChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            TogglingImageSMPRadioButton target = ((TogglingImageSMPRadioButton)(d));
            ImageSource oldIsSelectedImageSourceProperty = ((ImageSource)(e.OldValue));
            // Same dispatch as ButtonText: the new value is read back from the property rather
            // than taken from the event args.
            ImageSource newIsSelectedImageSourceProperty = target.IsSelectedImageSource;
            // Calls the overridable hook, which does nothing in this class.
            target.OnIsSelectedImageSourcePropertyChanged(oldIsSelectedImageSourceProperty,
                            newIsSelectedImageSourceProperty);
        }

        //----------------------------------------------------------------------------------------
        protected virtual void OnIsSelectedImageSourcePropertyChanged(ImageSource oldIsSelectedImageSourceProperty,
                        ImageSource newIsSelectedImageSourceProperty)
        {
        }
        /// <summary>
        /// Image for the unselected state, defaulting to null and registered with AffectsRender in
        /// the same way as the selected image.
        /// </summary>
        public static readonly DependencyProperty IsUnselectedImageSourceProperty =
                DependencyProperty.Register("IsUnselectedImageSource", typeof(ImageSource), typeof(TogglingImageSMPRadioButton),
                        new FrameworkPropertyMetadata(null,
                                FrameworkPropertyMetadataOptions.AffectsRender,
                                new PropertyChangedCallback(OnIsUnselectedImageSourcePropertyChanged)));

        /// <summary>
        /// Typed wrapper over IsUnselectedImageSourceProperty.
        /// </summary>
        public ImageSource IsUnselectedImageSource
        {
            get { return (ImageSource)GetValue(IsUnselectedImageSourceProperty); }
            set { SetValue(IsUnselectedImageSourceProperty, value); }
        }

        //----------------------------------------------------------------------------------------
        private static void OnIsUnselectedImageSourcePropertyChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            TogglingImageSMPRadioButton target = ((TogglingImageSMPRadioButton)(d));
            ImageSource oldIsUnselectedImageSourceProperty = ((ImageSource)(e.OldValue));
            // The current property value serves as the new value, matching the other two
            // callbacks.
            ImageSource newIsUnselectedImageSourceProperty = target.IsUnselectedImageSource;
            // Forwards to the empty virtual hook so subclasses can respond to a changed unselected
            // image.
            target.OnIsUnselectedImageSourcePropertyChanged(oldIsUnselectedImageSourceProperty,
                            newIsUnselectedImageSourceProperty);
        }

        //----------------------------------------------------------------------------------------
        protected virtual void OnIsUnselectedImageSourcePropertyChanged(ImageSource oldIsUnselectedImageSourceProperty,
                        ImageSource newIsUnselectedImageSourceProperty)
        {
        }
    }
}
