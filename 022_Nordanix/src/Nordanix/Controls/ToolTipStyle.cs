/*
 * Tooltip appearance choices: Standard, Balloon or Custom.
 */
namespace Nordanix.Controls {
   public enum ToolTipStyle {
      Standard,
      Balloon,
      Custom
   }
}
