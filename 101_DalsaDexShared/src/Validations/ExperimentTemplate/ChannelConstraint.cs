using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using DalsaDex.Resources.UI;
using DalsaDex.Shared.Models.ExperimentTemplate;

namespace DalsaDex.Shared.Validations.ExperimentTemplate
{
    /// <summary>
    /// Channel constraint validation attribute class
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal sealed class ChannelConstraint : DalsaDexValidationAttribute
    {
        private string _currentErrorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelConstraint"/> class.
        /// </summary>
        public ChannelConstraint(string memberName)
            : base(memberName)
        {
        }

        /// <summary>
        /// Format the error message to display.
        /// </summary>
        /// <param name="name">Name of the element being validated.</param>
        /// <returns>
        /// The user-supplied error message or an auto-generated error message in the form:
        /// <para>The &lt;field name&gt; field is invalid.</para>
        /// </returns>
        public override string FormatErrorMessage(string name)
        {
            return _currentErrorMessage;
        }

        /// <summary>
        /// Validates if selected channels are valid for specific experimental template.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">Context information about validation operation.</param>
        /// <returns>Validation result.</returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // value must be an ExperimentTemplateRep; a null value throws on the property access
            // below.
            var template = (ExperimentTemplateRep)value;
            var culture = validationContext.Items[Consts.UserCultureContextKey] as CultureInfo;
            // A null channel list counts as zero channels.
            var channelsCount = template.Channels?.Count ?? 0;

            // the channels count must not differ from the previous one
            object oldChannels;
            // An oldChannels entry makes the channel count fixed; non-numeric content parses to 0.
            if (validationContext.Items.TryGetValue("oldChannels", out oldChannels))
            {
                int oldChannelsCount;

                int.TryParse(Convert.ToString(oldChannels), out oldChannelsCount);

                // The message is set before the comparison, so on success the field holds a
                // message that is never shown; later steps overwrite it.
                _currentErrorMessage = UserMessagesEx.GetString("ChannelsCountValidationError", culture);

                if (channelsCount != oldChannelsCount)
                {
                    return GetValidationError(validationContext);
                }
            }

            // No channels means nothing else to check, but this runs only after the count
            // comparison.
            if (channelsCount == 0)
            {
                return ValidationResult.Success;
            }

            // Deferred query, evaluated again by each use below. Channels with empty names are
            // skipped by all later checks.
            var notEmptyChannels = template.Channels.Where(c => !string.IsNullOrEmpty(c.Name));

            if (template.Colorimetric)
            {
                // A colorimetric template may hold only TL channels.
                if (notEmptyChannels.Any(c => c.IsTl == false))
                {
                    _currentErrorMessage = UserMessagesEx.GetString("ColorimetricChannelsValidationError", culture);
                    return GetValidationError(validationContext);
                }
            }

            _currentErrorMessage = UserMessagesEx.GetString("ChannelsValidationError", culture);
            // The tls and stains items must be supplied whenever a named channel exists; a missing
            // key throws.
            var tls = (System.Collections.Generic.ICollection<Shared.Models.Library.TlRepositoryModel>)validationContext.Items["tls"];
            var stains = (System.Collections.Generic.ICollection<Shared.Models.Library.StainRepositoryModel>)validationContext.Items["stains"];

            foreach (var channel in notEmptyChannels)
            {
                if (channel.IsTl)
                {
                    // TL names match the library case-insensitively, ignoring culture.
                    if (tls.FirstOrDefault(t
                            => string.Compare(t.Name, channel.Name, StringComparison.InvariantCultureIgnoreCase) == 0) == null)
                    {
                        return GetValidationError(validationContext);
                    }
                }
                else
                {
                    // A channel with a Stain object set passes without a library lookup; otherwise
                    // its name must match a library stain.
                    if (channel.Stain == null && stains.FirstOrDefault(t
                            => string.Compare(t.Name, channel.Name, StringComparison.InvariantCultureIgnoreCase) == 0) == null)
                    {
                        return GetValidationError(validationContext);
                    }
                }
            }

            return ValidationResult.Success;
        }
    }
}
