using System;
using System.IO;
using Oracle.ManagedDataAccess.Client;

namespace Ldcommon
{
    /// <summary>
    /// The caller's session: its open connection, firm, year, branch filters and the last error
    /// message. The caller opens gcConn and sets the rest before each call.
    /// </summary>
    public class ldclasslibrary
    {
        public OracleConnection gcConn;
        // Every method's finally block disposes the adapter, so it is set from the start.
        public OracleDataAdapter moDataadapter = new OracleDataAdapter();
        public string gcErrormessage = string.Empty;
        public string gcFirmnumber = string.Empty;
        public string gcFinancialyear = string.Empty;
        public int gnFinancialyear;
        public string gcDateformat = "dd-MMM-yyyy";
        public string gcBranchid = string.Empty;
        public string gcBranchcode = string.Empty;
        public int gnSubho;
        public string[] gaSubbranchho = new string[0];
        public string[] gaSubbranchcode = new string[0];
        public int gnFamilyfilter;
        public int gnSubFamilyfilter;
        public int gnDealerfilter;
        public int gnTeamleaderfilter;
        public int gnIntroducerfilter;
        public int gnRelationshipfilter;
        public int gnCurDealerfilter;
        public int gnCrossdealerfilter;
        public string gcUserid = string.Empty;
        public string gcLoginipaddress = string.Empty;

        /// <summary>
        /// Creates the folder when it is missing; false, with gcErrormessage set, when it can't.
        /// </summary>
        public bool Createdirectory(string tcPath)
        {
            try
            {
                if (!Directory.Exists(tcPath))
                {
                    Directory.CreateDirectory(tcPath);
                }
                return true;
            }
            catch (Exception ex)
            {
                gcErrormessage = "Unable to create folder " + tcPath + " : " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Appends one dated entry with the six values to ErrorLog.txt beside the program.
        /// </summary>
        public void WriteToErrorLog(string tcCode, string tcStacktrace, string tcMessage, string tcFirmnumber, string tcUser, string tcSqlstatement)
        {
            string lcEntry = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " | " + tcCode + " | " + tcFirmnumber + " | " + tcUser + Environment.NewLine
                + tcMessage + Environment.NewLine + tcSqlstatement + Environment.NewLine + tcStacktrace + Environment.NewLine;
            File.AppendAllText(Path.Combine(AppContext.BaseDirectory, "ErrorLog.txt"), lcEntry);
        }
    }
}
