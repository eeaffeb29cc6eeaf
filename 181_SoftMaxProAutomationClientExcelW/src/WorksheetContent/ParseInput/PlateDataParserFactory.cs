/*
 * Hands out, through one shared factory instance, a single list-format parser for every command
 * result, whatever command, plate template or raw values are passed in.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.Statements;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.ParseInput
{
    /// <summary>
    /// Chooses the parser for a command's result; every result is read in list format.
    /// </summary>
    public class PlateDataParserFactory
    {
        private static readonly PlateDataParserFactory Instance = new PlateDataParserFactory();

        private readonly PlateDataParser mListParser = new PlateDataParser();

        private PlateDataParserFactory()
        {
        }

        public static PlateDataParserFactory GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// None of the three arguments is read, so any call returns the same parser object, even
        /// when they are null.
        /// </summary>
        public PlateDataParser GetParser(ExecutedCommand command, IPlateTemplate template, string[] rawResults)
        {
            return mListParser;
        }
    }
}
