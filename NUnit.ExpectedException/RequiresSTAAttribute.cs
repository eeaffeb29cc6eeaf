// Stands in for NUnit 2's [RequiresSTA], which NUnit 3 dropped: the first commit's NUnit 2 tests
// (026, 167) keep their attribute, and the test runs on a single-threaded apartment thread, as
// under NUnit 2.
using System.Threading;

namespace NUnit.Framework
{
    public class RequiresSTAAttribute : ApartmentAttribute
    {
        public RequiresSTAAttribute() : base(ApartmentState.STA)
        {
        }
    }
}
