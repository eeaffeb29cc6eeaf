/*
 * Builds a two-way decision between Loop and Stop, where activating one switches the other off.
 * Each activation also fixes Alarm: it becomes false after Loop and true after Stop.
 */
namespace MultiStack
{
    public class LoopOrStop
    {
        MutualExclusiveDecision core;
        OnErrorLoop loop = new OnErrorLoop();
        OnErrorChoice stop = new OnErrorChoice();
        OnErrorOption alarm = new OnErrorOption();

        public LoopOrStop()
        {
            // The rules subscribe to Activated before the decision does. Alarm is therefore
            // updated before the other choice is switched off.
            core = new MutualExclusiveDecision(
                new OnErrorChoice[] { loop, stop },
                new ChoiceOptionRule[] { new ChoiceOptionRule(loop, alarm, false), new ChoiceOptionRule(stop, alarm, true) });
        }
        public OnErrorLoop Loop { get { return loop; } }
        public OnErrorChoice Stop { get { return stop; } }
        public OnErrorOption Alarm { get { return alarm; } }
    }
}
