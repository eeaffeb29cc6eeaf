/*
 * A registry of print sections, added one at a time and listed together.
 */
using System.Collections.Generic;

namespace SoftMaxPro.Services.PrintSection
{
    public interface IPrintSectionService
    {
        void AddPrintSection(IPrintSection section);
        IEnumerable<IPrintSection> GetPrintSections();
    }
}
