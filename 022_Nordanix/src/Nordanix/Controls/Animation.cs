/*
 * Tracks progress as elapsed time clamped between zero and Duration, running forward or backward
 * according to Increasing. On each tick the AnimationManager calls PerformStep with the current
 * time. The step adds or subtracts the time since the last step, raises Animate, and raises
 * AnimationEnd once the end in the current direction is reached. The manager drops inactive or
 * complete animations, so activating, rewinding or reversing one re-adds it.
 */
using System;
using System.ComponentModel;

namespace Nordanix.Controls
{
	public class Animation
	{
		private bool _Active;
		private AnimationManager _Owner;
		private TimeSpan _Duration;
		private TimeSpan _Total;
		private DateTime _LastStep;
		private bool _Increasing;
		private object _Tag;

		public Animation(AnimationManager owner)
		{
			if (owner == null) throw new ArgumentNullException("owner", "An Animation must be associated with an AnimationManager.");

			_Owner = owner;
			_Active = false;
			// The default duration is ten timer periods: 300 ms at the 30 ms default frequency.
			_Duration = TimeSpan.FromTicks(owner.Frequency.Ticks * 10);
			_Total = TimeSpan.Zero;
			_LastStep = DateTime.Now;
			_Increasing = true;
			_Tag = null;
		}

		public AnimationManager Owner
		{
			get { return _Owner; }
		}

		protected void Enqueue()
		{
			_Owner.Animations.Add(this);
		}

		/// <summary>
		/// Example: increasing, 280 of 300 ms done, next step 40 ms later. The total clamps to 300,
		/// Value becomes 1, Complete turns true and AnimationEnd fires in this same step.
		/// </summary>
		protected internal virtual void PerformStep(DateTime time, AnimateEventArgs e)
		{
			if (_Increasing) 
				_Total += time - _LastStep;
			else
				_Total -= time - _LastStep;

			if (_Total < TimeSpan.Zero)
				_Total = TimeSpan.Zero;
			else if (_Total > _Duration)
				_Total = _Duration;

			_LastStep = time;

			OnAnimate(e);

			if (Complete) OnAnimationEnd();
		}

		protected virtual void OnAnimate(AnimateEventArgs e)
		{
			if (Animate != null) Animate(this, e);
		}

		protected virtual void OnAnimationStart()
		{
			if (AnimationStart != null) AnimationStart(this, EventArgs.Empty);
		}

		protected virtual void OnAnimationEnd()
		{
			if (AnimationEnd != null) AnimationEnd(this, EventArgs.Empty);
		}

		protected virtual void OnIncreasingChanged()
		{
		}

		protected virtual void OnActiveChanged()
		{
		}

		/// <summary>
		/// A complete, active, increasing animation has been dropped by the manager, so rewinding
		/// it must re-add it.
		/// </summary>
		public void MoveToStart()
		{
			bool wasComplete = Active && Increasing && Complete;

			_LastStep = DateTime.Now;
			_Total = TimeSpan.Zero;
			
			if (wasComplete)
				Enqueue();
		}

		public void MoveToEnd()
		{
			bool wasComplete = Active && !Increasing && Complete;

			_LastStep = DateTime.Now;
			_Total = Duration;
			
			if (wasComplete)
				Enqueue();
		}

		public bool IsAnimating
		{
			get {return Active && !Complete;}
		}

		[Description("Indicates whether the animation is live.")]
		public bool Active
		{
			get { return _Active; } 
				
			set 
			{ 
				if (value != _Active)
				{
					_Active = value;

					// Resetting _LastStep keeps idle time out of the first step. Turning Active
					// off only clears the flag, and the manager removes the animation on its next
					// tick.
					if (value && !Complete)
					{
						_LastStep = DateTime.Now;
						Enqueue();
						OnAnimationStart();
					}

					OnActiveChanged();
				}
			}
		}

		[Description("Indicates the duration of the animation.")]
		public TimeSpan Duration
		{
			get { return _Duration; } 

			set 
			{
				if (value != _Duration)
				{
					// Keeps the same fraction done: at Value 0.5, a new duration of 600 ms sets
					// the total to 300 ms.
					_Total = TimeSpan.FromMilliseconds(value.TotalMilliseconds * this.Value);
					_Duration = value;
				}
			}
		}

		[Description("Indicates the current position of the animation along its travel (between 0 and 1, inclusive).")]
		public virtual double Value
		{
			get 
			{
				// A zero duration counts as already at the end of its direction.
				if (_Duration.Ticks == 0) return Increasing ? 1 : 0;
				return Math.Min(1, Math.Max(0, _Total.TotalMilliseconds / _Duration.TotalMilliseconds));
			}
		}

		[Description("Indicates the direction of travel for this animation.")]
		public virtual bool Increasing
		{
			get { return _Increasing; } 
			set 
			{
				if (value != _Increasing)
				{
					// Reversing a completed animation makes it incomplete again, so it is put back
					// with the manager and its clock reset.
					if (Active && Complete)
					{
						_LastStep = DateTime.Now;
						Enqueue();
					}

					_Increasing = value;
					OnIncreasingChanged();
				} 
			}
		}

		[Description("Indicates whether this animation has completed its travel.")]
		public virtual bool Complete
		{
			get { return Increasing && _Total >= _Duration || !Increasing && _Total <= TimeSpan.Zero; }
		}

		[Description("An application-defined tag for this animation.")]
		public object Tag
		{ 
			get { return _Tag; } 
			set { _Tag = value; }
		}

		[Description("Fires when the animation starts its travel.")]
		public event EventHandler AnimationStart;
		
		[Description("Fires when the animation is stepping along its travel.")]
		public event AnimateEventHandler Animate;

		[Description("Fires when the animation has finished or is cancelled.")]
		public event EventHandler AnimationEnd;
	}
}
