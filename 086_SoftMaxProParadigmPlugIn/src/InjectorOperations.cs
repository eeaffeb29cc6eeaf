/*
 * Reports maintenance status for injectors 1 and 2 from an IInjectorMaintenance config: how long
 * each has been marked dirty against the warn and error limits, whether each tubing volume counter
 * exceeds its replacement limits, and whether wash mode is active. Generate returns null for a
 * null config, so callers must check the result. SetTimeStampForInjectors writes the dirty flags
 * that the warning and error properties later read back as timestamps.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using Apex.Device;

namespace SoftMaxPro.ParadigmPlugIn
{
	/// <summary>
	/// Generic maintenance operation about the injectors.
	/// </summary>
	internal class InjectorOperations : IInjectorOperations
	{
		protected readonly IInjectorMaintenance mLmbConfig;

		/// <summary>
		/// Returns null rather than throwing, so a reader without injector maintenance yields no
		/// operations object.
		/// </summary>
		public static IInjectorOperations Generate( IInjectorMaintenance config )
		{
			if ( config == null )
				return null;

			return new InjectorOperations( config );
		}

		protected InjectorOperations( IInjectorMaintenance config )
		{
			mLmbConfig = config;
		}

		/// <summary>
		/// Only injector numbers 1 and 2 are checked, so the list holds at most those two.
		/// </summary>
		public IEnumerable<int> InjectorsInWarningState
		{
			get
			{
				var inWarningState = new List<int>();
				if ( DoesInjectorTimestampExceedLimit( 1, mLmbConfig.InjectorDirtyWarnLimit ) )
					inWarningState.Add( 1 );
				if ( DoesInjectorTimestampExceedLimit( 2, mLmbConfig.InjectorDirtyWarnLimit ) )
					inWarningState.Add( 2 );
				return inWarningState;
			}
		}

		public IEnumerable<int> InjectorsInErrorState
		{
			get
			{
				var inErrorState = new List<int>();
				if ( DoesInjectorTimestampExceedLimit( 1, mLmbConfig.InjectorDirtyErrorLimit ) )
					inErrorState.Add( 1 );
				if ( DoesInjectorTimestampExceedLimit( 2, mLmbConfig.InjectorDirtyErrorLimit ) )
					inErrorState.Add( 2 );
				return inErrorState;
			}
		}

		public void SetTimeStampForInjectors( IEnumerable<int> injectors )
		{
			// An empty list returns without calling SetInjectorsDirty; otherwise both flags are
			// passed, so an injector missing from the list is sent false.
			if ( !injectors.Any() )
				return;

			var injector1Dirty = injectors.Contains( 1 );
			var injector2Dirty = injectors.Contains( 2 );

			mLmbConfig.SetInjectorsDirty( injector1Dirty, injector2Dirty );
		}

		public IEnumerable<int> TubingInWarningState
		{
			get
			{
				var inWarningState = new List<int>();
				// The comparison is strict: a counter equal to the limit is not reported.
				if ( mLmbConfig.GetTubingVolumeCounter( 1 ) > mLmbConfig.TubingReplacementWarnLimit )
					inWarningState.Add( 1 );
				if ( mLmbConfig.GetTubingVolumeCounter( 2 ) > mLmbConfig.TubingReplacementWarnLimit )
					inWarningState.Add( 2 );
				return inWarningState;
			}
		}

		public IEnumerable<int> TubingInErrorState
		{
			get
			{
				var inErrorState = new List<int>();
				if ( mLmbConfig.GetTubingVolumeCounter( 1 ) > mLmbConfig.TubingReplacementErrorLimit )
					inErrorState.Add( 1 );
				if ( mLmbConfig.GetTubingVolumeCounter( 2 ) > mLmbConfig.TubingReplacementErrorLimit )
					inErrorState.Add( 2 );
				return inErrorState;
			}
		}

		public bool InjectorWashModeActive
		{
			get 
			{ 
				return mLmbConfig.GetInjectorState() == InjectorState.WashMode;
			}
		}

		private bool DoesInjectorTimestampExceedLimit( int injectorNumber, int limit )
		{
			var timestamp = mLmbConfig.GetInjectorTimeStamp( injectorNumber );
			// A stored value of 0 or 1 counts as no recorded time, so the injector is never
			// reported.
			if ( timestamp <= 1 )
				return false;

			// The stored value is read as DateTime ticks and compared with local Now; for example,
			// dirty 90 minutes ago with limit 60 gives 90 > 60, so true.
			var timeDirty = new System.DateTime( timestamp );
			var timeSpan = System.DateTime.Now.Subtract( timeDirty );

			return timeSpan.TotalMinutes > limit;
		}
	}
}
