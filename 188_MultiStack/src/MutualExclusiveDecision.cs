/*
 * Keeps a set of choices mutually exclusive. It subscribes to each choice's Activated event, and
 * when one fires it sets Active to false on every other choice. The rules are only stored here;
 * they act through their own subscriptions.
 */
using System;
using System.Collections.Generic;

namespace MultiStack
{
    public class MutualExclusiveDecision
    {
        private List<OnErrorChoice> choices = new List<OnErrorChoice>();
        private List<ChoiceOptionRule> rules = new List<ChoiceOptionRule>();

        public MutualExclusiveDecision(OnErrorChoice[] choices, ChoiceOptionRule[] rules)
        {
            this.choices.AddRange(choices);
            this.rules.AddRange(rules);
            foreach (var var in choices)
            {
                var.Activated += new EventHandler(var_Activated);
            }
        }

        private void var_Activated(object sender, EventArgs e)
        {
            OnErrorChoice activeChoice = (OnErrorChoice)sender;
            foreach (var var in choices)
            {
                // Setting Active to false raises no Activated event, so this loop never re-enters
                // the handler.
                if (var != activeChoice)
                {
                    var.Active = false;
                }
            }
        }
    }
}
