/*
 * A serializable, named group of label-value lines; Items starts empty and has no setter, so
 * callers fill it by adding to the existing list.
 */
using System;
using System.Collections.Generic;

namespace Gimli.JsonObjects.Settings
{
    /// <summary>
    /// A titled group of summary lines.
    /// </summary>
    [Serializable]
    public class SettingsSummary
    {
        public SettingsSummary()
        {
        }

        public SettingsSummary(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public List<ItemClass> Items { get; } = new List<ItemClass>();
    }
}
