/*
 * Converts statements between the document model's ISoftMaxProStatement form and
 * SerializableStatementData. Import returns a new collection holding the deserialized objects
 * themselves. Export builds a fresh data object for each statement and appends it to the caller's
 * collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.DataPersistence;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Collection of serialization-acceptable properties and copy functionalities of a statement.
    /// </summary>
    public static class SerializableStatement
    {
        /// <summary>
        /// Copy deserialized properties
        /// </summary>
        /// <param name="statements"></param>
        /// <returns></returns>
        public static Collection<ISoftMaxProStatement> CopyFromDeserializeStatementData(Collection<SerializableStatementData> statements)
        {
            // Each deserialized item is added directly as an ISoftMaxProStatement, without copying
            // its fields; an empty input yields an empty collection.
            Collection<ISoftMaxProStatement> listOfStatements = new Collection<ISoftMaxProStatement>();
            foreach (SerializableStatementData serializableStatementsData in statements)
            {
                listOfStatements.Add(serializableStatementsData);
            }
            return listOfStatements;
        }

        /// <summary>
        /// Copy from document model's statements to serialization's statements
        /// </summary>
        /// <param name="serializableStatementsData"></param>
        /// <param name="statements"></param>
        public static void CopyToSerializeStatementData(Collection<SerializableStatementData> serializableStatementsData,
            IEnumerable<ISoftMaxProStatement> statements)
        {
            // Statements are read by position with ElementAt, and every signature field is copied
            // along with the title, content and note.
            for (int i = 0; i < statements.Count(); i++)
            {
                SerializableStatementData temp = new SerializableStatementData
                {
                    StatementTitle = statements.ElementAt(i).StatementTitle,
                    Content = statements.ElementAt(i).Content,
                    Note = statements.ElementAt(i).Note,
                    SignatureTimeStamp = statements.ElementAt(i).SignatureTimeStamp,
                    SignatureUserId = statements.ElementAt(i).SignatureUserId,
                    SignatureUserName = statements.ElementAt(i).SignatureUserName,
                    IsSigned = statements.ElementAt(i).IsSigned,
                    SignatureUserGuid = statements.ElementAt(i).SignatureUserGuid
                };
                // Results are appended, so anything already in serializableStatementsData stays
                // ahead of them.
                serializableStatementsData.Add(temp);
            }
        }


    }
}
