/*
 * Gives each update kind a fresh, uninitialized updater through its Generate method. Callers must
 * call Initialize before using NeedsUpdate or Update.
 */
namespace SoftMaxPro.ParadigmPlugIn.UpdateUtility
{
    class UpdateClassFactory
    {
        public static UpdateBase GenerateForFirmware()
        {
            return FirmwareClass.Generate();
        }

        public static UpdateBase GenerateForPic()
        {
            return PicClass.Generate();
        }

        public static UpdateBase GenerateForEeprom()
        {
            return EepromClass.Generate();
        }

        public static UpdateBase GenerateForBoot()
        {
            return BootClass.Generate();
        }
    }
}
