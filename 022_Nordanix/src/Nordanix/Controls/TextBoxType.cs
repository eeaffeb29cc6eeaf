/*
 * Input categories a text box can be set to, from All to Formula.
 */
namespace Nordanix.Controls {

   public enum TextBoxType {
      All,
      Integer,
      Float,
      Letters,
      LettersNumbers,
      Text,
      FileName,
      FilePathName,
      Path,
      Formula
   }
}
