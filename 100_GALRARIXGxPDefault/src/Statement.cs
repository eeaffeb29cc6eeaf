using System;
using System.Xml.Serialization;
using GALRARIX.GxPModelInterface;

namespace GALRARIX.GxPDefault
{
	/// <summary>
	///     A default implementation of the IStatement
	/// </summary>
	public class Statement : IStatement
	{
		public string StatementTitle { get; set; }
		public string Content { get; set; }
		public string Note { get; set; }

		public string SignatureTimeStamp { get; set; }
		public string SignatureUserId { get; set; }
		public string SignatureUserName { get; set; }

		/// <summary>
		/// Included in XML serialization, so the signer's guid is kept after a save and reload.
		/// </summary>
		[XmlElement]
		public Guid SignatureUserGuid { get; set; }

		/// <summary>
		/// Nothing here ties this flag to the signature fields, so it can be true with them empty.
		/// </summary>
		public bool IsSigned { get; set; }

		/// <summary><para>Specifies whether the note input box is visible on the statement view.</para>
		///     <para>If the note is not visible when signing the statement then no note will be added.</para></summary>
		public bool IsSigningNoteVisible { get; set; }
	}
}
