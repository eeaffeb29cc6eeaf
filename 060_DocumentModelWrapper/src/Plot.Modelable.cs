namespace DocumentModelWrapper
{
    public partial class Plot : IModelable
    {
        /// <summary>
        /// As with the other named model objects, the name is kept in managed code only.
        /// </summary>
        public string Name { get; set; }
    }
}
