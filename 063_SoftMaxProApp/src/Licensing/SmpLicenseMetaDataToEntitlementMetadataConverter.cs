/*
 * Converts license metadata into the entitlement records that the licensing display controls bind
 * to. A single metadata object becomes a one-element array, a sequence becomes a projected
 * sequence, and any other value, null included, yields null. Conversion runs one way only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using GALRARIX.Licensing.Presentation.Wpf;
using SoftMaxPro.ViewController.ViewModel.Licensing;

namespace SoftMaxProApp.Licensing
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Used in Xaml")]
    internal sealed class SmpLicenseMetaDataToEntitlementMetadataConverter : IValueConverter
    {
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1633:FileMustHaveHeader", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1639:FileHeaderMustHaveSummary", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1117:ParametersMustBeOnSameLineOrSeparateLines", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1027:TabsMustNotBeUsed", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The single-item case is tested first so that one license still reaches the binding
            // as a collection.
            var singleLicense = value as SmpLicensingMetadata;
            if (singleLicense != null)
            {
                return new[] { ConvertEntitlementMetadata(singleLicense) };
            }

            var allLicenses = value as IEnumerable<SmpLicensingMetadata>;
            // Select is deferred, so each enumeration of the result walks the source again and
            // builds fresh records.
            return allLicenses == null
                ? null
                : allLicenses.Select(ConvertEntitlementMetadata);
        }

        /// <summary>
        /// Passes the display name, entitlement IDs and icon location to the record's constructor
        /// and copies the visibility flag onto it.
        /// </summary>
        private static EntitlementAggregateMetadata ConvertEntitlementMetadata(SmpLicensingMetadata metadata)
        {
            var iconFile = metadata.IconFileLocation;
            return new EntitlementAggregateMetadata(metadata.DisplayName, metadata.EntitlementIds, iconFile)
            {
                IsVisible = metadata.IsVisible
            };
        }

        [SuppressMessage("Microsoft.Design", "CA1041:ProvideObsoleteAttributeMessage", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1643:DestructorSummaryDocumentationMustBeginWithStandardText", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1629:DocumentationTextMustEndWithAPeriod", Justification = "Will be in Refactor Methods Layer for SMPro 7.0")]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding supports display only, so any attempt to write a value back throws.
            throw new NotSupportedException();
        }
    }
}
