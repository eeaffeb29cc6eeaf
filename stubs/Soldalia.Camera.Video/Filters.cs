// Stands in for the outside video-capture library's device enumeration (Soldalia.Camera.Filters).
// No capture device is reached here: every collection is empty.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Soldalia.Camera.Filters
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public string Name { get; set; }

        public string MonikerString { get; set; }
    }

    public class FilterInfoCollection : IEnumerable
    {
        private readonly List<FilterInfo> mDevices = new List<FilterInfo>();

        public FilterInfoCollection(Guid category)
        {
        }

        public int Count => mDevices.Count;

        public IEnumerator GetEnumerator() => mDevices.GetEnumerator();
    }
}
