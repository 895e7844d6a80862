using System;
using System.Data;
using System.IO;
using Ldcommon;
using Oracle.ManagedDataAccess.Client;
using Xunit;

// The tests share one database, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GST.Tests
{
    /// <summary>
    /// Opens the connection as a caller does, runs set-up SQL and writes XML inputs.
    /// </summary>
    internal static class Db
    {
        public static ldclasslibrary Connect(string tcFirmnumber = "7")
        {
            ldclasslibrary loLdcommon = new ldclasslibrary();
            loLdcommon.gcConn = new OracleConnection(Environment.GetEnvironmentVariable("GST_CONNECTION") ?? "Host=localhost;Username=gst;Password=gst;Database=gst");
            loLdcommon.gcConn.Open();
            loLdcommon.gcFirmnumber = tcFirmnumber;
            return loLdcommon;
        }

        /// <summary>Runs one statement whose :name placeholders take taValues in order.</summary>
        public static void Exec(string tcSql, params object[] taValues)
        {
            using (OracleConnection loConn = Connect().gcConn)
            {
                OracleCommand loCommand = new OracleCommand(tcSql, loConn);
                for (int i = 0; i < taValues.Length; i++)
                {
                    loCommand.Parameters.Add(new OracleParameter("p" + i, taValues[i]));
                }
                loCommand.ExecuteNonQuery();
            }
        }

        public static DataTable Rows(string tcSql)
        {
            DataTable loTable = new DataTable();
            using (OracleConnection loConn = Connect().gcConn)
            {
                new OracleDataAdapter(tcSql, loConn).Fill(loTable);
            }
            return loTable;
        }

        public static string Folder()
        {
            string lcFolder = Path.Combine(Path.GetTempPath(), "gsttests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lcFolder);
            return lcFolder;
        }

        /// <summary>Writes the rows as DataTable.WriteXml does, schema included; a value's type is its column's.</summary>
        public static string Xml(string tcFolder, string tcName, string[] taColumns, params object[][] taRows)
        {
            DataTable loTable = new DataTable("Row");
            for (int i = 0; i < taColumns.Length; i++)
            {
                loTable.Columns.Add(taColumns[i], taRows.Length > 0 && taRows[0][i] != null ? taRows[0][i].GetType() : typeof(string));
            }
            foreach (object[] laRow in taRows)
            {
                loTable.Rows.Add(laRow);
            }
            string lcPath = Path.Combine(tcFolder, tcName);
            loTable.WriteXml(lcPath, XmlWriteMode.WriteSchema);
            return lcPath;
        }
    }
}
