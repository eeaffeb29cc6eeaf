/*
 * A group column carrying a read-only description id; Clone rebuilds it with the same id and
 * copies the base column state through CopyGroupColumn.
 */
namespace GALRARIX.PlateMapModel
{
	public class DescriptionColumn : GroupColumn
	{
		private int mDescriptionId;
		// ctor
		public DescriptionColumn( int descriptionId )
		{
			mDescriptionId = descriptionId;
		}


		public int DescriptionId
		{
			get
			{
				return mDescriptionId;
			}
		}


		public override object Clone()
		{
			DescriptionColumn c = new DescriptionColumn( mDescriptionId );
			CopyGroupColumn( c );
			return c;
		}

	}
}
