/*
 * Forwards each maintenance query or action to the wrapped Fluoro reader. Generate throws on a
 * null reader, unlike InjectorOperations.Generate, which returns null.
 */
using Apex.Device;

namespace SoftMaxPro.ParadigmPlugIn
{
	/// <summary>
	/// Generic maintenance operation about the multimode reader.
	/// </summary>
	internal class MultimodeMaintenanceOperations : IMaintenanceOperations
	{
		protected readonly Fluoro mFluoroReader;

		public static IMaintenanceOperations Generate( Fluoro reader )
		{
			if ( reader == null )
				throw new System.ArgumentNullException( "reader" );

			return new MultimodeMaintenanceOperations( reader );
		}

		protected MultimodeMaintenanceOperations( Fluoro reader )
		{
			mFluoroReader = reader;
		}

		public bool IsPlateInserted()
		{
			return mFluoroReader.IsPlateInserted();
		}

		public double GetMeasuredPlateHeight()
		{
			return mFluoroReader.GetMeasuredPlateHeight( 0.0 );
		}

		/// <summary>
		/// Returns null when the reader's config does not implement IInjectorSupport or reports
		/// injectors unsupported.
		/// </summary>
		public IInjectorOperations GetInjectorOperations()
		{
			var lmbX = mFluoroReader.Config as IInjectorSupport;

			if ( lmbX == null || !lmbX.InjectorsSupported )
				return null;

			return InjectorOperations.Generate( lmbX.GetInjectorMaintenance() );
		}

		public bool IsCartridgeDrawerClosed()
		{
			return ( mFluoroReader as FluoroNG ).IsUpperCartridgeDrawerInHomePosition();
		}

		public void CloseCartridgeDrawer()
		{
			( mFluoroReader as FluoroNG ).LoadUpperCartridgeCarrier();
		}

		public string GetPlateBarcode()
		{
			// An empty string is passed as the argument to the reader's barcode call.
			return mFluoroReader.GetPlateBarcode( "" );
		}
	}
}
