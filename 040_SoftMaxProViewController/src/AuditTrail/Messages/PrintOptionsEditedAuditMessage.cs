/*
 * Audit message keyed PrintOptionsEdited that records the header, footer and image settings of a
 * print options view model. Null settings throw ArgumentNullException.
 */
using System;
using GALRARIX.Printing;
using SoftMaxPro.AuditTrail;
using DocumentModelInterface;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal class PrintOptionsEditedAuditMessage : AuditMessageBase
    {
        private readonly CustomizableHeaderAndFooterViewModel mSettings;
       
        public PrintOptionsEditedAuditMessage(IAuditObjectIdentifier auditObjectIdentifier, CustomizableHeaderAndFooterViewModel settings)
            : base(auditObjectIdentifier)
        {
            if (settings == null) throw new ArgumentNullException("PrintOptions");
            mSettings = settings;
        }

        public override string GetAuditMessageKey()
        {
            return "PrintOptionsEdited";
        }

        public override string[] GetAuditMessageParameters()
        { 
            // Eleven parameters read at call time: the experiment-name flag, three custom header
            // texts, the image flag, the image path, the file path flag, the application name
            // flag, the date and time flag, the page number flag, and DPI. Flags become True or
            // False. DPI uses format F0, so it has no decimal places; for example, 299.6 becomes
            // 300.
            return new[]
                {
                    mSettings.IsExperimentNameToDisplay.ToString(),
                    mSettings.PageHeaderTopCenterCustomText,
                    mSettings.PageHeaderTopCenterSecondLineCustomText,
                    mSettings.PageHeaderTopLeftCustomText,

                    mSettings.IsImageToDisplay.ToString(),
                    mSettings.CustomImagePath,

                    mSettings.IsFilePathAndNameToDisplay.ToString(),

                    mSettings.IsApplicationNameToDisplay.ToString(),
                    mSettings.IsDateAndTimeToDisplay.ToString(),
                    mSettings.IsPageNumberToDisplay.ToString(),
                    mSettings.DPI.ToString("F0")
                };
        }
    }
}
