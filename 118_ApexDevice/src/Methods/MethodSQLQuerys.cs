/*
 * Builds a DataSet whose QueryTable holds the names and CREATE PROCEDURE texts of the SQL Server
 * procedures that list, read, insert, delete, trash and restore Method rows and their Parameters
 * rows. GetQuerys runs an index from 0 to 11. For each index a switch picks a name, made of the
 * SWName prefix plus a fixed suffix, and the private builder that turns that name into procedure
 * text. Index 9 merges the tables of a DSMethod dataset instead.
 */
using System;
using System.Data;

namespace Apex.Device.Methods
{
	/// <summary>
	/// MethodSQLQuerys is the list of SQL stored procedures for methods and their parameters.
	/// </summary> 
	public class MethodSQLQuerys
	{
		/// <summary>
		/// Prefix of every procedure name. MethodInsert's text calls APEX_Method_Delete by its full
		/// literal name, so that call only finds the built delete procedure while this prefix stays
		/// as it is.
		/// </summary>
		string SWName = "APEX_";
		public DataSet GetQuerys()
		{
			DataSet ds = new DataSet("Query");

			DataTable QueryTable = new DataTable("QueryTable");
			DataColumn QueryName = new DataColumn("QueryName");
			DataColumn QueryText = new DataColumn("QueryText");
			// The typed columns make the DataRow convert assigned values to Int32 and Boolean.
			// QueryName and QueryText are untyped and so hold strings.
			DataColumn QueryVersion = new DataColumn("QueryVersion", System.Type.GetType("System.Int32"));
			DataColumn QueryWrite = new DataColumn("QueryWrite", System.Type.GetType("System.Boolean"));
			DataColumn QueryExists = new DataColumn("QueryExists", System.Type.GetType("System.Boolean"));
			DataColumn QueryEntryExists = new DataColumn("QueryEntryExists", System.Type.GetType("System.Boolean"));

			ds.Tables.Add(QueryTable);
			QueryTable.Columns.Add(QueryName);
			QueryTable.Columns.Add(QueryText);
			QueryTable.Columns.Add(QueryVersion);
			QueryTable.Columns.Add(QueryWrite);
			QueryTable.Columns.Add(QueryExists);
			QueryTable.Columns.Add(QueryEntryExists);

			// The row is added to the table before it is filled, so every index leaves one row in
			// QueryTable.
			for(int i=0; i<12; i++)
			{
				DataRow dr;
				dr = QueryTable.NewRow();
				QueryTable.Rows.Add(dr);

				string ver =System.Reflection.Assembly.GetCallingAssembly().GetName().Version.ToString().Replace(".","");
				dr["QueryVersion"] = ver+"4";
				dr["QueryWrite"] = true;
				dr["QueryExists"] = false;
				dr["QueryEntryExists"] = false;

				switch(i)
				{
					// dr[0] is QueryName and dr[1] is QueryText, by the order the columns were
					// added. The name is written first and then passed to the builder.
					case 0 : dr[0] = SWName+"Method_GetList";
						dr[1] = MethodGetList(dr[0].ToString());
						break;
					case 1 : dr[0] = SWName+"Method_GetItem";
						dr[1] = MethodGetItem(dr[0].ToString());
						break;
					case 2 : dr[0] = SWName+"Method_Delete";
						dr[1] = MethodDelete(dr[0].ToString());
						break;
					case 3 : dr[0] = SWName+"Method_Insert";
						dr[1] = MethodInsert(dr[0].ToString());
						break;
					case 4 : dr[0] = SWName+"Parameters_Insert";
						dr[1] = ParametersInsert(dr[0].ToString());
						break;
					case 5 : dr[0] = SWName+"Parameters_GetItem";
						dr[1] = ParametersGetItem(dr[0].ToString());
						break;
					case 6 : dr[0] = SWName+"Parameters_GetAllParameters";
						dr[1] = ParametersGetAllParameters(dr[0].ToString());
						break;
					case 7 : dr[0] = SWName+"Method_GetAllParameters";
						dr[1] = MethodGetAllParameters(dr[0].ToString());
						break;
					case 8 : dr[0] = SWName+"Method_IsInProtocol";
						dr[1] = MethodIsInProtocol(dr[0].ToString());
						break;
					// Fills no name or text. It merges the tables of a new DSMethod into ds, so
					// those tables come back next to QueryTable.
					case 9 :
						DataSet ds1 = new Apex.Device.Methods.DSMethod();
						ds.Merge(ds1);
						break;
					case 10 : dr[0] = SWName+"Method_DeleteToTrash";
						dr[1] = MethodDeleteToTrash(dr[0].ToString());
						break;
					case 11 : dr[0] = SWName+"Method_RestoreFromTrash";
						dr[1] = MethodRestoreFromTrash(dr[0].ToString());
						break;
				}
			}
			// Marks every added row Unchanged, so a consumer checking row state sees no pending
			// inserts.
			QueryTable.AcceptChanges();
			ds.AcceptChanges();
			return ds;
		}

		private string MethodGetList(string queryName)
		{
			string procedure = "CREATE PROCEDURE " + queryName
				+ " ( @Name nvarChar(255) = '') "
				+ "AS "
				+ "SELECT Method.[Index], Method.Name, Method.Technic, Method.Type, Method.DateCreated, Method.DateEdited, Method.ID_UserCreated as MethodSelectionListID_UserCreated, Method.ID_UserEdited as MethodSelectionListID_UserEdited "
				+ "FROM Method "
				+ "WHERE Method.Name like '%' + @Name + '%' AND Method.Protected <> 2 AND Protected <> 1024 ";

			return procedure;
		}
		/// <summary>
		/// Returns the distinct Method names that match any MethodeList.TechnicMethodeName. The
		/// join uses LIKE, so wildcards stored in TechnicMethodeName act as patterns.
		/// </summary>
		private string MethodIsInProtocol(string queryName)
		{
			string procedure = "CREATE PROCEDURE " + queryName 
				+ " \r\nAS " 
				+ "\r\nSELECT DISTINCT CAST(Method.Name as nvarChar(255)) as [Name] " 
				+ "\r\nFROM Method " 
				+ "\r\nINNER JOIN MethodeList ON Method.Name like MethodeList.TechnicMethodeName";
			return procedure;
		}
		private string MethodGetItem(string queryName)
		{
			string procedure = "CREATE PROCEDURE " + queryName
				+ " (@Index int = NULL output, @Name nvarChar(255) = '') "
				+ "AS "
				+ "SET @Index = (SELECT Method.[Index] FROM Method WHERE Method.Name like @Name AND Method.Protected <> 2 AND Method.Protected <> 1024) "
				+ "IF @Index IS NULL " 
				+ "BEGIN "
				+ "PRINT 'Invalid name' "
				+ "RETURN "
				+ "END "
				+ "SELECT * FROM Method " 
				+ "WHERE Method.[Index] = @Index AND Method.Protected <> 2  AND Method.Protected <> 1024" 
				+ "RETURN @Index";
			return procedure;
		}
		private string ParametersGetItem(string queryName)
		{
			string procedure = "CREATE PROCEDURE " + queryName 
				+ " (@Index int = NULL) "
				+ "AS "
				+ "SELECT Parameters.* FROM Parameters "
				+ "INNER JOIN Method ON Method.[Index] = Parameters.ID_Method " 
				+ "WHERE Method.[Index] = @Index ";
			return procedure;
		}
		private string MethodDelete(string queryName)
		{
			string procedure = "CREATE PROCEDURE " + queryName
				+ " ( @Index Int = NULL, @Name nvarChar(255) = '' ) "
				+ "AS "
				+ "SET @Index = (SELECT TOP 1 Method.[Index] FROM Method WHERE Method.Name like @Name AND Method.Protected = 8) "
				+ "IF @Index IS NOT NULL "
				+ "BEGIN "
				+ "PRINT 'Updating Protected Flag from Unsigned to Archive' "
				+ "PRINT @Index "
				+ "UPDATE Method SET [Protected] = 2 WHERE Method.[Index] = @Index "
				+ "END "
				+ "SET @Index = (SELECT TOP 1 Method.[Index] FROM Method WHERE Method.Name like @Name AND Method.Protected <> 1 AND Method.Protected <> 2 AND Method.Protected <> 16384) "
				+ "IF @Index IS NULL "
				+ "BEGIN "
				+ "PRINT 'Invalid name' "
				+ "RETURN "
				+ "END "
				+ "DELETE Parameters FROM Parameters " 
				+ "INNER JOIN Method ON Method.[Index] = Parameters.ID_Method " 
				+ "WHERE Method.[Index] = @Index "
				+ "DELETE FROM Method WHERE [Index] = @Index";
			return procedure;
		}
		private string MethodDeleteToTrash(string queryName)
		{
			string procedure = 
				"CREATE PROCEDURE " + queryName 
					+ " \r\n("
					+ "\r\n@Name nvarChar(255) = 'NotDefined', "
					+ "\r\n@ID_UserEdited int = NULL) "
					+ "\r\nAS "
					+ "\r\nUpdate Method "
					+ "\r\nSET Method.DateEdited = GetDate() "
					+ "\r\nWHERE Method.Name like @Name AND Method.Protected <> 1 AND Method.Protected <> 2 AND Method.Protected <> 16384 "
					+ "\r\n"
					+ "\r\nUpdate Method "
					+ "\r\nSET Method.Protected = 1024 "
					+ "\r\nWHERE Method.Name like @Name AND Method.Protected <> 1 AND Method.Protected <> 2 AND Method.Protected <> 16384 "
					+ "\r\n"
					+ "\r\nIF @ID_UserEdited IS NOT Null"
					+ "\r\n\tBEGIN "
					+ "\r\n\t\tUpdate Method "
					+ "\r\n\t\tSET Method.ID_UserEdited = @ID_UserEdited "
					+ "\r\n\t\tWHERE Method.Name like @Name AND Method.Protected <> 1 AND Method.Protected <> 2 AND Method.Protected <> 16384 "
					+ "\r\n\tEND "
					+ "\r\nRETURN";
			return procedure;
		}
		/// <summary>
		/// DateEdited and the optional editor ID are written first, and Protected is set to 128
		/// last. Both earlier updates select rows by Protected = 1024 and would match nothing once
		/// it had changed.
		/// </summary>
		private string MethodRestoreFromTrash(string queryName)
		{
			string procedure = 
				"CREATE PROCEDURE " + queryName 
					+ " \r\n("
					+ "\r\n@Name nvarChar(255) = 'NotDefined', "
					+ "\r\n@ID_UserEdited int = NULL) "
					+ "\r\nAS "
					+ "\r\nUpdate Method "
					+ "\r\nSET Method.DateEdited = GetDate() "
					+ "\r\nWHERE Method.Name like @Name AND Method.Protected = 1024 "
					+ "\r\n"
					+ "\r\nIF @ID_UserEdited IS NOT Null"
					+ "\r\n\tBEGIN "
					+ "\r\n\t\tUpdate Method "
					+ "\r\n\t\tSET Method.ID_UserEdited = @ID_UserEdited "
					+ "\r\n\t\tWHERE Method.Name like @Name AND Method.Protected = 1024 "
					+ "\r\n\tEND "
					+ "\r\n"
					+ "\r\nUpdate Method "
					+ "\r\nSET Method.Protected = 128 "
					+ "\r\nWHERE Method.Name like @Name AND Method.Protected = 1024 "
					+ "\r\nRETURN";
			return procedure;
		}
		private string MethodInsert(string queryName)
		{
			string procedure = "CREATE PROCEDURE " + queryName 
				+ " (@Technic nText = DEFAULT, " 
				+ "\r\n@Type nText = DEFAULT, " 
				+ "\r\n@Name nText = DEFAULT, " 
				+ "\r\n@InstrType nText = DEFAULT, " 
				+ "\r\n@DateCreated DateTime = DEFAULT, " 
				+ "\r\n@DateEdited DateTime = DEFAULT, " 
				+ "\r\n@ID_UserCreated Int = NULL, " 
				+ "\r\n@ID_UserEdited Int = NULL, " 
				+ "\r\n@Notes nText = DEFAULT, " 
				+ "\r\n@Assembly nText = DEFAULT, " 
				+ "\r\n@Protected Int = NULL, "
				+ "\r\n@Index Int = NULL output, " 
				+ "\r\n@ExistingIndex int = NULL output, "
				+ "\r\n@Version nText = NULL, "
				+ "\r\n@GUID uniqueIdentifier = NULL) "
				+ "\r\nAS "
				+ "\r\nIF @GUID IS NULL SET @GUID = newID() "
				+ "\r\nIF @Protected IS NULL SET @Protected = 128 "
				+ "\r\nSET @ExistingIndex = (SELECT Method.[Index] FROM Method WHERE Method.Name like @Name AND (Method.Protected = 1 OR Method.Protected = 16384)) "
				+ "\r\nIF @ExistingIndex IS NOT NULL "
				+ "\r\n   BEGIN "
				+ "\r\n       PRINT 'Record is signed or write protected. Cannot update record.' "
				+ "\r\n       RETURN "
				+ "\r\n   END "
				+ "\r\nSET @ExistingIndex = (SELECT Method.[Index] FROM Method WHERE Method.Name like @Name AND Method.Protected = 8) "
				+ "\r\nIF @ExistingIndex IS NOT NULL "
				+ "\r\n   BEGIN "
				+ "\r\n       PRINT 'Updating Protected Flag from Unsigned to Archive' "
				+ "\r\n       PRINT @ExistingIndex "
				+ "\r\n       UPDATE Method SET [Protected] = 2 WHERE Method.[Index] = @ExistingIndex "
				+ "\r\n   END "
				+ "\r\nELSE "
				+ "\r\n   BEGIN "
				+ "\r\n       SET @ExistingIndex = (SELECT Method.[Index] FROM Method WHERE Method.Name like @Name AND Method.Protected <> 2) "
				+ "\r\n       IF @ExistingIndex IS NOT NULL "
				+ "\r\n           BEGIN "
				+ "\r\n               PRINT 'Deleting Record' "
				+ "\r\n               PRINT @ExistingIndex "
				+ "\r\n               EXECUTE APEX_Method_Delete NULL, @Name "
				+ "\r\n           END "
				+ "\r\n   END "
				+ "\r\nINSERT INTO Method ("
				+ "\r\n[Technic], "
				+ "\r\n[Type], " 
				+ "\r\n[Name], " 
				+ "\r\n[InstrType], " 
				+ "\r\n[DateCreated], " 
				+ "\r\n[DateEdited], " 
				+ "\r\n[ID_UserCreated], " 
				+ "\r\n[ID_UserEdited], " 
				+ "\r\n[Notes], " 
				+ "\r\n[Assembly], " 
				+ "\r\n[Protected], " 
				+ "\r\n[Version], "
				+ "\r\n[GUID]) "
				+ "\r\nVALUES ("
				+ "\r\n@Technic, " 
				+ "\r\n@Type, " 
				+ "\r\n@Name, " 
				+ "\r\n@InstrType, " 
				+ "\r\n@DateCreated, " 
				+ "\r\n@DateEdited, " 
				+ "\r\n@ID_UserCreated, " 
				+ "\r\n@ID_UserEdited, " 
				+ "\r\n@Notes, " 
				+ "\r\n@Assembly, " 
				+ "\r\n@Protected, " 
				+ "\r\n@Version, "
				+ "\r\n@GUID) "
				+ "\r\nSELECT @Index = @@IDENTITY  "
				+ "\r\nRETURN @Index";

			return procedure;
		}
		private string ParametersInsert(string queryName)
		{
			string procedure = "CREATE PROCEDURE " + queryName 
				+ " \r\n(" 
				+ "\r\n@Number Int = DEFAULT, " 
				+ "\r\n@Value nText = DEFAULT, " 
				+ "\r\n@Type nText = DEFAULT, " 
				+ "\r\n@Description nText = DEFAULT, " 
				+ "\r\n@Name nText = DEFAULT, " 
				+ "\r\n@ID_Method Int = NULL " 
				+ "\r\n) "
				+ "\r\nAS "
				+ "\r\nINSERT INTO Parameters ("
				+ "\r\n[ID_Method], " 
				+ "\r\n[Number], " 
				+ "\r\n[Value], " 
				+ "\r\n[Type], " 
				+ "\r\n[Name], " 
				+ "\r\n[Description]) " 
				+ "\r\nVALUES ("
				+ "\r\n@ID_Method, " 
				+ "\r\n@Number, " 
				+ "\r\n@Value, " 
				+ "\r\n@Type, " 
				+ "\r\n@Name, " 
				+ "\r\n@Description)";
			return procedure;
		}
		/// <summary>
		/// Returns every Method row except those at Protected 2 or 1024, most recently edited
		/// first.
		/// </summary>
		private string MethodGetAllParameters(string queryName)
		{
			string procedure = "CREATE PROCEDURE " + queryName
				+ " \r\nAS " 
				+ "\r\nSELECT * FROM Method " 
				+ "\r\nWHERE Method.Protected <> 2  AND Method.Protected <> 1024 " 
				+ "\r\nORDER BY Method.DateEdited DESC";
			return procedure;
		}
		/// <summary>
		/// Returns all Parameters rows. The inner join drops rows whose ID_Method matches no Method
		/// index.
		/// </summary>
		private string ParametersGetAllParameters(string queryName)
		{
			string procedure = "CREATE PROCEDURE " + queryName 
				+ " \r\nAS " 
				+ "\r\nSELECT Parameters.* FROM Parameters "
				+ "\r\nINNER JOIN Method ON Method.[Index] = Parameters.ID_Method";
			return procedure;
		}
	}
}
