using System;

namespace Nordanix.QueueEngine.Viewer {
   /// <summary>
   /// Same bit layout as Nordanix.Controls.Edges; keep the two types in step.
   /// </summary>
   [Flags]
   public enum Edges { 
      Left = 1, 
      Top = 2, 
      Right = 4, 
      Bottom = 8,
      All = Left | Top | Right | Bottom,
      BottomRight = 12, //Bottom | Right,
      TopLeft = 3       //Top | Left
   } 
   /// <summary>
   /// Corner of a rectangle.
   /// </summary>
   public enum CornerType { UpperLeft, UpperRight, LowerLeft, LowerRight } 
}
