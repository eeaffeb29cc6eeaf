/*
 * Orders source names case-insensitively by current culture, after an ordinal ignore-case equality
 * check that returns zero directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;


namespace SoftMaxPro.CompoundSourceLibrary
{
	class CompareSourceName : IComparer<String>
	{
		public int Compare( string x, string y )
		{
			if ( x.Equals( y, StringComparison.OrdinalIgnoreCase ) )
			{
				return 0;
			}

			return String.Compare( x, y, true, CultureInfo.CurrentCulture );
		}		
	}
}
