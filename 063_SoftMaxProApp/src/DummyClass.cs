/*
 * Empty class with only a parameterless constructor and no state.
 */
using System.Windows.Resources;

namespace SoftMaxProApp
{
    public class DummyClass
    {
        public DummyClass()
        {

        }

    }
}
