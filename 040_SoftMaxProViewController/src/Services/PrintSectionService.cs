/*
 * Application-wide list of print sections: AddPrintSection appends without checking for null or
 * duplicates, and GetPrintSections returns the live list in insertion order rather than a copy.
 */
using System.Collections;
using System.Collections.Generic;
using SoftMaxPro.Services.PrintSection;

namespace SoftMaxPro.ViewController.Services
{
    internal class PrintSectionService : IPrintSectionService
    {
        private readonly List<IPrintSection> _printSections = new List<IPrintSection>();
        public void AddPrintSection(IPrintSection section)
        {
            _printSections.Add(section);
        }

        public IEnumerable<IPrintSection> GetPrintSections()
        {
            return _printSections;
        }
    }
}
