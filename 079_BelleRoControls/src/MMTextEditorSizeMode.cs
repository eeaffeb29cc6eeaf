namespace BelleRo.Controls
{
    /// <summary>
    /// Defines the supported size mode options for the AdvancedTextEditor
    /// </summary>
    public enum MMTextEditorSizeMode
    {
        /// <summary>
        /// In Default mode, the AdvancedTextEditor will resize itself dynamically as text is added up to a maximum size
        /// </summary>
        Default,

        /// <summary>
        /// In Small mode, the AdvancedTextEditor will stay small and the text will scroll internally
        /// </summary>
        Small,

        /// <summary>
        /// In Medium mode, the AdvancedTextEditor will stay Medium sized and the text will scroll internally
        /// </summary>
        Medium,

        /// <summary>
        /// In MediumPlus mode, the AdvancedTextEditor will stay MediumPlus sized and the text will scroll internally
        /// </summary>
        MediumPlus,

        /// <summary>
        /// In Large mode, the AdvancedTextEditor will stay Large sized and the text will scroll internally
        /// </summary>
        Large,

        /// <summary>
        /// In UseLimits mode, the AdvancedTextEditor will resize itself dynamically as text is added up to the limits control
        /// </summary>
        UseLimits,

        /// <summary>
        /// In UseLimitsSmall mode, the AdvancedTextEditor will resize itself dynamically as text is added up to the limits of a Small control
        /// </summary>
        UseLimitsSmall,

        /// <summary>
        /// In UseLimitsMedium mode, the AdvancedTextEditor will resize itself dynamically as text is added up to the limits of a Medium control
        /// </summary>
        UseLimitsMedium,

        /// <summary>
        /// In UseLimitsMediumPlus mode, the AdvancedTextEditor will resize itself dynamically as text is added up to the limits of a MediumPlus control
        /// </summary>
        UseLimitsMediumPlus,

        /// <summary>
        /// In UseLimitsLarge mode, the AdvancedTextEditor will resize itself dynamically as text is added up to the limits of a Large control
        /// </summary>
        UseLimitsLarge
    }
}
