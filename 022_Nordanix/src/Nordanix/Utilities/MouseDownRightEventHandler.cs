using System.Runtime.CompilerServices;

namespace Nordanix.Utilities {

   /// <summary>
   /// Represents the method that will handle the MouseDownRight event.
   /// </summary>
   
   public delegate void MouseDownRightEventHandler(int x, int y, string name);
}
