/*
 * A choice that also carries an interval and a loop count, stored without any range checks.
 */
namespace MultiStack
{
    public class OnErrorLoop : OnErrorChoice
    {
        private int interval;
        private int loops;

        public int Interval
        {
            get { return interval; }
            set { interval = value; }
        }
        public int Loops
        {
            get { return loops; }
            set { loops = value; }
        }
    }
}
