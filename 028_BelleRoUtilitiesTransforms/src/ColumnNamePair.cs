namespace BelleRo.Utilities.Transforms
{
    using System;

    /// <summary>
    /// Combined name and columns source.
    /// </summary>
    [System.CLSCompliant(true)]
    public class ColumnNamePair
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnNamePair"/> class.
        /// </summary>
        /// <param name="name">The column name.</param>
        /// <param name="source">The source of the column data.</param>
        public ColumnNamePair(string name, ColumnSource source)
        {
            this.Name = name;
            this.Source = source;
        }

        /// <summary>
        /// Gets the name of the column.
        /// </summary>
        /// <value>
        /// The name of the column.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the source of the column.
        /// </summary>
        /// <value>
        /// The source of the column.
        /// </value>
        public ColumnSource Source { get; private set; }

        /// <summary>
        /// Determines equality between this instance and another object - needed to use as a map key.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>True or false for equal</returns>
        public override bool Equals(object obj)
        {
            // An exact type test is used, so a subclass instance never equals a base instance,
            // even with the same name and source.
            if ((obj == null) || (this.GetType() != obj.GetType()))
            {
                return false;
            }

            var other = (ColumnNamePair)obj;

            // Name comparison is ordinal and case-sensitive, and two null names are equal.
            return (this.Name == other.Name) && (this.Source == other.Source);
        }

        /// <summary>
        /// Gets the hash code of the pair.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // The hash joins the name with the source's text. Equal pairs hash alike, and a null
            // name hashes as an empty string.
            var temp = this.Name + this.Source;
            return temp.GetHashCode();
        }
    }
}
