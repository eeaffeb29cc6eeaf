/*
 * Enumerates every plane location from the origin up to an inclusive maximum, counting like an
 * odometer. The outer class holds the maximum and hands each caller a fresh enumerator, so
 * iterations do not share progress. The enumerator keeps no counter of its own: each MoveNext
 * derives the next location from the current one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities
{
	/// <summary>
	/// Iterator class for iterating through a dataset dimension location space.
	/// Safe to use as a foreach enumerator.
	/// </summary>
	/// <remarks>
	/// The iteration steps through Channel first, then Stage, then Z and finally Time,
	/// up to and including the values of the maximum location.
	/// </remarks>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Naming",
		"CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class PlaneLocationIterator : IEnumerable<SinglePlaneLocation>
	{
		private readonly SinglePlaneLocation _maxLocation;

		public PlaneLocationIterator(SinglePlaneLocation maxLocation)
		{
			if (maxLocation == null)
			{
				throw new System.ArgumentNullException("maxLocation");
			}

			// The reference is stored, not copied; the enumerator reads it on every step, so
			// changing its steps mid-loop changes the bounds.
			_maxLocation = maxLocation;
		}

		public IEnumerator<SinglePlaneLocation> GetEnumerator()
		{
			return new PlaneLocationEnumerator(_maxLocation);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private class PlaneLocationEnumerator : IEnumerator<SinglePlaneLocation>
		{
			private readonly SinglePlaneLocation _maxLocation;
			private bool _alreadyDisposed;

			public PlaneLocationEnumerator(SinglePlaneLocation maxLocation)
			{
				_maxLocation = maxLocation;
			}

			#region IEnumerator<SinglePlaneLocation> Members

			public SinglePlaneLocation Current { get; private set; }

			#endregion

			#region IEnumerator Members

			object IEnumerator.Current
			{
				get { return this.Current; }
			}
			#endregion

			#region IDisposable Members

			public void Dispose()
			{
				Dispose(true);
				System.GC.SuppressFinalize(this);
			}

			#endregion

			protected virtual void Dispose(bool isDisposing)
			{
				if (_alreadyDisposed)
				{
					return;
				}
				_alreadyDisposed = true;
			}

			#region IEnumerator<SinglePlaneLocation> Members

			public bool MoveNext()
			{
				// A null Current means not started, so the first call always yields the origin,
				// even when a maximum step is negative.
				if (this.Current == null)
				{
					this.Current = new SinglePlaneLocation(0, 0, 0, 0);
					return true;
				}
				
				// A new object is built before incrementing, so a location already handed to the
				// caller is never changed afterwards.
				this.Current = new SinglePlaneLocation(
					this.Current.ZStep,
					this.Current.TimeStep,
					this.Current.ChannelStep,
					this.Current.StageStep);

				++this.Current.ChannelStep;

				if (this.Current.ChannelStep > _maxLocation.ChannelStep)
				{
					this.Current.ChannelStep = 0;
					++this.Current.StageStep;
				}

				if (this.Current.StageStep > this._maxLocation.StageStep)
				{
					this.Current.StageStep = 0;
					++this.Current.ZStep;
				}

				if (this.Current.ZStep > this._maxLocation.ZStep)
				{
					this.Current.ZStep = 0;
					++this.Current.TimeStep;
				}

				// With maximum Z=1, time 0, channel 1, stage 0, four locations are yielded, the
				// product of each step plus one. Current is then left past the maximum, and later
				// calls keep returning false.
				if (this.Current.TimeStep > this._maxLocation.TimeStep)
				{
					return false;
				}

				return true;
			}

			public void Reset()
			{
				// Setting null makes the next MoveNext restart at the origin.
				Current = null;
			}
			#endregion
		}
	}
}
