/*
 * Keeps one MicroplateLibrary for the whole process, built on first access with an empty file
 * name, so it holds resource plates and no internal library; each access is traced.
 */
using Gimli.JsonObjects.DummyData;

namespace Gimli.JsonObjects.Labware
{
    public static class PlateLibrary
    {
        static MicroplateLibrary mPlateLibrary;

        public static MicroplateLibrary MicroplateLibrary
        {
            get
            {
                GimliTrace.Start("MicroplateLibrary");
                if (mPlateLibrary == null)
                    mPlateLibrary = new MicroplateLibrary(string.Empty);
                GimliTrace.Stop("MicroplateLibrary", "");
                return mPlateLibrary;
            }
          
        }
    }
}
