/*
 * Holds a named group of filters together with a list of compatible labels and a channel value,
 * and turns the filters of one slider type into the display strings that filter lists use.
 */
using System;
using System.Collections.Generic;

namespace Apex.Device.Filters
{
	[Serializable]
	public class FilterSet
	{
		private string           name;
		private MeasFilter[]     filters;
		private string[]         labels;
		private FilterChannels	 channels;

		public FilterSet(string setName, MeasFilter[] labelFilters, string compatibleLabels, FilterChannels filChannels)
		{
			this.name    = setName;
			this.filters = labelFilters;
			// Labels come from one semicolon-separated string, so "A;B" gives two labels.
			this.labels  = compatibleLabels.Split(';');
			this.channels = filChannels;
		}

		public string Name
		{
			get { return this.name; }
		}

		public MeasFilter[] Filters
		{
			get { return this.filters; }
		}

		public string[] Labels
		{
			get { return this.labels; }
		}

		public FilterChannels UsedChannel
		{
			get { return this.channels; }
		}

		/// <summary>
		/// Returns all filters of a specific type.
		/// </summary>
		/// <param name="filterType">Filters are excitation or emission filters.</param>
		internal string[] GetFilters(FilterType filterType)
		{
			List<string> filterList = new List<string>();
			foreach(MeasFilter mf in this.filters)
			{
				if (mf.Type == filterType)
				{
					// The text is MeasFilter.ToString, which may carry the slider suffix, e.g.
					// "450 SL 1".
					filterList.Add(mf.ToString());
				}
			}

			return filterList.ToArray();
		}
	}
}
