using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Apex.Extensibility.Device;
using SoftMaxPro.ParadigmPlugIn.UserInterface;

namespace SoftMaxPro.ParadigmPlugIn.Utilities
{
    public class FilterUtil
    {
        /// <summary>
        /// This function is used for creating filter legal values
        /// The filter string format is wavelength SL slideID
        /// </summary>
        /// <param name="wavelength"></param>
        /// <param name="slideId"></param>
        /// <returns></returns>
        public static string CreateFilterParam(Double wavelength, Int32 slideId)
        {
            // The wavelength uses the current culture's format; for example 485 and slide 2 give
            // "485 SL 2".
            return String.Format("{0} SL {1}", wavelength, slideId);
        }

        /// <summary>
        ///  parse the filter string to get the slideId
        /// </summary>
        /// <param name="filterPar"></param>
        /// <returns></returns>
        public static Int32 GetSlideIdFromFilterString(string filterPar)
        {
            try
            {
                var splitter = new[] {' '};
                var values = filterPar.Split(splitter);
                // The third space-separated field is the slide; a missing or bad field gives 0.
                return Int32.Parse(values[2]);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// parse the filter string to get the wavelength
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Double GetWLFromFilterString(string value)
        {
            try
            {
                var splitter = new[] {' '};
                var values = value.Split(splitter);
                // The wavelength is parsed as an integer, so "485.5 SL 1" fails and returns 0.
                return Int32.Parse(values[0]);
            }
            catch (Exception)
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// get all the filters belong to a certain slide
        /// </summary>
        /// <param name="filtersInLegalValues"></param>
        /// <param name="slideId"></param>
        /// <returns></returns>
        public static ObservableCollection<double> GetAllFiltersOnSlide(MethodParameter filtersInLegalValues,
                                                                        Int32 slideId)
        {
            var filtersOnSlide = new ObservableCollection<double>();
            foreach (string filterPar in filtersInLegalValues.LegalValues)
            {
                // Entries that do not parse fall under slide 0, and their wavelength becomes 0.
                if (GetSlideIdFromFilterString(filterPar) == slideId)
                    filtersOnSlide.Add(GetWLFromFilterString(filterPar));
            }
            return filtersOnSlide;
        }

        /// <summary>
        /// get all the filter wavelengths, in string format
        /// </summary>
        /// <param name="filtersInLegalValues"></param>
        /// <param name="slideId"></param>
        /// <returns></returns>
        public static ObservableCollection<string> GetAllFiltersOnSlideString(MethodParameter filtersInLegalValues,
                                                                              Int32 slideId)
        {
            var filtersOnSlide = new List<string>();
            foreach (var filter in filtersInLegalValues.LegalValues)
            {
                Int32 wavelength;
                // Entries whose first field is not an integer are skipped, and the slideId
                // argument is not used.
                if (Int32.TryParse(filter.ToString().Split(' ')[0],out wavelength)) 
                {
                    // Wavelengths of 1 or less are dropped and duplicates are skipped.
                    if (wavelength > 1 && !filtersOnSlide.Contains(wavelength.ToString("0")))
                        filtersOnSlide.Add(wavelength.ToString("0"));
                }
            }
            // Sorting is by string, so "1000" comes before "485".
            filtersOnSlide.Sort();
            return new ObservableCollection<string>(filtersOnSlide);
        }

        /// <summary>
        /// get all the slides
        /// </summary>
        /// <param name="filtersInLegalValues"></param>
        /// <returns></returns>
        public static ObservableCollection<Int32> GetAllSlides(MethodParameter filtersInLegalValues)
        {
            var slides = new ObservableCollection<Int32>();
            foreach (string filterPar in filtersInLegalValues.LegalValues)
            {
                Int32 slide = GetSlideIdFromFilterString(filterPar);
                // Slides are kept in order of first appearance, with no duplicates.
                if (!slides.Contains(slide))
                    slides.Add(slide);
            }
            return slides;
        }

        /// <summary>
        /// convert the wavelength list to filter list
        /// In the case of multiple filters, filter list is used in the GUI
        /// </summary>
        /// <param name="filters"></param>
        /// <returns></returns>
        public static ObservableCollection<String> ConvertFiltersToGUIList(IEnumerable<Double> filters)
        {
            var filterstring = new ObservableCollection<String>();
            foreach (double value in filters)
            {
                // A wavelength of 0 is shown as "All".
                if (value == 0)
                    filterstring.Add("All");
                else
                    filterstring.Add(value.ToString());
            }
            return filterstring;
        }


        /// <summary>
        /// Get the slide number of the given wavelength
        /// the return value is 0 if the wavelength can not be found
        /// </summary>
        /// <param name="wavelength"></param>
        /// <param name="filterParameter"></param>
        /// <returns></returns>
        public static int GetSlideWithFilter(double wavelength, MethodParameter filterParameter)
        {
            ObservableCollection<int> slides = GetAllSlides(filterParameter);
            foreach (int slide in slides)
            {
                ObservableCollection<double> filters = GetAllFiltersOnSlide(filterParameter, slide);
                // Exact double equality is used; the first slide that holds the wavelength is
                // returned.
                if (filters.Contains(wavelength))
                    return slide;
            }
            return 0;
        }
    }
}
