/*
 * A choice that raises Activated every time Active is set to true, even when it was already true.
 * Setting it to false raises nothing.
 */
using System;

namespace MultiStack
{
    public class OnErrorChoice
    {
        private bool active;
        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                if (active)
                {
                    OnActivated();
                }
            }
        }
        protected void OnActivated()
        {
            if (Activated != null)
            {
                Activated(this, new EventArgs());
            }
        }
        public event EventHandler Activated;
    }
}
