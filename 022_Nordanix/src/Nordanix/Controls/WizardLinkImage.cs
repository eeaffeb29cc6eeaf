/*
 * None is -1, so the three arrow images take indexes 0 to 2.
 */
namespace Nordanix.Controls {
   public enum WizardLinkImage {
      None = -1,
      NextArrow,
      BackArrow,
      DoubleBackArrow
   }
}
