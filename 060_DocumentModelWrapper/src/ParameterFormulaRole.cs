namespace DocumentModelWrapper
{
    /// <summary>
    /// Role a formula takes when used for a curve fit parameter.
    /// </summary>
    public enum ParameterFormulaRole
    {
        /// <summary>
        /// Default, so an unset role reads as None.
        /// </summary>
        None,
        Fixed,
        Seed,
        // Names the view controller (040) uses.
        Shared,
        Compute
    }
}
