using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.DeviceInterface;
using GALRARIX.Utilities;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Second version of the reader model base that adds plate aware settings UI, read space requirements
    /// and one time initialization.
    /// </summary>
    public abstract class ReaderModelBaseVersion2 : ReaderModelBase, IReaderModelVersion2, IReaderSettings5XConverter
    {
        #region Abstract Properties

        /// <summary>
        /// True if a read can be started.
        /// </summary>
        public abstract bool CanStartRead { get; }

        /// <summary>
        /// True if the reader is online.
        /// </summary>
        public abstract bool IsOnline { get; }

        #endregion Abstract Properties

        #region Abstract Methods
        /// <summary>
        /// Creates and returns the our version of the UI with key accessors in place for when
        /// normal start measurement is called the normal command should occur.
        /// This UI should not have a title bar for usage in Wizard steps, Plate and Cuvette Window.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="readerSettingsToModify"></param>
        /// <returns></returns>
        public abstract ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify, IPlateInfo info);

        /// <summary>
        /// Returns an object that contains all details required to start a read session.
        /// </summary>
        public abstract IReadSpaceRequirements ReadSpaceRequirements(ReaderSettingsBase settings);

        /// <summary>
        /// All the one time settings that are requires to be used prior to Initialize and run in an application that tries to
        /// collect information from the settings objects.  This is an inexpensive call that typically has small caches, builders
        /// and static initializers.
        /// </summary>
        public abstract void OneTimeIntialize();

        #endregion Abstract Methods
    }
}
