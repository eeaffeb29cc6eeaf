/*
 * Stores a plate section's persisted state and writes and reads it as a fixed sequence of items
 * through a section writer and reader. That state is a data flag, the reader settings, legend
 * info, an auto-read flag, plate data, plate clones, whether the last read succeeded and a list of
 * fluidics transfer events. Serialize lets the base class write first and then appends items in
 * one order, and Deserialize must consume them in that same order. Deserialize branches on the
 * stored section version: above 60000 a settings class name precedes the device name, otherwise
 * the device name itself builds the settings. Fields appended later are read only when the version
 * reaches 60543 and 60546.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.DataPersistence
{
    [XmlType("SerializablePlateSection")]
    public class SerializablePlateSectionData : SerializableBaseSectionData
    {
        /// <summary>
        /// Exposed only through a getter, so Deserialize fills this same instance via ReadList
        /// instead of assigning a new collection.
        /// </summary>
        private readonly Collection<SerializablePlateCloneData> mPlateClones;
        /// <summary>
        /// Holds events only in memory and in the positional stream; it has no XML-attributed
        /// property.
        /// </summary>
        private Collection<SerializabeFluidicsTransferEvent> mFluidicsTransferEvents;

        public SerializablePlateSectionData()
        {
            if (SerializablePlateClone == null)
            {
                mPlateClones = new Collection<SerializablePlateCloneData>();
            }
            mFluidicsTransferEvents = new Collection<SerializabeFluidicsTransferEvent>();
        }

        [XmlAttribute]
        public bool HasData { get; set; }

        /// <summary>
        /// Carries no XML attribute, but Serialize writes it after the plate clones and Deserialize
        /// reads it from version 60543 on.
        /// </summary>
        public bool LastReadSuccessfull { get; set; }

        [XmlElement]
        public ReaderSettingsBase CurrentReaderSettings { get; set; }

        [XmlElement]
        public SerializableReadInfoData PlateLegendInfo { get; set; }

        [XmlAttribute]
        public bool AutoRead { get; set; }

        [XmlElement]
        public SerializableDocumentPlateDataInfo PlateData { get; set; }

        [XmlElement]
        public Collection<SerializablePlateCloneData> SerializablePlateClone
        {
            get
            {
                return mPlateClones;
            }
        }

        /// <summary>
        /// Appends one event built from the three values; call order sets the order events are
        /// written in.
        /// </summary>
        public void AddFluidicsTransferEvent(double rate, double time, double volume)
        {
            SerializabeFluidicsTransferEvent transferEvent = new SerializabeFluidicsTransferEvent(rate, time, volume);
            mFluidicsTransferEvents.Add(transferEvent);
        }

        public void ClearFluidicsTransferEvents()
        {
            mFluidicsTransferEvents.Clear();
        }

        /// <summary>
        /// Replaces the list with numEvents blank events so each one can then read its own fields
        /// in place; for example 3 gives three default events, and 0 or a negative count leaves the
        /// list empty.
        /// </summary>
        public void InitFluidicsTransferEvents(int numEvents)
        {
            mFluidicsTransferEvents.Clear();
            for (int eventCounter = 1; eventCounter <= numEvents; eventCounter++)
            {
                mFluidicsTransferEvents.Add(new SerializabeFluidicsTransferEvent());
            }
        }

        public int GetNumFluidicsTransferEvents()
        {
            return mFluidicsTransferEvents.Count;
        }

        /// <summary>
        /// Returns null for an index at or past the count; a negative index reaches the Collection
        /// indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public SerializabeFluidicsTransferEvent GetFluidicsTransferEvent(int eventIndex)
        {
            if (eventIndex >= GetNumFluidicsTransferEvents())
            {
                return null;
            }
            return mFluidicsTransferEvents[eventIndex];
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Base fields come first, which is why Deserialize must learn whether base consumed an
            // element before picking GetFirst or GetNext.
            base.Serialize(sectionWriter);

            sectionWriter.WriteItem(HasData);
            // The full type name lets Deserialize rebuild the same settings class before applying
            // the saved bytes.
            sectionWriter.WriteItem(CurrentReaderSettings.GetType().FullName);
            // Stored so a failed rebuild can report which reader model the document needs.
            sectionWriter.WriteItem(ReaderManager.Instance.CurrentReaderModelName);
            // The settings go as a byte list; RemoveRuntimeInfo is passed through so the settings
            // object decides what to leave out.
            sectionWriter.WriteList(CurrentReaderSettings.GetSerializedSettings(sectionWriter.RemoveRuntimeInfo));
            sectionWriter.WriteItem(PlateLegendInfo);
            sectionWriter.WriteItem(AutoRead);
            sectionWriter.WriteItem(PlateData);
            sectionWriter.WriteList(SerializablePlateClone);
            sectionWriter.WriteItem(LastReadSuccessfull);
            // The count precedes the events so the reader knows how many event blocks follow.
            sectionWriter.WriteItem(mFluidicsTransferEvents.Count);

            foreach (SerializabeFluidicsTransferEvent transferEvent in mFluidicsTransferEvents)
            {
                transferEvent.Serialize(sectionWriter);
            }

        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The version is taken before base.Deserialize so every later branch uses the stored
            // format.
            int version = sectionReader.GetSectionObject().Version;
            bool hasSectionObject = base.Deserialize(sectionReader);

            if (version > 60000)
            {
                // If base read a section object the stream is already positioned, so reading
                // continues with GetNext; otherwise it starts at GetFirst.
                IElement element = hasSectionObject ? sectionReader.GetNext() : sectionReader.GetFirst();
                HasData = element.ReadItem<bool>();
                string readerSettingsClassName = sectionReader.GetNext().ReadItem<string>();
                string deviceName = sectionReader.GetNext().ReadItem<string>();
                byte[] readerSettingsData = sectionReader.GetNext().ReadList<byte[], byte>() as byte[];

                try
                {
                    // The settings object must exist before its bytes can be applied; any failure
                    // logs each nested exception's message and stack, then throws
                    // WrongReaderException naming the stored device.
                    CurrentReaderSettings = ReaderManager.BuildReaderSettings(readerSettingsClassName);
                }
                catch (Exception e)
                {
                    LoggerFactory.Logger.Error("DeserializeDocument Failed");
                    LoggerFactory.Logger.Error(e.Message);
                    LoggerFactory.Logger.Error(e.StackTrace);
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                        LoggerFactory.Logger.Error(e.Message);
                        LoggerFactory.Logger.Error(e.StackTrace);
                    }
                    throw new WrongReaderException(deviceName);
                }
                CurrentReaderSettings.SetSerializedSettings(readerSettingsData);
                PlateLegendInfo = sectionReader.GetNext().ReadItem<SerializableReadInfoData>();
                AutoRead = sectionReader.GetNext().ReadItem<bool>();
                PlateData = sectionReader.GetNext().ReadItem<SerializableDocumentPlateDataInfo>();
                sectionReader.GetNext().ReadList(SerializablePlateClone);
            }
            else
            {
                // The older layout has no class name, so the second item is the device name and it
                // is used to build the settings.
                IElement element = hasSectionObject ? sectionReader.GetNext() : sectionReader.GetFirst();
                HasData = element.ReadItem<bool>();
                string deviceName = sectionReader.GetNext().ReadItem<string>();
                byte[] readerSettingsData = sectionReader.GetNext().ReadList<byte[], byte>() as byte[];

                try
                {
                    CurrentReaderSettings = ReaderManager.BuildReaderSettings(deviceName);
                }
                catch (Exception e)
                {
                    LoggerFactory.Logger.Error("DeserializeDocument Failed");
                    LoggerFactory.Logger.Error(e.Message);
                    LoggerFactory.Logger.Error(e.StackTrace);
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                        LoggerFactory.Logger.Error(e.Message);
                        LoggerFactory.Logger.Error(e.StackTrace);
                    }
                    // No device name is available to report in this layout, so a fixed label is
                    // used.
                    throw new WrongReaderException("Unknown Reader");
                }
                CurrentReaderSettings.SetSerializedSettings(readerSettingsData);
                PlateLegendInfo = sectionReader.GetNext().ReadItem<SerializableReadInfoData>();
                AutoRead = sectionReader.GetNext().ReadItem<bool>();
                PlateData = sectionReader.GetNext().ReadItem<SerializableDocumentPlateDataInfo>();
                sectionReader.GetNext().ReadList(SerializablePlateClone);
            }

            // Older sections leave LastReadSuccessfull and the event list as they were before the
            // call.
            if (version >= 60543)
            {
                LastReadSuccessfull = sectionReader.GetNext().ReadItem<bool>();

                if (version >= 60546)
                {
                    // The count sizes the list with blank events, and each event then reads its
                    // own block in stream order.
                    int numTransferEvents = sectionReader.GetNext().ReadItem<int>();
                    InitFluidicsTransferEvents(numTransferEvents);
                    foreach (SerializabeFluidicsTransferEvent transferEvent in mFluidicsTransferEvents)
                    {
                        transferEvent.Deserialize(sectionReader);
                    }
                }
            }
            // Returns true on every path that does not throw.
            return true;
        }
    }
}
