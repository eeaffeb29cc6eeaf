using System;
using Apex.Device.Cartridges;
using Apex.Extensibility.Interfaces;


namespace Apex.Device.Modules
{
    /// <summary>
    /// Runs the standard module update only when a matching cartridge is found in the top keeper,
    /// and adds that cartridge's slot to the update command.
    /// </summary>
    internal class CartridgeModuleUpdate : StandardModuleUpdate
    {
        private readonly ICartridgeHolder mCartridges;

        private CartridgeType mCartridgeType;

        private int mCartridgeVersion;

        /// <summary>
        /// Set by NeedsUpdate and read by CreateUpdateCommand, so NeedsUpdate must run first or the
        /// command carries 0.
        /// </summary>
        private int mCurrentCartridgePosition;


        public static IModuleUpdate Generate(int unitType, IDirectCommunication communication, 
                                             ICartridgeHolder cartridges)
        {
            return new CartridgeModuleUpdate(unitType, communication, cartridges);
        }


        protected CartridgeModuleUpdate(int unitType, IDirectCommunication communication,
                                        ICartridgeHolder cartridges)
            : base(unitType, communication)
        {
            mCartridges = cartridges;
        }


        public override void SetParameters(string parameters)
        {
            string[] parts = parameters.Split('|');

            // Input with fewer than two '|'-separated parts leaves the earlier type and version
            // unchanged.
            if (parts.Length < 2)
            {
                return;
            }

            // A failed parse sets the type to the enum's default value and skips the version.
            if (!Enum.TryParse(parts[0], out mCartridgeType))
            {
                return;
            }

            // An unparsable version becomes 0, which NeedsUpdate treats as matching any cartridge.
            int.TryParse(parts[1], out mCartridgeVersion);
        }


        public override bool NeedsUpdate(int moduleIndex, string fwVersion, string hwVersion)
        {
            // Look for an installed cartridge
            for (int i = 0; i < mCartridges.TopKeeper.TotalPositions; i++)
            {
                if (mCartridges.TopKeeper[i] == null) continue;

                // Check the cartridge type matches

                if (mCartridgeType == CartridgeType.NotInstalled 
                    || mCartridgeVersion == 0
                    || (mCartridges.TopKeeper[i].Type        == mCartridgeType 
                        && mCartridges.TopKeeper[i].Version  == mCartridgeVersion))
                {
                    // The cartridge's own Slot is recorded, not the loop index.
                    mCurrentCartridgePosition = mCartridges.TopKeeper[i].Slot;

                    return base.NeedsUpdate(moduleIndex, fwVersion, hwVersion);
                }
            }

            // With no matching cartridge the base version check never runs.
            return false;
        }


        protected override string CreateUpdateCommand(bool isOnlyChecking, int unitType, int moduleIndex)
        {
            // The slot goes after a space, so slot 2 gives the base command followed by " 2".
            string command = base.CreateUpdateCommand(isOnlyChecking, unitType, moduleIndex);

            // Now add in the cartridge position
            return command + " " + mCurrentCartridgePosition;
        }
    }
}
