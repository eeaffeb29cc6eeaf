/*
 * Main-firmware variant of the standard module update that differs only in accepting "erase OK" as
 * the reply confirming an update has started.
 */
namespace Apex.Device.Modules
{
    using Apex.Extensibility.Interfaces;

    internal class MainFwModuleUpdate : StandardModuleUpdate
    {
        public static IModuleUpdate Generate(int unitType, IDirectCommunication communication)
        {
            return new MainFwModuleUpdate(unitType, communication);
        }

        protected MainFwModuleUpdate(int unitType, IDirectCommunication communication)
            : base(unitType, communication)
        {
            this.ExpectedReplyOnStart = "erase OK";
        }
    }
}
