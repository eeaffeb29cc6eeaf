using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GALRARIX.Hw.Communication.Fw.Interfaces;


namespace GALRARIX.Hw.Communication.PellalinFwProtocol
{
    public static class FwCommandHelper
    {
        /// <summary>
        /// Parses the fw's response.
        /// </summary>
        /// <param name="rawResponse">raw response from the command</param>
        /// <param name="seq">sequence number for this response</param>
        /// <param name="responsesLeft">number of responses left to process</param>
        /// <param name="responseData">The actual response message.</param>
        /// <param name="isAnErrorResponse">Is this an error response?</param>
        /// <param name="errorMessage">error message if rawResponse is an error.</param>
        /// <returns>True if the parsing was successful.</returns>
        /// <remarks>First character is either a+ or a -,
        /// where a + means success and a - means failure.
        /// Next comes the sequence number.
        /// If this is a response to an error, then the next and last
        /// comes an error message.
        /// If this is a response to a success, then the next is
        /// the number of responses that this command has.
        /// Next (and the last if it is a response to a success) is
        /// this particular response's data.</remarks>
        public static bool ParseResponse(string rawResponse,
            ref int seq,
            ref int responsesLeft,
            ref string responseData,
            ref bool isAnErrorResponse,
            ref string errorMessage)
        {
            try
            {
                // FirstTrims off the whitespaces (comming from Pellalin)
                rawResponse = rawResponse.Trim();

                // Must be at least "+ i" where i is a digit.
                // This is the minimum case for an error message.
                if (rawResponse.Length < 4)
                {
                    errorMessage = "Response too short: \"" + rawResponse + "\"";
                    return false;
                }

                // Must start with a "+" or a "-".
                if (!((rawResponse[0] == '+') || (rawResponse[0] == '-')))
                {
                    errorMessage = "Response does not start with \"+\" or \"-\": \"" + rawResponse + "\"";
                   return false;
                }

                isAnErrorResponse = rawResponse[0] == '-';

                // Parse all the fields assuming they are separated by whitespace.
                const string seperators = " \r\n";
                // Splits into at most 3 parts, so the data or error text keeps its inner spaces.
                // "+12 0 a b" gives seq 12, 0 responses left, and data "a b".
                var reponseElements = rawResponse.Substring(1).Split(seperators.ToCharArray(), 3);
                if (reponseElements.Length <= 0)
                {
                    errorMessage = "Invalid response format: \"" + rawResponse + "\"";
                    return false;
                }

                // A sequence that is not a number or exceeds 65535 throws, and the catch turns
                // this into a parse failure.
                seq = Convert.ToUInt16(reponseElements[0], CultureInfo.InvariantCulture);

                // If this was an error, then that immediately indicates
                // that there are no more responses.
                if (isAnErrorResponse)
                {
                    responsesLeft = 0;
                }
                else
                {
                    // A success reply with no count field is taken as the last reply.
                    responsesLeft = reponseElements.Length > 1 ? Convert.ToInt32(reponseElements[1], CultureInfo.InvariantCulture) : 0;
                }

                if (!isAnErrorResponse && (reponseElements.Length > 2))
                {
                    responseData = reponseElements[2];
                }
                else if (isAnErrorResponse && (reponseElements.Length > 2))
                {
                    errorMessage = reponseElements[2];
                }
                else
                {
                    // Also runs for a success reply with no data. That sets errorMessage without
                    // marking an error, and responseData stays empty.
                    errorMessage = "No reason given for error.";
                }
            }
            catch (Exception e)
            {
                errorMessage = "Exception parsing response: " + e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the valid Well Data map with a group ID so we know which group the content of this map is.
        /// </summary>
        /// <param name="wellReadMap"></param>
        /// <param name="nWellsPerSweep"></param>
        /// <returns></returns>
        public static string ConvertWellReadMapToString(IEnumerable<bool> wellReadMap, int nWellsPerSweep)
        {
            var numBits = 32;

            var numSweeps = (nWellsPerSweep/numBits);
            var remainder = (nWellsPerSweep)%numBits;
            if (remainder > 0)
            {
                numSweeps++;
            }

            // in case we were handed a stream of huge size (ex: max Pellalin number of wells)
            var enumeratedWellMap = wellReadMap as bool[] ?? wellReadMap.ToArray();

            // Every sweep gets words, including a trailing partial sweep.
            var numDataPairs = numSweeps*((enumeratedWellMap.Count() + nWellsPerSweep - 1)/nWellsPerSweep);

            var wellMap = new uint[numDataPairs];

            var firstWellNum = -1;
            var lastWellNum = -1;
            var bitNum = numBits - 1;
            var wordNum = 0;
            var wellNum = 0;
            var sweepWellNum = 1;

            foreach (var wellValidity in enumeratedWellMap)
            {
                if (wellValidity)
                {
                    // Just so that we know where the first valid well is...
                    // ----------------------------------------------------
                    if (firstWellNum < 0)
                    {
                        firstWellNum = wellNum;
                    }

                    var thisBit = ((uint) 1) << bitNum;
                    wellMap[wordNum] |= thisBit;
                    lastWellNum = wellNum;
                }

                wellNum++;
                sweepWellNum++;
                bitNum--;
                // No bits left or new sweep: new uint starting at the right
                if (bitNum < 0 || sweepWellNum > nWellsPerSweep)
                {
                    if (sweepWellNum > nWellsPerSweep) sweepWellNum = 1;
                    bitNum = numBits - 1;
                    wordNum++;
                }
            }

            // Output starts at the first sweep with a valid well, so leading empty sweeps are
            // omitted. With no valid wells, firstWellNum stays -1; integer division then gives
            // sweep 0.
            var firstSweepNum = firstWellNum/nWellsPerSweep;

            // starting point
            var startPoint = numSweeps*firstSweepNum;

            var lastSweepNum = lastWellNum/nWellsPerSweep;
            var stopPoint = numSweeps*lastSweepNum;


            var sb = new StringBuilder();
            for (var i = startPoint; i < wellMap.Count(); i++)
            {
                // A zero word is written as "0". Other words are written as 8 hex digits.
                sb.Append(wellMap[i] != 0
                              ? wellMap[i].ToString("X8", CultureInfo.InvariantCulture)
                              : wellMap[i].ToString("X", CultureInfo.InvariantCulture));


                // Sweeps are separated by "." and output stops after the last sweep holding a
                // valid well.
                if ((i + 1)%numSweeps != 0) continue;
                if (i >= stopPoint)
                {
                    break;
                }
                sb.Append(".");
            }
            
            return sb.ToString();
        }
    }
}
