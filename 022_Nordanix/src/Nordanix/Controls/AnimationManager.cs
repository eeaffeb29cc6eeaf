/*
 * Drives Animation objects from a timer shared per thread. Each tick steps every active,
 * incomplete animation with the current time. CollectionChanged starts the timer while the
 * collection holds animations, stops it when the collection is empty, and raises
 * AnimationsChanged. BeginUpdate and EndUpdate defer that handling until the outermost update
 * ends. In design mode the timer is never started or stopped.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Nordanix.Controls
{
	public class AnimationManager: Component
	{
		#region Members
		/// <summary>
		/// ThreadStatic gives each thread its own timer, created lazily by Timer. Managers on one
		/// thread share it and pass themselves to each call.
		/// </summary>
		[ThreadStatic]
		private static ThreadedTimer _Timer;

		private TimeSpan _Frequency;
		private AnimationCollection _Animations;
		private int		UpdateCount;
		private bool	Changed;
		#endregion

		#region Constants
		protected internal const int DefaultFrequency = 30;
		#endregion

		#region Properties
		protected internal static ThreadedTimer Timer
		{
			get 
			{
				if (_Timer == null)
					_Timer = new ThreadedTimer();

				return _Timer;
			}
		}
		#endregion

		#region Construction/Destruction
		/// <summary>
		/// Initializes a new AnimationManager.
		/// </summary>
		/// <param name="container">An IContainer instance for the AnimationManager. Use this to specify an IContainer for an object that you are not sure 
		/// implements one by default. If this parameter is null, the AnimationManager will be created without a container.
		/// </param>
		public AnimationManager(IContainer container) : this()
		{
			if (container != null)
				container.Add(this); // NOTE: you must add before using methods/properties of the attached object
		}

		/// <summary>
		/// Initializes a new AnimationManager without a container.
		/// </summary>
		public AnimationManager() : base()
		{
			// 30 ms between ticks by default.
			_Frequency = TimeSpan.FromMilliseconds(AnimationManager.DefaultFrequency);
			_Animations = new AnimationCollection(this);
			UpdateCount = 0;
			Changed = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				StopTimer();
			}

			base.Dispose (disposing);
		}
		#endregion

		#region Public Properties
		public TimeSpan Frequency
		{
			get { return _Frequency; }

			set 
			{
				if (value != _Frequency)
				{
					_Frequency = value;

					// Only a running timer is restarted, so a new period takes effect without
					// starting an idle timer.
					if (Timer.IsTimerRunning(this))
						RestartTimer();
				}
			}
		}
		#endregion

		#region Events
		public event EventHandler AnimationStepBegin;
		public event EventHandler AnimationStepEnd;
		public event AnimationEventHandler AnimationStep;
		public event EventHandler AnimationsChanged;
		#endregion

		#region Public Methods
		public void BeginUpdate()
		{
			// Only the outermost BeginUpdate clears Changed, and nested calls just count. Every
			// call must be paired with an EndUpdate.
			int count = UpdateCount++;
			if (count == 0)
			{
				Changed = false;
				OnUpdatingChanged();
			}
		}

		public void EndUpdate()
		{
			UpdateCount--;
			// When the count returns to zero, OnUpdatingChanged replays a deferred
			// CollectionChanged if a change arrived during the update.
			if (UpdateCount == 0)
			{
				OnUpdatingChanged();
				Changed = false;
			}
		}

		public bool Updating
		{
			get { return UpdateCount > 0; }
		}

		public bool IsAnimating(Animation a)
		{
			return Animations.Contains(a);
		}
		#endregion

		#region Internal Methods
		internal AnimationCollection Animations
		{
			get { return _Animations; } 
		}

		internal void CollectionChanged()
		{
			// While updating, the change is only recorded.
			if (Updating)
			{
				Changed = true;
				return;
			}

			// Stop the timer if there are no more animations
			// Start the timer if its not started and there are animations
			if (_Animations.Count == 0)
				StopTimer();
			else
				StartTimer();

			OnAnimationsChanged();
		}
		#endregion

		#region Protected Methods
		protected void StopTimer()
		{
			if (!DesignMode)
				Timer.StopTimer(this);
		}

		protected void StartTimer()
		{
			if (!DesignMode && !Timer.IsTimerRunning(this))
				Timer.StartTimer(new ThreadedTimerTickEventHandler(TimerTick), _Frequency, null, this);
		}

		protected void RestartTimer()
		{
			if (DesignMode)
				return;

			StopTimer();
			StartTimer();
		}

		protected void TimerTick(object sender, ThreadedTimerTickEventArgs e)
		{
			// Each tick uses wall-clock time, so animations advance by real elapsed time even if
			// ticks are late.
			DoStepTimers(DateTime.Now);
		}

		protected void DoStepTimers(DateTime fireTime)
		{
			OnAnimationStepBegin();

			AnimationEventArgs eventArgs;

			// Iterates a copy because animations are removed below and handlers may change the
			// collection during the loop.
			ArrayList copyList = new ArrayList(_Animations);

			foreach (Animation a in copyList)
			{
				if (a.Active && !a.Complete)
				{
					eventArgs = new AnimationEventArgs(a);
					a.PerformStep(fireTime, eventArgs);

					// An Animate handler can clear Active on the args. Then AnimationStep is
					// skipped and the animation is deactivated.
					if (eventArgs.Active)
						OnAnimationStep(eventArgs);

					if (!eventArgs.Active)
						a.Active = false;
				}

				// Entries already inactive or complete in the snapshot are dropped without a step.
				if (!a.Active || a.Complete)
				{
					_Animations.Remove(a);
				}
			}

			OnAnimationStepEnd();
		}

		protected virtual void OnAnimationsChanged()
		{
			if (AnimationsChanged != null) AnimationsChanged(this, EventArgs.Empty);
		}

		protected virtual void OnAnimationStepBegin()
		{
			if (AnimationStepBegin != null) AnimationStepBegin(this, EventArgs.Empty);
		}

		protected virtual void OnAnimationStepEnd()
		{
			if (AnimationStepEnd != null) AnimationStepEnd(this, EventArgs.Empty);
		}

		protected virtual void OnAnimationStep(AnimationEventArgs e)
		{
			if (AnimationStep != null) AnimationStep(this, e);
		}

		protected virtual void OnUpdatingChanged()
		{
			if (Changed) CollectionChanged();
		}
		#endregion
	}

}
