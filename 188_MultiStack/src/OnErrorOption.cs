/*
 * An on/off option whose Active setter accepts only values in its allowed list, which starts as
 * both true and false. SetValues replaces that list. With exactly one value it also forces Active
 * to it; other counts leave Active unchanged.
 */
using System;
using System.Collections.Generic;

namespace MultiStack
{
    public class OnErrorOption
    {
        private bool active;
        private List<bool> optionValues = new List<bool>();
        public OnErrorOption()
        {
            optionValues.Add(true);
            optionValues.Add(false);
        }
        public bool Active
        {
            get { return active; }
            set {
                if (!optionValues.Contains(value))
                {
                    // After SetValues with an empty list, every assignment throws here.
                    throw new ArgumentException();
                }
                active = value;
            }
        }

        internal void SetValues(IEnumerable<bool> newValues)
        {
            optionValues.Clear();
            optionValues.AddRange(newValues);
            if (optionValues.Count == 1)
            {
                active = optionValues[0];
            }
        }
    }
}
