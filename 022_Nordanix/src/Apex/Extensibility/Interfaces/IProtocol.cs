/*
 * Describes a measurement protocol to extensions: its names, labware, layouts, ordered methods and
 * method groups, general data, timestamps and user ids. It also covers running, stopping, saving
 * and copying the protocol. Run starts a run and Stop ends it; progress arrives through RunEvent
 * and NewData, and AsyncWaitHandle lets a caller block until it is signalled.
 */
using System; 
using System.Collections.Generic;
using System.Data;
using System.Threading;

using Apex.Extensibility.Layouts; 
using Apex.Extensibility.Device; 
using Apex.Extensibility.Data; 

namespace Apex.Extensibility.Interfaces 
{
    public interface IProtocol : ICollectionItem
	{
        bool IsSaved { get; set; }
        bool IsComplete { get; set; }
        bool IsLoaded { get; }
        
        string     ResultName { get; set; }
		string     PlateName { get; set; }
		string     LabwareName { get; }
		ILabware   GetLabware { get; }
		string     Notes { get; }

        DateTime   DateTimeInfo(DateTimeEnum dte);
        void       SetDateTimeInfo(DateTimeEnum dte, DateTime dt); 

        /// <summary>
        /// Valid is a PlateState bit set, so it can hold several states at once, such as Measured |
        /// Calculated.
        /// </summary>
        PlateState Valid { get; set; }

		DataSet GetGeneral { get; set; }
		void PutData(DataSet ds);
		void Run(bool Automated, int group, int loopNr);
		void Stop();
		void Save(bool overwrite);
		void Copy();
		void SignIt(string protocolName);
		List<ILayout> GetLayout { get; }
		ILayout LayoutCloneToOne(int plateNr);
		List<IMethod> Methods { get; }
        string MethodProperty(object key);
        GroupsInSequence<IMethod> MethodGroups { get; }

		event RunProtocolEventHandler     RunEvent;
		event RealTimeDataHandler         NewData;
		event EventHandler               IsModified;

		WaitHandle AsyncWaitHandle { get; }
		string SimulatedDataFile { get; set; }

        int    UserIDCreated { get; set; }
        int    UserIDEdited { get; set; }
        int    UserIDMeasured { get; set; }
        int    UserIDEvaluated { get; set; }

        bool IsResult { get; set; } 
        int PlateCount { get; set; }
        /// <summary>
        /// Technic can be a combination of MeasureTech bits or one of its 0x7f000000-range ids.
        /// </summary>
        MeasureTech Technic { get; }

        string FileName { get; set; }
        string GUID { get; }
        string TransactionID { get; set; }
        IInstrument Instrument { get; set; } 

        int  CurrentLoop { get; set; }

        //---------------------------------------------
        // save info related to the version of the Apex
        // software in which the protocol was saved or
        // modified the last time 
        //
        System.Version SavedWithVersion { get; }

        void SetSampleCountToLayout(decimal sampleCount);
    }
}
