/*
 * Reads sheets of an Excel workbook into DataTables over one OLE DB connection, which each
 * constructor opens and Dispose closes. Every query method runs on that same connection, so calls
 * only work between construction and Dispose. The overloads without a sheet name use the first
 * entry of GetSheetNames. Opening the connection, listing sheets and reading column schema all go
 * through ExcelHelper.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;

namespace Lansazo.AlphaBook.Infra.Excel
{
    public class ExcelReader : IDisposable
    {
        /// <summary>
        /// Only set by the five-argument constructor and never read.
        /// </summary>
        readonly bool _useConnectionString;
        readonly OleDbConnection _connection;

        public ExcelReader(string path)
            : this(path, true, true)
        { }

        public ExcelReader(string path, bool intermixedRead)
            : this(path, intermixedRead, true)
        { }

        /// <summary>
        /// A null or empty path throws ArgumentException here, before ExcelHelper checks that the
        /// file exists.
        /// </summary>
        public ExcelReader(string path, bool intermixedRead, bool firstRowIsHeader)
        {
            if (String.IsNullOrEmpty(path))
                throw new ArgumentException("path");

            this._connection = ExcelHelper.CreateConnection(path, intermixedRead, firstRowIsHeader);
        }

        /// <summary>
        /// When isOledb12 is true, every path goes to the ACE provider whatever its extension. When
        /// it is false, the provider is chosen by extension as in the three-argument constructor.
        /// </summary>
        public ExcelReader(string path, bool useConnectionString, bool intermixedRead, bool firstRowIsHeader, bool isOledb12)
        {
            this._useConnectionString = useConnectionString;

            if (String.IsNullOrEmpty(path))
                throw new ArgumentException("path");

            this._connection = isOledb12 ? ExcelHelper.CreateConnectionOledb12(path, intermixedRead, firstRowIsHeader) :
               ExcelHelper.CreateConnection(path, intermixedRead, firstRowIsHeader);
        }

        /// <summary>
        /// A failure while closing is swallowed, so Dispose still releases the connection object.
        /// </summary>
        public void Dispose()
        {
            if (this._connection != null)
            {
                if (this._connection.State != System.Data.ConnectionState.Closed)
                {
                    try
                    {
                        this._connection.Close();
                    }
                    catch { }
                }

                this._connection.Dispose();
            }
        }

        /// <summary>
        /// Uses the first entry of GetSheetNames, so a workbook that reports no tables makes the
        /// index throw.
        /// </summary>
        public DataTable GetData()
        {
            string[] sheets = this.GetSheetNames();
            return this.GetData(sheets[0]);
        }

        public DataTable GetData(string sheetName)
        {
            return GetData(sheetName, false);
        }

        public DataTable GetData(string sheetName, bool ignoreNullRows)
        {
            if (String.IsNullOrEmpty(sheetName))
                throw new ArgumentException("sheetName");

            DataTable data = new DataTable(sheetName);

            string whereClausule = "";
            // With columns A and B the clause is " WHERE [A] IS NOT NULL OR [B] IS NOT NULL", so a
            // row is left out only when every column is null. With no columns the clause stays
            // empty and all rows are read.
            if (ignoreNullRows)
            {
                var coluns = ExcelHelper.GetSheetDataColumns(this._connection, sheetName);
                var builder = new StringBuilder();
                foreach (var column in coluns)
                {
                    builder.Append(builder.Length == 0 ? " WHERE " : " OR ");
                    builder.Append("[");
                    // A ] would end the bracketed name early, so it is removed. Otherwise the
                    // column name goes in as given.
                    builder.Append(column.ColumnName.Replace("]", ""));
                    builder.Append("]");
                    builder.Append(" IS NOT NULL");
                }
                whereClausule = builder.ToString();
            }

            // The sheet name loses $ and ] and gets one $ appended, so Plan1 and Plan1$ both query
            // [Plan1$]. The DataTable keeps the name exactly as it was passed.
            using (OleDbCommand cmd = new OleDbCommand(String.Format("SELECT * FROM [{0}$] {1}", sheetName.Replace("$", "").Replace("]", ""), whereClausule), this._connection))
            using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter(cmd))
                dataAdapter.Fill(data);

            return data;
        }

        public string[] GetSheetNames()
        {
            return ExcelHelper.GetSheetNames(this._connection);
        }

        public DataColumn[] GetSheetDataColumns()
        {
            string[] sheets = this.GetSheetNames();

            return this.GetSheetDataColumns(sheets[0]);
        }

        public DataColumn[] GetSheetDataColumns(string sheetName)
        {
            if (String.IsNullOrEmpty(sheetName))
                throw new ArgumentException("sheetName");

            return ExcelHelper.GetSheetDataColumns(this._connection, sheetName);
        }
    }
}
