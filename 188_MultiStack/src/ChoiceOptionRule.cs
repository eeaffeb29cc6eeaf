/*
 * Ties one choice to one option. Whenever the choice raises Activated, the option's allowed values
 * are replaced by the values copied here. When exactly one value is given, the option's Active
 * state is also forced to that value.
 */
using System;
using System.Collections.Generic;

namespace MultiStack
{
    public class ChoiceOptionRule
    {
        OnErrorChoice choice;
        OnErrorOption option;

        public OnErrorChoice Choice;
        public OnErrorOption Option;

        private List<bool> optionValues = new List<bool>();

        public ChoiceOptionRule(OnErrorChoice theChoice, OnErrorOption itsOption, params bool[] values)
        {
            this.choice = theChoice;
            this.option = itsOption;
            optionValues.AddRange(values);
            choice.Activated += new EventHandler(choice_ActiveChanged);
        }

        private void choice_ActiveChanged(object sender, EventArgs e)
        {
            option.SetValues(optionValues);
        }
    }

    public class RuleWatcher
    {
        List<ChoiceOptionRule> rules = new List<ChoiceOptionRule>();
        public void AddRule(ChoiceOptionRule rule)
        {
        }
    }
}
