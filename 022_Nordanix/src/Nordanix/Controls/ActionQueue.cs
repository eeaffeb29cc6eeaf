/*
 * Runs queued actions one at a time in arrival order. Enqueue starts the head at once if the queue
 * was idle. The head stays queued while it runs and is removed and disposed only when it calls
 * Finished, which returns control through OnFinished to start the next action. An action can veto
 * its own start through its Starting event. Actions that finish inside Go make the chain run as
 * nested calls within the Enqueue that triggered it. Timed actions return from Go and resume the
 * queue later from an animation or timer callback.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Utilities;

namespace Nordanix.Controls
{
	/// <summary>
	/// ActionQueue provides a mechanism to queue and execute
	/// asynchronous actions in a first-in, first-out order.
	/// </summary>
	public class ActionQueue : Component
	{
		#region Members
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds every pending action, and its head is the one running, so a count of one right
		/// after Enqueue means the queue was idle.
		/// </summary>
		private Queue _Queue = new Queue();
		#endregion

		#region Construction and destruction
		public ActionQueue(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public ActionQueue()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                if (components != null)
                {
                    components.Dispose();
                }
				// Clear disposes every remaining action, including one still running, so a pending
				// PauseAction timer is released with the queue.
				Clear();
			}

			base.Dispose (disposing);
		}
		#endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

		#region Events
		public event ActionEventHandler ActionStarted;
		public event ActionEventHandler ActionFinished;

		protected virtual void OnActionStarted(ActionEventArgs e)
		{
			if (ActionStarted != null) ActionStarted(this, e);
		}

		protected virtual void OnActionFinished(ActionEventArgs e)
		{
			if (ActionFinished != null) ActionFinished(this, e);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Drains the queue by disposing each action. It raises no ActionFinished events and starts
		/// nothing.
		/// </summary>
		public void Clear()
		{
			while(_Queue.Count > 0)
				DequeueAction();
		}

		/// <summary>
		/// Called through Action.Finished when the head completes. The finished head is still
		/// queued when ActionFinished fires, so an action enqueued by a handler is appended rather
		/// than started at once.
		/// </summary>
		public virtual void OnFinished(Action action)
		{
			OnActionFinished(new ActionEventArgs(action));

			// Dequeue on an empty Queue throws, so this check makes a Finished call after Clear
			// harmless.
			if (_Queue.Count > 0)
			{
				DequeueAction();
				RunNextAction();
			}
		}

		/// <summary>
		/// The owner is set before queuing so the action's Finished can reach OnFinished.
		/// </summary>
		public virtual void Enqueue(Action action)
		{
			action.SetOwner(this);

			_Queue.Enqueue(action);

			if (_Queue.Count == 1)
				RunNextAction();
		}

		/// <summary>
		/// Peeks instead of dequeuing, which keeps the running action at the head until it
		/// finishes. A cancelled action is disposed without ActionStarted or Go, and the method
		/// recurses to the next one.
		/// </summary>
		protected virtual void RunNextAction()
		{
			if (_Queue.Count == 0) return;

			Action action = (Action)_Queue.Peek();
			CancelEventArgs e = new CancelEventArgs();
			action.OnActionStarting(e);
			if (!e.Cancel)
			{
				OnActionStarted(new ActionEventArgs(action));
				action.Go();
			}
			else
			{
				DequeueAction();
				RunNextAction();
			}
		}

		private void DequeueAction()
		{
			Action action = (Action)_Queue.Dequeue();
			action.Dispose();
		}
		#endregion

		#region Class Action
		/// <summary>
		/// Base for queued work. Go must call Finished once when the work is done, or the queue
		/// never moves past this action. Dispose runs when the queue removes the action.
		/// </summary>
		public abstract class Action: IDisposable
		{
			private ActionQueue _Owner;

			public ActionQueue Owner
			{
				get {return _Owner;}
			}

			public event CancelEventHandler Starting;
			public event EventHandler Started;

			internal void SetOwner(ActionQueue aq)
			{
				_Owner = aq;
			}

			public virtual void OnActionStarting(CancelEventArgs e)
			{
				if (Starting != null) Starting(this, e);
			}

			public virtual void OnActionStarted(EventArgs e)
			{
				if (Started != null) Started(this, e);
			}

			public void Finished()
			{
				if (Owner != null) Owner.OnFinished(this);
			}

			public abstract void Go();

			public virtual void Dispose()
			{
			}
		}
		#endregion

		#region Class InterpolateAction
		/// <summary>
		///	Interpolate is used to increase and/or decrease the opacity of a form.
		/// This ActionQueue.Action is used to fade in and out of forms.
		/// </summary>
		public class InterpolateAction: Action
		{
			private object OwnerControl;
			private int StartAlpha;
			private int EndAlpha;
			private string FieldName;
			private AnimationManager Manager;
			private TimeSpan Duration;

			/// <summary>
			/// fieldOrPropertyName names an instance property or field, public or not, on owner
			/// that accepts an int.
			/// </summary>
			public InterpolateAction(object owner, string fieldOrPropertyName, AnimationManager manager, int startAlpha, int endAlpha, TimeSpan duration)
			{
				OwnerControl = owner;
				StartAlpha = startAlpha;
				EndAlpha = endAlpha;
				FieldName = fieldOrPropertyName;
				Manager = manager;
				Duration = duration;
			}

			/// <summary>
			/// A fresh Animation is made and activated on each Go, which registers it with the
			/// manager. The action finishes from the AnimationEnd callback.
			/// </summary>
			public override void Go()
			{
				// Start the action.
				SetAlpha(StartAlpha);

				Animation anim = new Animation(Manager);
				anim.Duration = Duration;
				anim.Animate += new AnimateEventHandler(OnAnimate);
				anim.AnimationEnd += new EventHandler(OnAnimateFinished);
				anim.Active = true;
			}

			private void OnAnimate(object sender, AnimateEventArgs e)
			{
				Animation anim = (Animation)sender;
				int alpha = Interpolate(StartAlpha, EndAlpha, anim.Value);
				SetAlpha(alpha);
			}

			/// <summary>
			/// Linear blend with the product truncated toward zero: 0 to 255 at v = 0.5 gives 127,
			/// and 255 to 0 gives 128.
			/// </summary>
			private static int Interpolate(int start, int end, double v)
			{
				return start + (int)((end-start)*v);
			}

			private void OnAnimateFinished(object sender, EventArgs e)
			{
				SetAlpha(EndAlpha);
				Finished();
			}

			private void SetAlpha(int alpha)
			{
				// A property of that name wins over a field. One of the two must exist on the
				// runtime type.
				PropertyInfo prop = OwnerControl.GetType().GetProperty(FieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop != null)
				{
					prop.SetValue(OwnerControl, alpha, null);
					return;
				}

				FieldInfo field = OwnerControl.GetType().GetField(FieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				field.SetValue(OwnerControl, alpha);
			}
		}
		#endregion

		#region Class ChangeVisibilityAction
		public class ChangeVisibilityAction: Action
		{
			private Control Control;
			private bool Visible;

			public ChangeVisibilityAction(Control ctrl, bool visible)
			{
				Control = ctrl;
				Visible = visible;
			}

			public override void Go()
			{
				// Completes synchronously, so Finished starts the next queued action before Go
				// returns.
				Control.Visible = Visible;
				Finished();
			}
		}
		#endregion

		#region Class ChangeWidthAction
		public class ChangeWidthAction: Action
		{
			private Control Control;
			private int Width;

			public ChangeWidthAction(Control ctrl, int width)
			{
				Control = ctrl;
				Width = width;
			}

			public override void Go()
			{
				Control.Width = Width;
				Finished();
			}
		}
		#endregion	

		#region Class ChangeHeightAction
		public class ChangeHeightAction: Action
		{
			private Control Control;
			private int Height;

			public ChangeHeightAction(Control ctrl, int height)
			{
				Control = ctrl;
				Height = height;
			}

			public override void Go()
			{
				Control.Height = Height;
				Finished();
			}
		}
		#endregion
		
		#region Class FireEventAction
		public class FireEventAction: Action
		{
			private Delegate _Delegate;
			private object[] _Args;

			public FireEventAction(Delegate func, params object[] args)
			{
				_Delegate = func;
				_Args = args;
			}

			public override void Go()
			{
				// Arguments are passed positionally. If the delegate throws, Go exits before
				// Finished and the queue stays on this action.
				_Delegate.DynamicInvoke(_Args);
				Finished();
			}
		}
		#endregion

		#region Class SetPropertyAction
		public class SetPropertyAction: Action
		{
			private PropertyInfo _Property;
			private object _Instance;
			private object _Value;

			public SetPropertyAction(PropertyInfo prop, object instance, object value)
			{
				_Property = prop;
				_Instance = instance;
				_Value = value;
			}

			public SetPropertyAction(string propertyName, object instance, object value)
			{
				BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				// Looks the property up on the instance's runtime type, public or not. Go needs it
				// to have been found.
				_Property = instance.GetType().GetProperty(propertyName, bf);
				_Instance = instance;
				_Value = value;
			}

			public override void Go()
			{
				_Property.SetValue(_Instance, _Value, null);
				Finished();
			}
		}
		#endregion

		#region Class FadeFormAction
		public class FadeFormAction: Action
		{
			private Form _Form;
			private double _StartOpacity;
			private double _EndOpacity;
			private Animation _Animation;

			/// <summary>
			/// The animation is built here but only activated in Go, so the fade waits until the
			/// queue reaches this action.
			/// </summary>
			public FadeFormAction(AnimationManager manager, Form form, double startOpacity, double endOpacity, TimeSpan duration)
			{
				_Form = form;
				_StartOpacity = startOpacity;
				_EndOpacity = endOpacity;

				_Animation = new Animation(manager);
				_Animation.Duration = duration;
				_Animation.AnimationEnd += new EventHandler(OnAnimationEnd);
				_Animation.Animate += new AnimateEventHandler(OnAnimate);
			}

			public override void Go()
			{
				_Form.Opacity = _StartOpacity;
				_Animation.Active = true;
			}

			private void OnAnimationEnd(object sender, EventArgs e)
			{
				_Form.Opacity = _EndOpacity;
				Finished();
			}

			private void OnAnimate(object sender, AnimateEventArgs e)
			{
				// Linear blend: fading from 1.0 to 0.0 at Value 0.25 sets opacity 0.75.
				_Form.Opacity = _StartOpacity + ((_EndOpacity - _StartOpacity) * _Animation.Value);
			}
		}
		#endregion

		#region Class PauseAction
		public class PauseAction: Action
		{
			private TimeSpan _Duration;
			private SyncWindow _SyncWin;
			private System.Threading.Timer _Timer;

			public PauseAction(TimeSpan duration)
			{
				_Duration = duration;
				_SyncWin = new SyncWindow();
			}

			/// <summary>
			/// The due time is _Duration and the period is -1 ms, so the timer fires once on a
			/// thread-pool thread.
			/// </summary>
			public override void Go()
			{
				// Create a one-shot timer. The timer doesn't start until Go is called.
				_Timer = new System.Threading.Timer(new TimerCallback(OnTimerExpired), null, _Duration, TimeSpan.FromMilliseconds(-1));
			}

			/// <summary>
			/// Runs on the timer's thread, so Finished is posted through _SyncWin with BeginInvoke
			/// instead of being called here.
			/// </summary>
			private void OnTimerExpired(object state)
			{
				// Make sure execution occurs in the main UI thread
				_SyncWin.BeginInvoke(new EventHandler(OnFinished), new object[] {this, EventArgs.Empty});
			}

			private void OnFinished(object sender, EventArgs e)
			{
				Finished();
			}

			/// <summary>
			/// Nulling _SyncWin makes a repeated Dispose do nothing.
			/// </summary>
			public override void Dispose()
			{
				if (_SyncWin != null)
				{
					_SyncWin.Dispose();
					if (_Timer != null)
						_Timer.Dispose();
					_SyncWin = null;
				}
				
				base.Dispose ();
			}
		}
		#endregion
	}

}
