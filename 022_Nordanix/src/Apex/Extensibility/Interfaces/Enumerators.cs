using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.Extensibility.Data;
#pragma warning disable CA1070
namespace Apex.Extensibility.Interfaces {

	/// <summary>
	/// Offline is distinct from Closed.
	/// </summary>
	public enum ConnectionStatus {Open, Closed, Offline,
		AsyncMessageReceived = 3}

	/// <summary>
	/// Status of the Measuring Controller
	/// </summary>
	public enum ControllerState {Ready, Running, Stopped, Finished, Pending,
		Error = 5, Paused = 6, Stopping = 7}

	/// <summary>
	/// Which DateTime variables to copy when using copy function
	/// </summary>
	[Flags()]
	public enum DateTimeEnum {
		/// <summary>
		/// Date + Time an object was created
		/// </summary>
		Created		= 0x00000001,
		/// <summary>
		/// Date + Time an object was edited
		/// </summary>
		Edited		= 0x00000002,
		/// <summary>
		/// Bit values are not in declaration order; Evaluated is 0x10, after LastUsed and Measured.
		/// </summary>
		Evaluated	= 0x00000010,
		LastUsed	= 0x00000004,
		Measured	= 0x00000008,
		/// <summary>
		/// Date + Time an object was calibrated
		/// </summary>
		Calibrated	= 0x00000020,
		/// <summary>
		/// Warn and Expire use the two highest bits defined here.
		/// </summary>
		Warn		= 0x00000040,
		Expire		= 0x00000080
	}

   /// <summary>
   /// Datapoint status depending on checkmask.
   /// Obsolete, do not use in new applications.
   /// </summary>
   public enum EvalState {
      /// <summary>
      /// Alias for OK
      /// </summary>
      OK			= 0x00000001, // PerfectFit was OK
      /// <summary>
      /// Detection too large.
      /// </summary>
      Overflow		= 0x00000002, // > Max
      /// <summary>
      /// Processing/Software error 
      /// </summary>
      Error		= 0x00000004, // Misc Error
      /// <summary>
      /// Incorrect has its own bit although its inline comment matches the one on Error.
      /// </summary>
      Incorrect	= 0x00000008, // Misc Error
      Unused		= 0x00000010,
      /// <summary>
      /// Detection too small.
      /// </summary>
      Underflow	= 0x00000020, // < Min
      /// <summary>
      /// Datavalue rejected by user.
      /// </summary>
      Rejected	= 0x00000040,
      /// <summary>
      /// Datavalue rejected by user but then restored.
      /// </summary>
      Restored	= 0x00000080,
      /// <summary>
      /// Invalid uses the next free bit after Restored.
      /// </summary>
      Invalid     = 0x00000100
   }


   /// <summary>
   /// Optional instrument features for optimising read height and labware.
   /// </summary>
   public interface IAdvancedInstrument
   {
      /// <summary>
      /// Optimizes measurement heights for given plate. Height final = measured + plate height.
      /// </summary>
      /// <param name="lab">The labware to be optimised.</param>
      /// <param name="lay">The layout to be checked.</param>
      /// <param name="xPos">Sample position on plate (along x axis).</param>
      /// <param name="yPos">Sample position on plate (along y axis).</param>
      /// <param name="meth">The detect method to be used.</param>
      /// <param name="minVal">The minimum height. Instrument always scans until this signal has been detected.</param>
      IMethodController OptimizeReadingHeigth(ILabware lab, ILayout lay, int xPos, int yPos, IDetectMethod meth, double minVal);


      /// <summary>
      /// Gets a value indicating the maximum possible reading height of the instrument's reader.
      /// </summary>
      double MaxReadHeight { get; }
      /// <summary>
      /// Gets a value indicating the current gain factor of the instrument's reader.
      /// </summary>
      double GFactor { get; }

      /// <summary>
      /// Call this method to start a labware optimization.
      /// </summary>
      /// <param name="m">The measument method that should be used for optimization.</param>
      /// <param name="layout">The layout that should be used for optimization.</param>
      /// <param name="labware">The labware that should be optimized.</param>
      void BeginLabwareOptimization(IDetectMethod m, ILayout layout, ILabware labware);

      /// <summary>
      /// Call this method to end a labware optimization that was started by calling the BeginLabewareOptimization method.
      /// </summary>
      void EndLabwareOptimization();

      /// <summary>
      /// Call this method to start a labware optimization.
      /// </summary>
      /// <param name="m">The measument method that should be used for optimization.</param>
      /// <param name="layout">The layout that should be used for optimization.</param>
      void BeginReadHeightOptimization(IDetectMethod m, ILayout layout);


      /// <summary>
      /// Call this method to end a height optimization that was started by calling the BeginReadHeightOptimization method.
      /// </summary>
      void EndReadHeightOptimization();


      /// <summary>
      /// Checks whether read-height optimisation is possible for the technique, methods and read
      /// side.
      /// </summary>
      bool CanOptimizeReadHeight(MeasureTech tech, IList<IDetectMethod> methods, bool readFromBottom);

      bool HasZTrasport { get; }
      IDetectMethod[] GetMethodsForRHOptimization(IProtocol p);

      bool CanDoPathLenght { get; }
      bool CanDoLabwareOptimization(IDetectMethod dm, ILabware lw, IApplicationMgr appMgr);
      MeasureTech GetLabwareOptimizationTechnique(MeasureTech technique);
      /// <summary>
      /// Two-dimensional array of carrier images.
      /// </summary>
      object[,] GetCarrierImages { get; }
   }

   /// <summary>
   /// Entry point to the application's shared collections and services.
   /// </summary>
   public interface IApplicationMgr {
      IInstruments Instruments { get; }
      IDetectMethods Methods { get; }
      ILabwareCollection LabwareLibrary { get; }
      IProtocols Protocols { get; }
      ITrash Trash { get; }
      Form MainForm { get; }
      string DataPath { get; set; }
      bool Automated { get; }
      bool Initialized { get; }
      bool AutoLogOn { get; set; }
      string ApplicationName { get; set; }
      Version GetVersion { get; }
      void ShowAuditViewer();
      bool ImportCartridgeProtocol(string path, string captionText);
      void RefreshInstrument();
   }

   /// <summary>
   /// A settings page with its own save and dirty tracking.
   /// </summary>
   public interface IApplicationSettings {
      void Save();
      bool IsDirty { get; }
      string ApplicationName { get; }
      UserControl SettingsPage { get; }
   }

   /// <summary>
   /// Attenuation of sort
   /// </summary>
   public interface IAttenuation {
      bool IsSupported { get; }
      bool IsSelected { get; set; }
      /// <summary>
      /// The attenuation level chosen when IsSelected is set.
      /// </summary>
      MethodParameter SelectedAttenuationLevel { get;  }
   }

   public interface IAttenuationSource {
      /// <summary>
      /// The levels an attenuation source offers.
      /// </summary>
      IEnumerable<object> SupportedAttenuationLevels { get; }
   }

   /// <summary>
   /// Base contract for named-item libraries backed by DataSets.
   /// </summary>
   public interface ICollection {
      object Parent { get; }
      string[] GetItemNameList();
      System.Data.DataSet GetItems(object[] args);
      System.Data.DataSet GetItems();
      void RemoveItems();
      string LastUsedItemName { get; set; }
      /// <summary>
      /// The GUID lets an item keep its own name without counting as a duplicate.
      /// </summary>
      TypeUsed IsNameAlreadyUsed(string name, string GUID);
      /// <summary>
      /// The key state lets a modifier key change how the delete is done.
      /// </summary>
      void Delete(string name, KeyEventArgs keys);
      void Edit(string name);
   }
   /// <summary>
   /// Represents a Method Interface
   /// </summary>
   public interface ICollectionItem {
      /// <summary>
      /// The owning collection or manager.
      /// </summary>
      object Parent { get; }

      /// <summary>
      /// True when the item has changes that have not been saved.
      /// </summary>
      bool Modified { get; }

      string Name { get; set; }
      void Save();
      void Edit();
      void Delete();
      void Print();
   }
   /// <summary>
   /// The DetectMethod-Interface is meant to provide the full interface
   /// needed to execute a method.
   /// </summary>
   public interface IDetectMethod : IMethod, ICollectionItem {
      /// <summary>
      /// Fixed for this method; MeasType and ResultType can be changed.
      /// </summary>
      MeasureTech MeasTech { get; }
      MeasureTypes MeasType { get; set; }
      /// <summary>
      /// Every type this method supports; MeasType is chosen from it.
      /// </summary>
      MeasureTypes AllTypes { get; }
      ResultTypes ResultType { get; set; }
      ResultTypes AllResultTypes { get; }
      /// <summary>
      /// Number of values each well yields; NamesForValues gives their names.
      /// </summary>
      int ValuesPerWell { get; }
      string[] NamesForValues { get; }
      bool CanShake { get; }
      bool CanKinetic { get; }
      bool IsKinetic { get; }
      bool CanScan { get; }
      bool CanInjectOnly { get; }
      bool CanSingle { get; }
      bool CanWavelengthScan { get; }
      bool CanMembraneScan { get; }
      bool IsSingle { get; }
      bool IsWavelengthScan { get; }
      bool IsScan { get; }
      IShake Shaking { get; }
      IKinetic Kinetic { get; }
      IDetectionArea DetectionArea { get; }
      string GUID { get; set; }
      string FilterCarriers { get; }
      bool SupportsGeneralUsage { get; }
      IPmtGain PmtGain { get; }
     
   }


   /// <summary>
   /// IDetectMethods provides functions for managing IDetectMethod-objects
   /// </summary>
   public interface IDetectMethods: ICollection {
      /// <summary>
      /// Overloads filter by technique and, where given, by instrument and methFilter.
      /// </summary>
      System.Collections.ArrayList GetMethods(MeasureTech tech);
      System.Collections.ArrayList GetMethods(MeasureTech tech, bool methFilter);
      System.Collections.ArrayList GetMethods(MeasureTech tech, IInstrument instrument);
      System.Collections.ArrayList GetMethods(MeasureTech tech, IInstrument instrument, bool methFilter);
      IDetectMethod GetMethod(System.Data.DataSet ds);
      IDetectMethod GetMethod(string name);
      IApplicationMgr AppMgr    { get; }
      /// <summary>
      /// Creates a new method for the given technique.
      /// </summary>
      IDetectMethod Create(MeasureTech measTech);
      void Create();
      bool Add(IDetectMethod method);
      bool Import(string name);
      System.Data.DataSet GetItemsOfType(MeasureTech tech, MeasureTypes type);
      void SignIt(string name);
      /// <summary>
      /// Returns where the named method is used; all asks for every use instead of the first.
      /// </summary>
      string IsUsedIn(string name, bool all);
      bool IsUsed(string name);
      bool EmbeddedEdit(string name);
   }

   /// <summary>
   /// Detection area and area-offset of attached labware.
   /// </summary>
   public interface IDetectionArea
   {
      /// <summary>
      /// Detection center in X.
      /// </summary>
      MethodParameter XCenter { get; }
      /// <summary>
      /// Detection center in Y.
      /// </summary>
      MethodParameter YCenter { get; }
      /// <summary>
      /// Detection area in X.
      /// </summary>
      MethodParameter X { get; }
      /// <summary>
      /// Detection area in Y.
      /// </summary>
      MethodParameter Y { get; }
      /// <summary>
      /// Scan resolution in X.
      /// </summary>
      MethodParameter XRes { get; }
      /// <summary>
      /// Scan resolution in Y.
      ///  </summary>
      MethodParameter YRes { get; }
      /// <summary>
      /// Labware of Protocol.
      /// </summary>
      ILabware Labware { get; }
      /// <summary>
      /// The minimum resolution in mm per step.
      ///  </summary>
      double ResStep { get; }
      /// <summary>
      /// Event to notify changes in the DetectionArea.
      ///  </summary>
      event EventHandler AreaChanged;
      /// <summary>
      ///   Reference to detection method this coordinates belong to.
      /// </summary>
      IDetectMethod Parent { get; }
      /// <summary>
      ///   Processing mode of this detection.
      /// </summary>
      ProcModes WellModeProcessing { get; }
   }
    
    /// <summary>
    /// Sends raw command strings straight to a device.
    /// </summary>
    public interface IDirectCommunication {
      /// <summary>
      /// estTime is the expected duration and timeOut the limit for the reply.
      /// </summary>
      string SendSimpleCmd(string cmd, int estTime, int timeOut);
      bool Connected { get; }
   }

   public interface IFluidInjection {
      /// <summary>
      /// SequencesInUse is the number of active sequences.
      /// </summary>
      int MaxNrOfSequencesSupported { get; }
      int SequencesInUse { get; set; }
      /// <summary>
      /// Returns the parameters for the injection sequence with that number.
      /// </summary>
      IEnumerable<MethodParameter> GetParametersForSequence(int seqnr);
      bool OutsideInjection { get; set; }
      MethodParameter BaselineReads { get; }
      IShake GetAfterInjectShaking(int seqnr);
   }

   public interface IImagingParameters
   {
      /// <summary>
      /// Size of one imaging site in X and Y.
      /// </summary>
      double SiteSizeX { get; set; }
      double SiteSizeY { get; set; }
      bool UseExternalLightSource { get; set; }
   }

   /// <summary>
   /// Represents measurement device.
   /// </summary>
   public interface IInstrument : ICollectionItem, IDirectCommunication
   {
      /// <summary>
      /// Connect and Disconnect control the link to the device; Connected reports its state.
      /// </summary>
      void Connect();
      void Disconnect();
      bool Connected { get; }
      /// <summary>
      /// Plate orientations supported for a read direction and technique.
      /// </summary>
      List<PlateOrientation> GetSupportedPlateOrientation(ProcModes readingDirection, MeasureTech measTechnic);
      /// <summary>
      /// Returns supported techniques; justDefinedFilters limits this to the installed filters.
      /// </summary>
      MeasureTech GetSupportedTechniques(bool justDefinedFilters);
      PreparationTypes GetSupportedPreparations();
      IDetectMethod GetDetectMethod(MeasureTech technique);
      IPrepareMethod GetPreparationMethod(PreparationTypes type);
      /// <summary>
      /// Builds a controller that runs the method on this instrument with the layout.
      /// </summary>
      IMethodController GetMethodController(IMethod method, ILayout lt);
      /// <summary>
      /// Returns the filter problem as an Exception, or throws when exceptionOnError is set.
      /// </summary>
      Exception CheckFilters(IDetectMethod mthd, bool justDefined, bool readFromdevice, bool exceptionOnError);
      /// <summary>
      /// Moves the plate out to the given position; locked controls locking while ejected.
      /// </summary>
      void Eject(int xPosition, int yPosition, bool locked);
      void Load();
      string FormatErrorText(DeviceException de);
      void Initialize();
      string SerialNr { get; }
      string AliasName {  get; set;  }
      string ComPort {get;set;}
      PlateFormats AllFormats { get; }
      event SimpleCommandEventHandler SimpleCommandComplete;
      string ConfigInfo { get; }
      bool InstrumentBusy();
      string ToString(bool info);
      ITemperizer TempControl { get; }
      event InstrumentStatusChangedHandler StatusChanged;
      IDetectMethod[] GetDetectMethods(MeasureTech technique, string filterCarier);
      /// <summary>
      /// Declared here and in IDirectCommunication; one implementation can serve both.
      /// </summary>
      string SendSimpleCmd(string cmd, int estTime, int timeOut);
   }

   /// <summary>
   /// IInstruments provides functions for managing Instrument-objects
   /// </summary>
   public interface IInstruments : ICollection
   {
      /// <summary>
      /// Adds a new instrument to the collection.
      /// </summary>
      void Add();
      /// <summary>
      /// Choose the current instrument by list index or by alias.
      /// </summary>
      void SetAsCurrent(int index);
      void SetAsCurrent(string alias);
      string SelectedInstrumentName { get; set; }
      /// <summary>
      /// Selection can differ from CurrentInstrument.
      /// </summary>
      IInstrument SelectedInstrument { get; set; }
      IInstrument GetInstrument(string name);
      IInstrument CurrentInstrument { get; set; }
      IApplicationMgr AppMgr { get; }
      event InstrumentStatusChangedHandler InstrumentStatusChanged;
      string CommunicationSrvHostName { get; }
      event EventHandler Changed;
   }


   /// <summary>
   /// Performs a simple kinetic cycle. You can provide the baseclass to build
   /// an additional custom kinetic.
   /// </summary>
   public interface IKinetic
   {
      /// <summary>
      /// Number of cycles the method should run.
      /// </summary>
      MethodParameter NrCycles { get; }

      /// <summary>
      /// The time in seconds between each cycle of measurement.
      /// </summary>
      MethodParameter Interval { get; }

      /// <summary>
      /// Wait for a user to block sensor, or other reason.
      /// </summary>
      bool WaitOutside { get; set; }

      /// <summary>
      /// Move plate to read position for every reading (reduces evaporation, but more dangerous to results.)
      /// </summary>
      bool MovePlate { get; set; }
      /// <summary>
      /// Raised when kinetic settings change.
      /// </summary>
      event EventHandler KineticChanged;
   }

   /// <summary>
   /// ILabware represents the labware used to run experiments
   /// The Labware-Library manages ILabware-Objects
   /// </summary>
   public interface ILabware : ICollectionItem
   {
      /// <summary>
      /// Plate geometry and metadata for one labware type.
      /// </summary>
      int Index             { get; set; }
      int ID_UserCreated    { get; set; }
      int ID_UserEdited     { get; set; }
      int ID_PlateType      { get; set; }
      double PlateLength_X  { get; set; }
      double PlateLength_Y  { get; set; }
      /// <summary>
      /// Plate height with and without a lid.
      /// </summary>
      double PlateHeight_Z  { get; set; }
      double PlateHeightWithLid_Z { get; set; }
      double DefaultReadingHeight_Z { get; set; }
      int WellVolume        { get; set; }
      int WellBottomThickness { get; set; }
      PlateLabel LabelType { get; set; }
      eWellShape WellShape { get; set; }
      eWellBottomShape WellBottomShape { get; set; }
      /// <summary>
      /// Number of wells along X and Y.
      /// </summary>
      int Wells_X           { get; set; }
      int Wells_Y           { get; set; }
      System.Data.DataSet GetDataSet { get; }
      DateTime DateCreated  { get; set; }
      DateTime DateEdited   { get; set; }
      string Notes          { get; set; }
      int HorizontalStrips  { get; set; }

      /// <summary>
      /// Labware lots hold the measured well positions; CurrentLabwareLot is the one in use.
      /// </summary>
      ILabwareLotCollection LabwareLots { get; set; }
      ILabwareLot CurrentLabwareLot { get; set; }
      void Copy();
      /// <summary>
      /// Shows which measurement techniques this labware may be used with.
      /// </summary>
      bool isMeasureTechSupported(MeasureTech measureTech);
      void addMeasureTech(MeasureTech measureTech);
      void removeMeasureTech(MeasureTech measureTech);
      /// <summary>
      /// setAsCurrent also makes the new lot the current one.
      /// </summary>
      void addLabwareLot(ILabwareLot labwareLot, bool setAsCurrent);
      void removeLabwareLot(ILabwareLot labwareLot);
      bool Optimize();
      bool Optimize(MeasureTech tech);
      /// <summary>
      /// Optimises with a named method, orientation, lid state and read height.
      /// </summary>
      bool Optimize(string methodName, int orientation, bool lidded, double readHeight);
      string GUID { get;  }
      bool OverrideLabwareHeightError { get; set; }
      /// <summary>
      /// Flags that let a read continue past the height check or without a plate.
      /// </summary>
      bool OverrideReadWithoutPlate { get; set; }
   }

   /// <summary>
   /// The labware library.
   /// </summary>
   public interface ILabwareCollection : ICollection {
      ILabware GetLabware(string name);
      bool Import(string name);
      /// <summary>
      /// Labware that supports the given technique.
      /// </summary>
      System.Collections.ArrayList GetLabware(MeasureTech tech);
      void SignIt(string name);
      string IsUsedIn(string name, bool all);
      bool IsUsed(string name);
   }
   /// <summary>
   /// Told when the labware in use changes.
   /// </summary>
   public interface ILabwareConsumer { void OnLabwareChanged(ILabware lbw); }
   
   /// <summary>
   /// One lot of a labware type, holding its four reference well positions and well geometry.
   /// </summary>
   public interface ILabwareLot : ICollectionItem {
      int Index { get; set; }         // Index im Labware
      double Well1_X { get; set; }    // Pos.1 X
      double Well1_Y { get; set; }    // Pos.1 Y
      double Well2_X { get; set; }    // Pos.2 X
      double Well2_Y { get; set; }    // Pos.2 Y
      double Well3_X { get; set; }    // Pos.3 X
      double Well3_Y { get; set; }    // Pos.3 Y      
      double Well4_X { get; set; }    // Pos.4 X
      double Well4_Y { get; set; }    // Pos.4 Y

      double WellLength_X { get; set; }
      double WellWidth_Y  { get; set; }
      double WellDepth_Z  { get; set; }
      double WellDistance_X { get; set; }
      double WellDistance_Y { get; set; }

      string LotNumber { get; set; }
      int ID_Labware { get; set; }
      DateTime DateCreated { get; set; }    // DateTime
      DateTime DateOptimized { get; set; } // DateTime
      int ID_UserCreated { get; set; }
      int ID_UserOptimized { get; set; }
      string Notes { get; set; }
      /// <summary>
      /// Orientation and optimisation settings are stored as integers.
      /// </summary>
      int Orientation { get; set; }
      int OptimizationTechnic { get; set; }
      int OptimizationTopBottom { get; set; }
      string InstrumentName { get; set; }
      string InstrumentClass { get; set; }
      string InstrumentSerialNr { get; set; }
   }

   /// <summary>
   /// Lots are addressed by index; Find returns the index of a lot.
   /// </summary>
   public interface ILabwareLotCollection : ICollection {
      void Add(ILabwareLot labwareLot);
      void Remove(int index);
      ILabwareLot Item(int Index);
      int Find(ILabwareLot labwareLot);
      ILabwareLot GetLabwareLot(string name);
   }

   /// <summary>
   /// An Interface to provide a layout for the measurement
   /// you have to pass layout to measurement-function.
   /// </summary>
   /// <remarks>
   /// The index is the 1 based index as deal we use here. Using the arrays
   /// below means:
   /// 
   ///   Index =  position - 1; // the position in this interface is 1-based
   ///   
   /// Note that both for rows (Y-axis) and columns (X-axis) there are border
   /// values for the axis like MinRow, MaxRow, MinCol, MaxCol. The boundary
   /// in Y (rows) is header A..P. The boundary in X (Column) is 1..24. The
   /// boarder will be ready out to ILayout.
   /// </remarks>
   public interface ILayout
   {
      /// <summary>
      /// Name of layout. Optimal using a human readable text since
      /// this will be used as it is.
      /// </summary>
      string Name { get; set;  }
      /// <summary>
      /// A device readable identifier for the plate read with this label.
      /// </summary>
      string PlateID { get; set;  }
      /// <summary>
      /// Rows and Cols set the plate size; the Min and Max values bound the used area.
      /// </summary>
      int Rows { get; set; }
      int Cols { get; set; }
      int MinRow { get; }
      int MaxRow { get; }
      int MinCol { get; }
      int MaxCol { get; }

      /// <summary>
      /// Returns the total of wells inside the current 
      /// layout.
      /// </summary>
      int WellCount { get; }

      /// <summary>
      /// Return the number of wells with contents
      /// </summary>
      int WellsUsed { get; }
      
      /// <summary>
      /// The general id of the layout.
      /// </summary>
      int IDGeneral { get; set; }
      
      /// <summary>
      /// Is layout typical for given device type and if so what is the actual
      /// total sample count?
      ///
      /// Note: When changing, it should account updateing total samples using
      /// the layout performing measurement. 
      /// </summary>
      bool isLoaded { get;  }

      /// <summary>
      /// Kind of label on the plate.
      /// </summary>
      PlateLabel LabelType { get; set; }

      /// <summary>
      /// The row header string to print in instrument' graph view
      /// or use for detection instead of default A..P/AF sequence.
      /// </summary>
      /// <param name="row">
      /// Row for which to have a label.
      /// </param>
      /// <returns>
      /// Header string to use instead of default row index A..P/AF.
      /// Return null if you do not need (want).
      /// </returns>
      string RowLabel(int row);

      /// <summary>
      /// The well text string to print in instrument' graph view
      /// or use for detection instead of default 1..24 sequence.
      /// </summary>
      /// <param name="y">
      /// Row for which to have a label.
      /// </param>
      ///<param name="x">
      /// Column for which to have a label.
      ///</param>
      /// <returns>
      /// Well label string to use instead of default column index 1..24.
      /// Return null if you do not need (want).
      ///</returns>
      string WellLabel(int y, int x);

      /// <summary>
      /// Processing mode deals with how the wells are processed. Depending on
      /// type of instrument (normally plate readers with all sorts of weird plates.)
      /// 
      ///    - RowWiseProcessing:  
      ///        Plate is processed by reading all wells to the right,
      ///        and proceeding to the next row at the leftmost position 
      ///        (i.e., C2 is after C1, not B1).
      ///        
      ///    - ColumnWiseProcessing: 
      ///        Plate is processed by reading all wells downwards, and
      ///        proceeding to the next column at the top (i.e., D7 is after 
      ///        C7, not D1).
      ///        
      /// You can use this mode withing your implementation to handle both
      /// cases.
      /// </summary>
      ProcModes MeasurementDirection { get; set; }

      /// <summary>
      /// This is the filling mode how Multiple Replicates are filled:
      /// RowWise -> Fill 1st row in each block, then proceed with second row, etc.
      /// ColWise -> Fill 1st column in each block, then proceed with second column etc.
      /// Block   -> Filling a singleton place holder until it is completed and then fill the 
      ///            next one. Like if it was N separate layouts.
      /// </summary>
      ProcModes FillingDirection { get; set; }


      /// <summary>
      /// Determine if it is usable to measure this well.
      /// This is a central function allowing the implementer
      /// to skip wells as needed inside the layout.
      /// </summary>
      /// <param name="y">
      /// row index to test. Normally 0..15.
      /// </param>
      /// <param name="x">
      /// The column index to normally 0..23.
      /// </param>
      /// <returns>
      /// True to measure, false to skip this one deliberately.
      /// </returns>
      bool MeasureWell(int y, int x);

      /// <summary>
      /// Label for the well at this index. Normally you will use
      /// this to create a kind of identifier string for later use
      /// to give samples names like "PBS" or "B.Litch" etc.
      /// </summary>
      /// <param name="y">
      /// row index to test. Normally 0..15 (A..P).
      /// </param>
      /// <param name="x">
      /// The column index to  normally 0..23 (1..24)
      /// </param>
      /// <returns>
      /// The name (or sample label) for the given well.
      /// </returns>
      string WellDescription(int y, int x);

      /// <summary>
      /// Orientation of the plate on the carrier.
      /// </summary>
      PlateOrientation Orientation { get; set; }

      /// <summary>
      /// Technique and instrument used when the layout was optimised.
      /// </summary>
      MeasureTech OptimizationTechnic { get; set; }
      string InstrumentName { get; set; }
      string InstrumentClass { get; set; }
      string InstrumentSerialNr { get; set; }

      /// <summary>
      /// Recomputes the Min and Max row and column bounds.
      /// </summary>
      void SetMinMax();
      /// <summary>
      /// True when the plate holds several layouts.
      /// </summary>
      bool MultiLayout { get; set; }

      /// <summary>
      /// Verwendet man, um sich ein temporäres Layout zu besorgen, 
      /// das man als Source für die größenoptimierende Variante von
      /// GetPatialLayout verwenden kann.
      /// </summary>
      ILayout GetTempLayout(ILayout source, string[] fixPositions, bool moveToBeginning);

      /// <summary>
      /// Replaces GetFirstSampleIndex to be in line with other Min/Max properties
      /// </summary>
      int MinSampleNr { get; }

      /// <summary>
      /// Replaces GetMaxSampleIndex to be in line with other Min/Max properties
      /// </summary>
      int MaxSampleNr { get; }

      /// <summary>
      /// Replaces GetNrOfRepetitions
      /// </summary>
      int ReplicateCount { get; set; }

      /// <summary>
      ///  Replaces GetRepetitionMode
      /// </summary>
      ProcModes ReplicateDirection { get; set; }
      /// <summary>
      /// Reading height and the time it was set.
      /// </summary>
      double StartingReadingHeight { get; set; }

      DateTime DateReadingHeight { get; set; }

      /// <summary>
      /// Read-only here; derived from the layout.
      /// </summary>
      PlateFormats PlateFormat { get; }

      /// <summary>
      /// Maps wells to their identifiers.
      /// </summary>
      WellIdentifierMap Wells { get; set; }

      /// <summary>
      /// Give a well's acronym and status as strings by row and column.
      /// </summary>
      string JS_WellAcronym(int row, int column);

      string JS_WellStatus(int row, int column);

      bool Lidded { get; set; }

      /// <summary>
      /// Returns a copy of this layout.
      /// </summary>
      ILayout CopyLayout();

     
   }

   /// <summary>
   /// Represents a Detection Method.
   /// </summary>
   public partial interface IMethod : ICollectionItem
   {
      /// <summary>
      /// Creates the controller that runs this method on the instrument with the layout.
      /// </summary>
      IMethodController GetController(IInstrument instr, ILayout lt);
      /// <summary>
      /// All parameters; GetCustomProperty looks one up by name.
      /// </summary>
      MethodParameter[] Parameters { get; }
      MethodParameter GetCustomProperty(string name);
      
      PlateFormats PlateFormat { get; set; }

      PlateFormats AllFormats { get; }

      /// <summary>
      /// Chosen from the modes given in AllModes.
      /// </summary>
      ProcModes ProcessMode { get; set; }
      ProcModes AllModes { get; }

   
      /// <summary>
      /// IsSaved and IsComplete track save state and whether the setup is complete.
      /// </summary>
      bool IsSaved { get; set; }
      bool IsComplete { get; set; }

      DateTime DateCreated { get; set; }
      DateTime DateEdited { get; set; }

      int UserEdited { get; set; }

      int UserCreated { get; set; }

      string ImageName { get; }
   }

   /// <summary>
   /// Represents any method, you can call to run it.
   /// </summary>
   public interface IMethodController {
      /// <summary>
      /// Signalled when the run completes, for callers that wait on it.
      /// </summary>
      System.Threading.WaitHandle AsyncWaitHandle { get; }
      bool IsCompleted { get; }
      /// <summary>
      /// EstimTime and RealEstimTime are two estimates of run time.
      /// </summary>
      float EstimTime { get; }
      float RealEstimTime { get; }
      int EventCount { get; }
      /// <summary>
      /// automated marks a run started without a user.
      /// </summary>
      void Start(ILabware lab, bool automated);
      void Stop();
      void Resume();

      /// <summary>
      /// Data arrives through DataReceived; failures are reported through Error.
      /// </summary>
      event RunMethodEventHandler DataReceived;
      event RunMethodErrorEventHandler Error;
      RawDataContainer Data { get; }
      float SequenceAfterMethodTime { get; }
      IMethod Method { get; }

      event MethodPendingEventHandler MethodPending;

      /// <summary>
      /// Releases native resources held by the controller.
      /// </summary>
      void FreeUnmanagedResources();
      /// <summary>
      /// Returns a controller for reading single wells.
      /// </summary>
      IPartialProcessing GetPartialProcessingController();

   }

   /// <summary>
   /// Adds a diagnostic mode switch to the base controller.
   /// </summary>
   public interface IMethodControllerV2 : IMethodController {
      bool DiagnosticModeEnabled { get; set; }
   }

   /// <summary>
   /// Used to read in single row partial processing mode combined with optimization
   /// </summary>
   public interface IPartialProcessing
   {
      /// <summary>
      /// Processing modes this partial reader accepts.
      /// </summary>
      ProcModes SupportedProcessingModes {  get;  }
      void ReadWell(ILabware labware, int row, int col);
      /// <summary>
      /// Call after the last ReadWell to end the partial read.
      /// </summary>
      void EndRead();
   }

   /// <summary>
   /// Interface to PMT Gain Settings as used for some FI devices.
   /// </summary>
   public interface IPmtGain
   {
      /// <summary>
      /// ManualGainValue is used when GainType selects manual gain.
      /// </summary>
      PmtGainType GainType { get; set; }
      MethodParameter ManualGainValue { get;}
      /// <summary>
      /// Returns the device command string for the current gain settings.
      /// </summary>
      string GetCommand();
      IAttenuation Attenuation { get; }
   }

   /// <summary>
   /// The MethodInterface is meant to provide both, a common interface for
   /// Method's own parameters and Controller, that provides the execution of
   /// the Method specified. The Controller class has his own interface.
   /// 
   /// The MethodParameters and Layouts are set using properties, which means
   /// they are set from the MethodWriter using reflection calls so you should
   /// care about publishing the right ones to the client. As you remember you
   /// will not get information about the instrument you will run the method on
   /// so you have to provide boundaries when setting parameters. Beside you can
   /// make them software controlled or "protocol editable" to avoid events sent
   /// to reset the parameters anytime something changes while using Protocol
   /// Wizard.
   /// </summary>
   public interface IPrepareMethod : IMethod, ICollectionItem {

      /// <summary>
      /// The kind of preparation this method performs.
      /// </summary>
      PreparationTypes PrepType { get; }

   }
}
