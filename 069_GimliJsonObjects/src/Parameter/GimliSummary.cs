using System;
using System.Collections.Generic;

using Gimli.JsonObjects.Settings;

namespace Gimli.JsonObjects.Parameter
{
    internal static class GimliSummary
    {
        internal static void AddItToList(GimliParameter parameter, ICollection<ItemClass> list)
        {
            var itemInfo = parameter.GetSummary();
            if (itemInfo == null) return;
            list.Add(itemInfo);
        }

        internal static void AddItToList(ItemClass item, ICollection<ItemClass> list)
        {
            if (item == null) return;
            list.Add(item);
        }

        internal static void AddItToListAsTime(GimliParameter parameter, ICollection<ItemClass> list)
        {
            var itemInfo = parameter.GetSummary();
            if (itemInfo == null) return;
            var asTimeSpan = new TimeSpan((long)(parameter.ToDouble() * 10000000));
            itemInfo.ItemValue = $"{asTimeSpan,2:mm}:{asTimeSpan,2:ss}";
            // Example: 3725.5 seconds gives "02:05", then ".500" is appended, and the hours step
            // turns it into "01:02:05.500".
            if (asTimeSpan.Milliseconds > 0)
                itemInfo.ItemValue = $"{itemInfo.ItemValue}.{asTimeSpan,3:fff}";
            // The hh specifier shows hours 0 to 23, so any whole days are prefixed separately
            // below.
            if (asTimeSpan.Hours > 0)
                itemInfo.ItemValue = $"{asTimeSpan,2:hh}:{itemInfo.ItemValue,2}";
            if (asTimeSpan.Days > 0)
                itemInfo.ItemValue = $"{asTimeSpan:dd} Day(s), {itemInfo.ItemValue,2}";
            list.Add(itemInfo);
        }
    }
}
