using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ParadigmPlugIn
{	
	/// <summary>
	/// Factory class of ZoomWellControl implements IZoomWellControl interface
	/// </summary>
	public static class ZoomWellControlFactory
	{
		#region factoryMethods
		/// <summary>
		/// Generates a zoom well control object.
		/// <remarks>
		/// SoftMax Pro will pass in information about the plates needed for ZoomWellControl and call
		/// the desired method(s).
		/// For SoftMax Pro to know which methods will be called on your behalf, please see the documentation for ZoomWellControl.
		/// The ZoomWellControl object will always be created on the UI thread.
		/// </remarks>
		/// </summary>
		/// <returns></returns>
		/// <param name="readType"></param>
		public static IZoomWellControl Generate(ReadType readType)
		{
			switch(readType)
			{
				case ReadType.MembraneScan:
					// A new control is made on every call, and no instance is shared.
					return new MembraneZoomWellControl();
				default:
					// Read types other than membrane have no zoom-well control.
					return null;
			}
		}

		#endregion
	}
}
