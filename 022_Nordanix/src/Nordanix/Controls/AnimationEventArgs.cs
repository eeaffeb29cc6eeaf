/*
 * Step data that names the stepping Animation and starts with Active copied from it.
 */
namespace Nordanix.Controls
{
	public class AnimationEventArgs: AnimateEventArgs 
	{
		private Animation _Animation;
		public Animation Animation
		{ 
			get { return _Animation; }
		}

		public AnimationEventArgs(Animation a): base(a.Active) 
		{
			_Animation = a;
		}
	}

}
