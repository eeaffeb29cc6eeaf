namespace BelleRo.Utilities.Transforms
{
    using System;

    /// <summary>
    /// Information about a query selected result column.
    /// </summary>
    [System.CLSCompliant(true)]
    public class ColumnConfigurationInfo
    {
        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        /// <value>
        /// The name of the column.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the source of the column data.
        /// </summary>
        /// <value>
        /// The source of the column data.
        /// </value>
        public ColumnSource Source { get; set; }

        /// <summary>
        /// Gets or sets the type of the data in ths column.
        /// </summary>
        /// <value>
        /// The type of the data in ths column.
        /// </value>
        public Type ColumnType { get; set; }
    }
}
