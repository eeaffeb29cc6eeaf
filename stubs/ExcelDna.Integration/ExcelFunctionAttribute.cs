// Stands in for ExcelDna.Integration (the Excel add-in host, not served): only the attribute that
// marks a static method as a worksheet function, with the two settings the code gives it.
using System;

namespace ExcelDna.Integration
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionAttribute : Attribute
    {
        public string Description { get; set; }
        public string Category { get; set; }
    }
}
