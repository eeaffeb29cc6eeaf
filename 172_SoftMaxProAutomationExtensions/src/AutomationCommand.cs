/*
 * Defines the command payload sent through the automation interface and the list of named
 * commands. SMPAutomationCommand adds general-purpose string, bool, int and double slots and an
 * argument array to AutomationCommand. When the serializer behavior is asked for an
 * AutomationCommand serializer, it builds one for this subclass instead.
 */
namespace SoftMaxPro.AutomationExtensions;

using SoftMaxPro.AutomationInterface;

public class SMPAutomationCommand : AutomationCommand
{
	public int Command;
	public string string1;
	public string string2;
	public string string3;
	public bool bool1;
	public bool bool2;
	public bool bool3;
	public int int1;
	public int int2;
	public double double1;
	public string[] Arguments;
	public bool executeImmediately;
}

/// <summary>
/// Members take implicit values counting up from zero (NoCommand is 0, Read is 1, SetSimulation is
/// 2), so inserting or reordering a member changes the number of every member after it.
/// </summary>
public enum Command
{
	NoCommand,
	Read,
	SetSimulation,
	SetReader,
	SelectSection,
	AppendTitle,
	CloseDocument,
	CloseDrawer,
	OpenDrawer,
	GetDrawerStatus,
	CopyToClient,
	ExportAs,
	GetAutoSaveState,
	GetNumPlateSections,
	SetTitle,
	NewDocument,
	NewExperiment,
	NewNotes,
	NewPlate,
	OpenFile,
	Close,
	GetFormulaResult,
	SaveAs,
	SelectNextPlateSection,
	SelectSectionIndex,
	SetTemperature,
	SetShake,
	StopRead,
	GetVersion,
	ImportPlateTemplate,
	ExportSectionAs,
	CloseAllDocuments,
	SetProtocolFolder,
	SetTrayLock,
	Logon,
	Logoff,
	SetUserName,
	GetReaderName,
	AppendTitleOfNextDataSection,
	SetTitleOfNextDataSection,
	SetFormula,
	ImportPlateType,
	AddStatement,
	EditStatement,
	DeleteStatements,
	SignStatement,
	RemoveStatementSignature,
	SelectDatabaseFromFile,
	SelectDatabaseFromTcpIP,
	SuspendCalculation, 
	ResumeCalculation,
	GetTemperature,
	GetInstrumentStatus,
	GetGroupNameAssignments,
	ImportData,
	InterruptRead,
	StartWorkflow,
	PauseWorkflow,
	ResumeWorkflow,
	CancelWorkflow,
	GetAllFolders,
	GetDocuments,
	SelectDocument,
}
