/*
 * Exposes the licensing service and the entitlement metadata as dependency properties, so both can
 * be set by binding or by the CLR setters, which route through SetValue. Each change goes through
 * a static callback to the matching abstract hook of the derived control. Derived controls call
 * OnActivationCompleted to notify listeners.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.Licensing.Presentation.Wpf
{
    /// <summary>
    /// Base of the activation controls: takes the licensing service and the entitlement metadata,
    /// hands each change to the derived control, and raises ActivationCompleted when the derived
    /// control reports that activation is done.
    /// </summary>
    public abstract class ActivateControlBase : UserControl
    {
        /// <summary>
        /// WPF calls LicensingServiceChanged only when the value actually changes; assigning the
        /// same value again does not reach OnLicenseServerChanged.
        /// </summary>
        public static readonly DependencyProperty LicensingServiceProperty = DependencyProperty.Register(nameof(LicensingService),
                                                                                                         typeof(ILicensing),
                                                                                                         typeof(ActivateControlBase),
                                                                                                         new PropertyMetadata(LicensingServiceChanged));

        public static readonly DependencyProperty EntitlementMetadataProperty = DependencyProperty.Register(nameof(EntitlementMetadata),
                                                                                                            typeof(IEnumerable<EntitlementAggregateMetadata>),
                                                                                                            typeof(ActivateControlBase),
                                                                                                            new PropertyMetadata(EntitlementMetadataChanged));

        public event EventHandler ActivationCompleted;

        public ILicensing LicensingService
        {
            // Reads null until a value is set, because the metadata gives no default.
            get => (ILicensing)GetValue(LicensingServiceProperty);
            set => SetValue(LicensingServiceProperty, value);
        }

        public IEnumerable<EntitlementAggregateMetadata> EntitlementMetadata
        {
            get => (IEnumerable<EntitlementAggregateMetadata>)GetValue(EntitlementMetadataProperty);
            set => SetValue(EntitlementMetadataProperty, value);
        }

        /// <summary>
        /// Gets the new value, which is null when the property is cleared.
        /// </summary>
        protected abstract void OnLicenseServerChanged(ILicensing newService);

        protected abstract void OnEntitlementMetadataChanged(IEnumerable<EntitlementAggregateMetadata> metadata);

        /// <summary>
        /// Derived controls call this once they judge activation done; with no subscriber, nothing
        /// happens.
        /// </summary>
        protected void OnActivationCompleted()
        {
            ActivationCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Dependency property callbacks must be static, so d, the control whose value changed, is
        /// cast back to reach its instance hook.
        /// </summary>
        private static void LicensingServiceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ActivateControlBase)d).OnLicenseServerChanged((ILicensing)e.NewValue);
        }

        private static void EntitlementMetadataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ActivateControlBase)d).OnEntitlementMetadataChanged((IEnumerable<EntitlementAggregateMetadata>)e.NewValue);
        }
    }
}
