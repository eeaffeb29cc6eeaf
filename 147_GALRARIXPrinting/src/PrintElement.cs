using System;

namespace GALRARIX.Printing
{
	/// <summary>
	/// Printing an object is a lot more than just printing an object.
	/// The object has to be pre processed and the operations need to be broken
	/// into multiple pages. This class encapsulates the object to be printed along
	/// with additional information required for handing the printing operation suitably.
	/// </summary>
    public class PrintElement
    {
		/// <summary>
		/// Source of the element that needs to be printed.
		/// Can be a UIElment, Document, Visual, Pdf etc.
		/// </summary>
        public object Source { get; set; }

		/// <summary>
		/// A flag that will determine if this element can be printed in the same
		/// page as an element printed before it. A section console is an example
		/// where a new page has to be forcefully inserted.
		/// </summary>
        public bool InsertPageBreakBeforeSection { get; set; }

		/// <summary>
		/// Another flag that determines if this element needs to be fit in the
		/// remaining space of the page that it is printing on, or should this be 
		/// forcefully put in a new page. 
		/// </summary>
		public bool InsertPageBreakIfNotFitInRemainingSpace { get; set; }

		/// <summary>
		/// Text to be displayed on the page header
		/// </summary>
        public string PageHeader { get; set; }

		/// <summary>
		/// Name of the element to be printed.
		/// </summary>
        public string Name { get; set; }

		/// <summary>
		/// A flag that determines if the element will requie a linebreak
		/// before printing. For instance, this would not print after a table
		/// content has been printed needed.
		/// </summary>
        public bool IsLineBreakRequired { get; set; }

		/// <summary>
		/// Array of positions that the algorithm should attempt to break the 
		/// element at. 
		/// </summary>
		public double[] PageBreakRowCandidates { get; set; }
	}
}
