/*
 * Moves and resizes one WinForms Control from its current bounds to a target rectangle over
 * Duration, using Animation objects from an AnimationManager. Each request builds an
 * AnimationInstance that snapshots Control.Bounds, joins Instances and, on each Animate event,
 * interpolates only the fields flagged in AnimationType. On AnimationEnd it applies the end
 * bounds, leaves Instances and raises Finished, which ControlAnimateAction passes on to an
 * ActionQueue. Control must be set before any animate, Go or enqueue call, since all of them read
 * it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Nordanix.Controls
{
	[ToolboxBitmap(typeof(BorderPanel), "Animation.ControlAnimator.bmp")]
	public class ControlAnimator : System.ComponentModel.Component
	{
		/// <summary>
		/// One running animation of Control; it fixes its start and end bounds once and writes to
		/// Control on each tick of its own Animation.
		/// </summary>
		protected class AnimationInstance
		{
			private Rectangle StartPos, CurrentPos, EndPos;
			private AnimationType Type;
			private Nordanix.Controls.Animation _Animation;
			private ControlAnimator Owner;

			/// <summary>
			/// Set only in OnAnimationEnd, so a caller that finds it true right after Start knows
			/// Finished has already been raised.
			/// </summary>
			private bool _HasFinished = false;
			public bool HasFinished { get { return _HasFinished; } }
			public event EventHandler Finished;

			public AnimationInstance(ControlAnimator owner, Rectangle start, Rectangle end, AnimationType type)
			{
				StartPos = start;
				CurrentPos = start;
				EndPos = end;
				Type = type;
				Owner = owner;
				_Animation = new Nordanix.Controls.Animation(owner.AnimationManager);
			}

			/// <summary>
			/// Start bounds come from Control.Bounds at the moment of the call, so back-to-back
			/// calls each start from wherever the control is then.
			/// </summary>
			public static AnimationInstance Create(ControlAnimator owner, Rectangle end, AnimationType type)
			{
				AnimationInstance ai = new AnimationInstance(owner, owner.Control.Bounds, end, type);
				ai.Start();
				return ai;
			}

			public void Start()
			{
				Owner.Instances.Add(this);
				_Animation.AnimationEnd += new EventHandler(OnAnimationEnd);
				_Animation.Animate += (sender, e) => OnAnimate(sender, e);
				// Duration is a TimeSpan copied here, so changing the animator's Duration
				// afterwards affects only instances started later.
				_Animation.Duration = Owner.Duration;
				_Animation.Active = true;
			}

			private void OnAnimationEnd(object sender, EventArgs e)
			{
				// Applying value 1 sets every flagged field exactly to EndPos, whatever Value the
				// last Animate tick reported, before the instance leaves Instances and reports
				// Finished.
				UpdateControl(1f);
				Owner.Instances.Remove(this);
				_HasFinished = true;
				Finished?.Invoke(this, EventArgs.Empty);
			}

			private void OnAnimate(object sender, AnimateEventArgs e)
			{
				UpdateControl(_Animation.Value);
			}

			/// <summary>
			/// Linear blend truncated toward zero: Interpolate(10, 110, 0.25) gives 10 + (int)25 =
			/// 35, and Interpolate(0, -5, 0.5) gives 0 + (int)-2.5 = -2.
			/// </summary>
			private static int Interpolate(int x, int y, double d)
			{
				return x + (int)((y - x) * d);
			}

			private void UpdateControl(double v)
			{
				if (Owner.Control.IsDisposed)
				{
					// Quietly return.  No need to throw exception.
					return;
				}

				// Fields not flagged in Type keep the control's current value, so an X-only
				// animation leaves Y, Width and Height as they are now.
				int
					x = Owner.Control.Location.X,
					y = Owner.Control.Location.Y,
					width = Owner.Control.Width,
					height = Owner.Control.Height;

				if ((Type & AnimationType.X) != 0)
				{
					x = Interpolate(StartPos.X, EndPos.X, v);
				}

				if ((Type & AnimationType.Y) != 0)
				{
					y = Interpolate(StartPos.Y, EndPos.Y, v);
				}

				if ((Type & AnimationType.Width) != 0)
				{
					width = Interpolate(StartPos.Width, EndPos.Width, v);
				}

				if ((Type & AnimationType.Height) != 0)
				{
					height = Interpolate(StartPos.Height, EndPos.Height, v);
				}

				// A lone Width or Height flag sets just that property so Location is not
				// rewritten; any other combination, such as X | Y, writes all four values through
				// Bounds.
				if (Type == AnimationType.Width)
				{
					Owner.Control.Width = width;
				}
				else if (Type == AnimationType.Height)
				{
					Owner.Control.Height = height;
				}
				else
				{
					Owner.Control.Bounds = new Rectangle(x, y, width, height);
				}
			}

		}

		/// <summary>
		/// Queue step that starts an animation when ActionQueue calls Go and calls Finished once
		/// that animation ends.
		/// </summary>
		public class ControlAnimateAction : ActionQueue.Action
		{
			private ControlAnimator Animator;
			private Rectangle Rect;
			private AnimationType Type;

			public ControlAnimateAction(ControlAnimator animator, Rectangle rect, AnimationType type)
			{
				Animator = animator;
				Rect = rect;
				Type = type;
			}

			public ControlAnimateAction(ControlAnimator animator, Rectangle rect) : this(animator, rect, AnimationType.All) {}

			public ControlAnimateAction(ControlAnimator animator, Point location) : this(animator, new Rectangle(location, Size.Empty), AnimationType.X | AnimationType.Y) {}

			public ControlAnimateAction(ControlAnimator animator, Size size) : this(animator, new Rectangle(Point.Empty, size), AnimationType.Width | AnimationType.Height) {}

			public override void Go()
			{
				// Start bounds are read from Control when Go runs, not when the action was
				// created; only the target rectangle was fixed earlier.
				AnimationInstance ai = Animator.CreateAnimate(Rect, Type);

				// Covers an animation that ended during Start, before a Finished handler could be
				// attached; without this branch Finished would never be called.
				if (ai.HasFinished) {
					Finished();
				} else {
					ai.Finished += (sender, e) => OnFinished(sender, e);
				}
			}

			private void OnFinished(object sender, EventArgs e)
			{
				Finished();
			}
		}

		/// <summary>
		/// Bit flags naming which bounds fields an animation changes; All is 0xF.
		/// </summary>
		[Flags]
		public enum AnimationType
		{
			None = 0x0,
			Width = 0x1,
			Height = 0x2,
			X = 0x4,
			Y = 0x8,
			All = Width | Height | X | Y
		}

		#region Properties and members
		private System.ComponentModel.Container components;
		private AnimationManager _AnimationManager;
		private System.Windows.Forms.Control _Control;
		/// <summary>
		/// True only until the first assignment to AnimationManager; it marks the manager built by
		/// a constructor, which the setter disposes on replacement.
		/// </summary>
		private bool _IOwnAnimationManager = true;

		private System.TimeSpan _Duration = System.TimeSpan.FromSeconds(.25);

		protected System.Collections.ArrayList Instances = new System.Collections.ArrayList();
		#endregion

		#region Constructors and destructors
		public ControlAnimator(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
			// This manager is created by the animator and counted as owned, so it is disposed when
			// replaced or when the animator is disposed.
			_AnimationManager = new AnimationManager(container);
		}

		public ControlAnimator()
		{
			InitializeComponent();
			_AnimationManager = new AnimationManager();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// Going through the setter disposes the manager only if this animator created it;
				// a manager assigned from outside is just released.
				this.AnimationManager = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region AnimationManager property

		public AnimationManager AnimationManager
		{
			get { return _AnimationManager; }
			set
			{
				if (_AnimationManager != null && _IOwnAnimationManager)
				{
					_AnimationManager.Dispose();
				}
				_AnimationManager = value;
				_IOwnAnimationManager = false;
			}
		}
		#endregion

		#region Duration property

		public System.TimeSpan Duration
		{
			get 
			{
				return this._Duration;
			}
			set
			{
				this._Duration = value;
			}
		}

		/// <summary>
		/// The designer writes Duration only when it differs from the 0.25 second default set on
		/// _Duration.
		/// </summary>
		protected bool ShouldSerializeDuration()
		{
			return this._Duration.TotalSeconds != 0.25;
		}
		#endregion

		#region Control property
		public System.Windows.Forms.Control Control
		{
			get
			{
				return this._Control;
			}
			set
			{
				this._Control = value;
			}
		}
		#endregion

		#region Animation Methods
		/// <summary>
		/// Animates width.  Synchronous.
		/// </summary>
		/// <param name="newWidth"></param>
		public void AnimateWidth(int newWidth)
		{
			// The target keeps the current location and height; with only Width flagged, just
			// Width is set on each tick.
			AnimationInstance.Create(this,
				new Rectangle(this.Control.Location.X, this.Control.Location.Y, newWidth, this.Control.Height), AnimationType.Width);
		}

		/// <summary>
		/// Animates height.  Synchronous.
		/// </summary>
		/// <param name="newHeight"></param>
		public void AnimateHeight(int newHeight)
		{
			AnimationInstance.Create(this,
				new Rectangle(this.Control.Location.X, this.Control.Location.Y, this.Control.Width, newHeight), AnimationType.Height);
		}

		/// <summary>
		/// Animates location.  Synchronous.
		/// </summary>
		/// <param name="newLocation"></param>
		public void AnimateLocation(Point newLocation)
		{
			AnimationInstance.Create(this, new Rectangle(newLocation, Control.Size), AnimationType.X | AnimationType.Y);
		}

		/// <summary>
		/// Animates all properties.  Synchronous.
		/// </summary>
		/// <param name="rect"></param>
		public void Animate(Rectangle rect)
		{
			AnimationInstance.Create(this, rect, AnimationType.All);
		}

		/// <summary>
		/// Animate the specified properties to the specified values.  Synchronous.
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="type"></param>
		public void Animate(Rectangle rect, AnimationType type)
		{
			AnimationInstance.Create(this, rect, type);
		}

		protected AnimationInstance CreateAnimate(Rectangle rect, AnimationType type)
		{
			return AnimationInstance.Create(this, rect, type);
		}
		#endregion

		#region Action Methods
		public ControlAnimateAction CreateAction(Rectangle rect, AnimationType type)
		{
			return new ControlAnimateAction(this, rect, type);
		}

		public ControlAnimateAction CreateAction(Rectangle rect)
		{
			return new ControlAnimateAction(this, rect);
		}

		public ControlAnimateAction CreateAction(Point location)
		{
			return new ControlAnimateAction(this, location);
		}

		public ControlAnimateAction CreateAction(Size size)
		{
			return new ControlAnimateAction(this, size);
		}
		#endregion

		#region Queue Methods
		/// <summary>
		/// The target rectangle is computed from Control at enqueue time, but only its width is
		/// applied, and the start width is read when Go runs.
		/// </summary>
		public void EnqueueAnimateWidth(ActionQueue queue, int newWidth)
		{
			queue.Enqueue(new ControlAnimateAction(
				this, new Rectangle(this.Control.Location.X, this.Control.Location.Y, newWidth, this.Control.Height), AnimationType.Width));
		}

		public void EnqueueAnimateHeight(ActionQueue queue, int newHeight)
		{
			queue.Enqueue(new ControlAnimateAction(
				this, new Rectangle(this.Control.Location.X, this.Control.Location.Y, this.Control.Width, newHeight), AnimationType.Height));
		}

		public void EnqueueAnimateLocation(ActionQueue queue, Point newLocation)
		{
			queue.Enqueue(new ControlAnimateAction(this, new Rectangle(newLocation, Control.Size), AnimationType.X | AnimationType.Y));
		}

		public void EnqueueAnimate(ActionQueue queue, Rectangle rect)
		{
			queue.Enqueue(new ControlAnimateAction(this, rect, AnimationType.All));
		}

		public void EnqueueAnimate(ActionQueue queue, Rectangle rect, AnimationType type)
		{
			queue.Enqueue(new ControlAnimateAction(this, rect, type));
		}
		#endregion
	}
}
