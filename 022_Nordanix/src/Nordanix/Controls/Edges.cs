/*
 * Bit flags for rectangle edges, a corner enumeration, and two uint enums whose names follow the
 * Win32 DrawFrameControl DFCS_ and DFC_ constants.
 */
using System;

namespace Nordanix.Controls {
   [Flags]
   public enum Edges {
      Left = 1, 
      Top = 2,
      Right = 4,
      Bottom = 8,
      /// <summary>
      /// All is 15, so masking with All keeps only the four edge bits.
      /// </summary>
      All = Left | Top | Right | Bottom,
      /// <summary>
      /// 12 is Bottom (8) plus Right (4) and TopLeft's 3 is Top (2) plus Left (1); these literals
      /// must change if the single-edge bits do.
      /// </summary>
      BottomRight = 12, //Bottom | Right,
      TopLeft = 3       //Top | Left
   }


   public enum CornerType {
      UpperLeft,
      UpperRight,
      LowerLeft,
      LowerRight
   }

   [Flags()]
   public enum FrameControlState : uint {
      Normal = 0x0000,
      /// <summary>
      /// Several names share a value (0x0001 is CAPTIONMIN, MENUCHECK and SCROLLDOWN), so turning a
      /// value back into a name cannot tell them apart.
      /// </summary>
      DFCS_CAPTIONCLOSE = 0x0000,
      DFCS_CAPTIONMIN = 0x0001,
      DFCS_CAPTIONMAX = 0x0002,
      DFCS_CAPTIONRESTORE = 0x0003,
      DFCS_CAPTIONHELP = 0x0004,
      DFCS_MENUARROW = 0x0000,
      DFCS_MENUCHECK = 0x0001,
      DFCS_MENUBULLET = 0x0002,
      DFCS_MENUARROWRIGHT = 0x0004,
      DFCS_SCROLLUP = 0x0000,
      DFCS_SCROLLDOWN = 0x0001,
      DFCS_SCROLLLEFT = 0x0002,
      DFCS_SCROLLRIGHT = 0x0003,
      DFCS_SCROLLCOMBOBOX = 0x0005,
      DFCS_SCROLLSIZEGRIP = 0x0008,
      DFCS_SCROLLSIZEGRIPRIGHT = 0x0010,
      DFCS_BUTTONCHECK = 0x0000,
      DFCS_BUTTONRADIOIMAGE = 0x0001,
      DFCS_BUTTONRADIOMASK = 0x0002,
      DFCS_BUTTONRADIO = 0x0004,
      DFCS_BUTTON3STATE = 0x0008,
      DFCS_BUTTONPUSH = 0x0010,
      /// <summary>
      /// From 0x0100 upward each bit is distinct and can be OR-ed onto a group value, e.g.
      /// DFCS_PUSHED | DFCS_CHECKED gives 0x0600.
      /// </summary>
      DFCS_INACTIVE = 0x0100,
      DFCS_PUSHED = 0x0200,
      DFCS_CHECKED = 0x0400,
      DFCS_TRANSPARENT = 0x0800,
      DFCS_HOT = 0x1000,
      DFCS_ADJUSTRECT = 0x2000,
      DFCS_FLAT = 0x4000,
      DFCS_MONO = 0x8000
   }

   /// <summary>
   /// Specifies the type of control the system draws.
   /// </summary>
   public enum FrameControlType : uint {
      DFC_CAPTION = 0x00001,
      DFC_MENU = 0x00002,
      DFC_SCROLL = 0x00003,
      DFC_BUTTON = 0x00004,
      DFC_POPUPMENU = 0x0005
   }
}
