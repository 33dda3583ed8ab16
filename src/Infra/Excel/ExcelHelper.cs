/*
 * Opens OLE DB connections to Excel workbooks, reads their sheet and column schema, and maps
 * between OleDbType and CLR types. CreateConnection picks the ACE 12.0 provider for .xlsx and the
 * Jet 4.0 provider for any other extension. Every connection it returns is already open, so the
 * caller must close and dispose it. GetSheetNames and GetSheetDataColumns query the schema tables
 * of that open connection. GetTypeFromDbType and GetDbTypeFromType are the two directions of one
 * mapping, and ValueToString uses the second to decide how to write a value as text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Lansazo.AlphaBook.Infra.Excel
{
    class ExcelHelper
    {
        /// <summary>
        /// {0} is a prefix placed before Provider: empty on the first try and "OLEDB;" on the
        /// fallback. {1} is the path, {2} the Excel version, {3} Yes or No for HDR and {4} 1 or 0
        /// for IMEX. For a.xls with both flags true this gives
        /// Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.xls;Extended Properties="Excel
        /// 8.0;HDR=Yes;IMEX=1";.
        /// </summary>
        const string XlsConnectionString = "{0}Provider=Microsoft.Jet.OLEDB.4.0;Data Source={1};Extended Properties=\"{2};HDR={3};IMEX={4}\";";
        /// <summary>
        /// Same layout without the prefix slot, so the placeholders are path, version, HDR and
        /// IMEX.
        /// </summary>
        const string XlsxConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"{1};HDR={2};IMEX={3}\";";

        const string XlsExcelVersion = "Excel 8.0";
        const string XlsxExcelVersion = "Excel 12.0 Xml";

        /// <summary>
        /// Both short overloads default firstRowIsHeader to true, and this one also defaults
        /// intermixedRead to true.
        /// </summary>
        public static OleDbConnection CreateConnection(string path)
        {
            return ExcelHelper.CreateConnection(path, true, true);
        }
        public static OleDbConnection CreateConnection(string path, bool intermixedRead)
        {
            return ExcelHelper.CreateConnection(path, intermixedRead, true);
        }

        /// <summary>
        /// Uses the ACE provider and the Excel 12.0 Xml version whatever the file's extension,
        /// unlike CreateConnection, which uses ACE only for .xlsx. The connection is opened before
        /// it is returned.
        /// </summary>
        public static OleDbConnection CreateConnectionOledb12(string path, bool intermixedRead, bool firstRowIsHeader)
        {
            // The existence check runs before any connection string is built, so a missing file
            // gives FileNotFoundException rather than a provider error.
            if (!File.Exists(path))
                throw new FileNotFoundException("O arquivo informado não foi encontrado");

            OleDbConnection conn = new OleDbConnection(string.Format(
                ExcelHelper.XlsxConnectionString,
                path,
                ExcelHelper.XlsxExcelVersion,
                firstRowIsHeader ? "Yes" : "No",
                intermixedRead ? "1" : "0"));
            conn.Open();

            return conn;
        }

        public static OleDbConnection CreateConnection(string path, bool intermixedRead, bool firstRowIsHeader)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("O arquivo informado não foi encontrado");

            var info = new FileInfo(path);
            OleDbConnection conn;

            // The extension comparison ignores case, so .XLSX also goes to ACE. Every other
            // extension, or none, falls through to the Jet branch.
            if (string.Equals(info.Extension, ".xlsx", StringComparison.InvariantCultureIgnoreCase))
            {
                conn = new OleDbConnection(string.Format(
                    ExcelHelper.XlsxConnectionString,
                    path,
                    ExcelHelper.XlsxExcelVersion,
                    firstRowIsHeader ? "Yes" : "No",
                    intermixedRead ? "1" : "0"));

                conn.Open();
            }
            else
            {
                // If the first Jet open throws for any reason, the exception is dropped and a
                // second attempt is made with "OLEDB;" before Provider. An exception from that
                // second Open reaches the caller.
                try
                {
                    conn = new OleDbConnection(string.Format(
                          ExcelHelper.XlsConnectionString,
                          "",
                          path,
                          ExcelHelper.XlsExcelVersion,
                          firstRowIsHeader ? "Yes" : "No",
                          intermixedRead ? "1" : "0"));

                    conn.Open();
                }
                catch
                {
                    conn = new OleDbConnection(string.Format(
                        ExcelHelper.XlsConnectionString,
                        "OLEDB;",
                        path,
                        ExcelHelper.XlsExcelVersion,
                        firstRowIsHeader ? "Yes" : "No",
                        intermixedRead ? "1" : "0"));

                    conn.Open();
                }
            }

            return conn;
        }

        public static string[] GetSheetNames(OleDbConnection connection)
        {
            // Null restrictions return every table the provider reports, one per row. The sheet
            // order follows the row order of the schema table.
            DataTable tables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

            if (tables == null)
                return null;

            string[] sheets = new string[tables.Rows.Count];
            int i = 0;

            foreach (DataRow row in tables.Rows)
            {
                // Replace strips every $, not only a trailing one, so Plan1$ becomes Plan1.
                sheets[i] = row["TABLE_NAME"].ToString().Replace("$", "");
                i++;
            }

            return sheets;
        }

        public static DataColumn[] GetSheetDataColumns(OleDbConnection connection, string sheetName)
        {
            // The Columns schema is fetched for all tables and filtered below by name, so the work
            // grows with the column count of the whole workbook.
            DataTable tables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, null);

            if (tables == null)
                return null;

            List<DataColumn> columns = new List<DataColumn>();

            foreach (DataRow row in tables.Rows)
            {
                // Matching drops every $ from TABLE_NAME and ignores case, so a sheetName of plan1
                // matches Plan1$. A sheetName that still contains $ matches no row.
                if (string.Equals(row["TABLE_NAME"].ToString().Replace("$", ""), sheetName, StringComparison.InvariantCultureIgnoreCase))
                {
                    string name = row["COLUMN_NAME"].ToString();
                    // DATA_TYPE goes through ToString and Convert.ToInt32 before the cast. The
                    // switch below is the same mapping as GetTypeFromDbType.
                    OleDbType dbType = (OleDbType)Convert.ToInt32(row["DATA_TYPE"].ToString());

                    Type type = null;

                    switch (dbType)
                    {
                        case OleDbType.Double:
                            type = typeof(double); break;

                        case OleDbType.Currency:
                            type = typeof(decimal); break;

                        case OleDbType.Date:
                            type = typeof(DateTime); break;

                        case OleDbType.Boolean:
                            type = typeof(bool); break;

                        case OleDbType.WChar:
                            type = typeof(string); break;

                        default:
                            type = typeof(string); break;
                    }

                    columns.Add(new DataColumn(name, type));
                }
            }

            // When the schema gives no column for the sheet, the sheet is read in full and the
            // columns of the filled table are returned, so this path costs a complete read. Sheet
            // Plan1 queries [Plan1$], with $ and ] removed from the name first.
            if (columns.Count == 0)
            {
                // Get data from table
                tables = new DataTable();
                using (OleDbCommand cmd = new OleDbCommand(string.Format("SELECT * FROM [{0}$]", sheetName.Replace("$", "").Replace("]", "")), connection))
                using (var dataAdapter = new OleDbDataAdapter(cmd))
                    dataAdapter.Fill(tables);

                columns.AddRange(tables.Columns.Cast<System.Data.DataColumn>());
            }

            return columns.ToArray();
        }

        /// <summary>
        /// Only Double, Currency, Date and Boolean get their own CLR type. WChar and every other
        /// OleDbType, such as Integer, become string.
        /// </summary>
        public static Type GetTypeFromDbType(OleDbType dataType)
        {
            Type type;

            switch (dataType)
            {
                case OleDbType.Double:
                    type = typeof(double); break;

                case OleDbType.Currency:
                    type = typeof(decimal); break;

                case OleDbType.Date:
                    type = typeof(DateTime); break;

                case OleDbType.Boolean:
                    type = typeof(bool); break;

                case OleDbType.WChar:
                    type = typeof(string); break;

                default:
                    type = typeof(string); break;
            }

            return type;
        }

        /// <summary>
        /// This is the inverse of GetTypeFromDbType for its five types. Any other type, such as int
        /// or double?, maps to WChar, so typeof(int) round-trips to string.
        /// </summary>
        public static OleDbType GetDbTypeFromType(Type type)
        {
            OleDbType dataType;

            if (type == typeof(double))
                dataType = OleDbType.Double;

            else if (type == typeof(decimal))
                dataType = OleDbType.Currency;

            else if (type == typeof(DateTime))
                dataType = OleDbType.Date;

            else if (type == typeof(bool))
                dataType = OleDbType.Boolean;

            else if (type == typeof(string))
                dataType = OleDbType.WChar;

            else
                dataType = OleDbType.WChar;

            return dataType;
        }

        /// <summary>
        /// Produces literal text: "null" for null or DBNull, and 1 or 0 for booleans. Numbers use
        /// the culture's separators, so 1.5 in pt-BR becomes "1,5". Dates and text are wrapped in
        /// double quotes, and inner quotes are doubled.
        /// </summary>
        public static string ValueToString(object value, Type type, CultureInfo language)
        {
            string sValue = "null";

            if (value != null && value != System.DBNull.Value)
            {
                // The case is picked from type, not from value, and value is then unboxed to that
                // type, so the two must agree: a boxed int passed with typeof(double) throws
                // InvalidCastException. Any type outside the four special ones is written as
                // quoted text.
                switch (ExcelHelper.GetDbTypeFromType(type))
                {
                    case OleDbType.Double:
                        sValue = ((double)value).ToString(language.NumberFormat); break;

                    case OleDbType.Currency:
                        sValue = ((decimal)value).ToString(language.NumberFormat); break;

                    case OleDbType.Boolean:
                        sValue = ((bool)value) ? "1" : "0"; break;

                    case OleDbType.Date:
                        sValue = "\"" + ((DateTime)value).ToString(language.DateTimeFormat) + "\""; break;

                    case OleDbType.WChar:
                        sValue = "\"" + (value != null ? value.ToString().Replace("\"", "\"\"") : null) + "\""; break;
                }
            }

            return sValue;
        }
    }
}
