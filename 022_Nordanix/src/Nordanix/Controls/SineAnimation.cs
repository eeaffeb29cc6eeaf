/*
 * Eases linear progress x into (1 − cos πx)/2, so x = 0.25 gives about 0.146.
 */
using System;

namespace Nordanix.Controls
{
	public class SineAnimation: Animation
	{
		public SineAnimation(AnimationManager owner): base(owner)
		{
		}

		public override double Value
		{
			get 
			{
				double x = base.Value;
				return ( 1 - Math.Cos(x*Math.PI) ) * 0.5;
			}
		}
	}
}
