using System;
using System.Collections.Generic;

namespace GALRARIX.CommonInterfaces.ReaderWriter.CompoundSourceLibrary
{
	/// <summary>
	/// Compares reader group and source names ordinally, ignoring case.
	/// </summary>
	public class IgnoreCaseComparer : IEqualityComparer<string>
	{
		public bool Equals( string x, string y )
		{
			return string.Equals( x, y, StringComparison.OrdinalIgnoreCase );
		}

		public int GetHashCode( string obj )
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode( obj );
		}
	}
}
