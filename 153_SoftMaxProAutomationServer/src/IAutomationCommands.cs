/*
 * Declares the command set an automation server exposes: simulation and reader selection,
 * starting, stopping and interrupting reads, documents, experiments, sections and notes, drawers
 * and tray lock, export and import, formulas, temperature and shaking, user logon and statement
 * signing, database selection and workflow control. IAutomationCommands extends
 * IHGAutomationCommands, so an implementor must supply both Logon overloads and SelectDocument as
 * well. IAutomationCommands2 stands apart and adds folder and document listing. Most queries, such
 * as GetTemperature or GetVersion, return void, so their answers reach the client by some channel
 * other than the return value.
 */
using System.Windows;
using GALRARIX.PluginManager;
using SoftMaxPro.AutomationInterface;
using SoftMaxPro.AutomationExtensions;
using SoftMaxPro.ImportFeature.Interfaces;
using SoftMaxPro.Enums;
using SoftMaxPro.Logger;
using SoftMaxPro.DataPersistence;
using System.Linq;
using System.Windows.Threading;


namespace SoftMaxPro.AutomationServer
{
    /// <summary>
    /// Parameterless callback with no result, used to ask for an automation connection to be
    /// closed.
    /// </summary>
    public delegate void CloseConnection();

    /// <summary>
    /// Implementing this interface also requires the two members of IHGAutomationCommands.
    /// </summary>
    public interface IAutomationCommands : IHGAutomationCommands 
    {
        // the interface assumes the existence of a current reader.  implementors deriving from
        // this abstract class should provide a suitable default.  automation clients should take
        // precuations to set the reader deliberately

        // mode setting        
        void SetSimulationMode(bool enable);

        // start read with option to append new data to existing reads
        void StartRead(bool isAppendRead);

        // value based error model
        bool IsError();            
        /// <summary>
        /// Resets the flag reported by IsError.
        /// </summary>
        void ClearError();         
        /// <summary>
        /// Text describing the current error, read alongside IsError.
        /// </summary>
        string ErrorString();       

        // select/change current reader
        void SetReader(string port, string reader);

        /// <summary>
        /// Returns nothing; the name has to be delivered to the client by the implementor.
        /// </summary>
        void GetReaderName();

        // select a section by name or index in the current experiment (only v2)
        void SelectSection(string sectionName);
        /// <summary>
        /// Overload choosing the section by position rather than by name.
        /// </summary>
        void SelectSection(int sectionIndex);
       
        // file operations
        void AppendTitle(string appendTitle);
        void CloseDocument();
        void CloseAllDocuments();


        void CloseDrawer();
        void OpenDrawer();
        /// <summary>
        /// Overload that also takes a position and a locked flag.
        /// </summary>
        void OpenDrawer(int xPosition, int yPosition, bool locked);
        void GetDrawerStatus();
        void CopyToClient();

        // file gxp operations
        void ExportAs(string fileName, SMPFileType type);
        /// <summary>
        /// appendToFile chooses between adding to an existing file and writing a new one.
        /// </summary>
        void ExportSectionAs(string fileName, SMPFileType type, bool appendToFile);
        void ImportPlateType(string fileName);
        void ImportPlateTemplate(string fileName);
        void SaveAs(string fileName);
        
        void GetAutoSaveState();
        void GetNumberPlateSections();
        void SetTitle(string appendTitle);

        // data import
        void ImportData(string importType, string[] importParameters);

        void NewDocument();

        void NewExperiment();

        /// <summary>
        /// text is optional and defaults to null.
        /// </summary>
        void NewNotes(string text = null);

        void NewPlate();

        void OpenFile(string fileName);

        void Close();

        void GetFormulaResult(string formulaName);
        void SetFormula(string formulaName, string formulaText);

        void SelectNextPlateSection();
        void GetInstrumentStatus();
        void SetTemperature(double temperature);
        void GetTemperature();
        void SetShake(bool shakeOn);

        void StopRead();

        void GetVersion();

        void SetProtocolFolder(string folderPath);

        void SuspendCalculation();

        void ResumeCalculation();

        void SetTrayLock(bool trayLockOn);

        void Logon(string userName, string password);
        void Logoff();
        void AddStatement(string statementTitle, string statementContent);
        void EditStatement(int statementIndex, string statementTitle, string statementContent);
        void DeleteStatements();
        void SignStatement(int statementIndex, string note, string password);
        void RemoveStatementSignature(string note, string password);
        void SelectDatabaseFromFile(string databaseFilePath);
        void SelectDatabaseFromTcpIP(string portNumber, string ipAddress);
        void SetUserName(string userName);

        void CommandNotFound();
        void AppendTitleOfNextDataSection(string suffix);
        void SetTitleOfNextDataSection(string title);
        void GetGroupNameAssignments();

        /// <summary>
        /// Overloads of the drawer commands that name the drawer by a string type.
        /// </summary>
        void OpenDrawer(string drawerType);

        void CloseDrawer(string drawerType);

        void GetDrawerStatus(string drawerType);

        void InterruptRead();

        void StartWorkflow();

        void PauseWorkflow();

        void ResumeWorkflow();

        void CancelWorkflow();

        /// <summary>
        /// Receives the name of the deprecated command.
        /// </summary>
        void CommandDeprecated(string DeprecatedCommand);
    }
    
    /// <summary>
    /// Not derived from IAutomationCommands, so a class must list it separately to offer these
    /// members.
    /// </summary>
    public interface IAutomationCommands2  
    {
        /// <summary>
        /// With no arguments, folder is the empty string and type is "all".
        /// </summary>
        void GetAllFolders(string folder = "", string type = "all");
        void GetDocuments(string folder, string type);
    }

    public interface IHGAutomationCommands
    {
        /// <summary>
        /// Overload of Logon that adds a project name to the credentials.
        /// </summary>
        void Logon(string userName, string password, string projectName);
        void SelectDocument(bool open, bool protocol, bool data);
    }
}
