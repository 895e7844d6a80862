/*
 * Runs one command-line call into gstTax using a single ldclasslibrary instance. That instance
 * carries the open connection and the settings each method reads, such as firm, year and branch
 * lists. Main copies positional arguments into it, makes one call, then prints output paths, or a
 * row count and pipe-joined rows, and always ends with gcErrormessage. The exit code is 0 on
 * success, 1 when the call reports failure and 2 for an unknown command. The shown methods dispose
 * the connection in their finally blocks, so it serves exactly one call.
 */
using System;
using System.Data;
using System.Globalization;
using GST;
using Ldcommon;
using Oracle.ManagedDataAccess.Client;

namespace Example
{
    /// <summary>
    /// Opens the connection as a caller does, runs the method named by the first argument and prints
    /// what it returns. Dates are yyyy-MM-dd; lists are "|!|"-separated.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] taArgs)
        {
            ldclasslibrary loLdcommon = new ldclasslibrary();
            // The connection string is read from GST_CONNECTION; when that variable is unset, a
            // fixed local default is used.
            loLdcommon.gcConn = new OracleConnection(Environment.GetEnvironmentVariable("GST_CONNECTION") ?? "Host=localhost;Username=gst;Password=gst;Database=gst");
            // Opened here because the called methods check for an open connection first and fail
            // without opening one themselves.
            loLdcommon.gcConn.Open();
            gstTax loGsttax = new gstTax();
            string lcOutputfile, lcB2coutputfile;
            DataTable loResult = null;
            bool llDone;
            // With no arguments the empty string falls to the default branch and prints usage.
            switch (taArgs.Length > 0 ? taArgs[0] : string.Empty)
            {
                case "Gsttaxexport":    // invoices.xml jv.xml b2c.xml folder
                    // The call order differs from the argument order: the folder taArgs[4] is
                    // passed after the first output path and before the fixed 1, and taArgs[2] and
                    // taArgs[3] follow. Both paths are printed one per line, even when either is
                    // empty.
                    llDone = loGsttax.Gsttaxexport(loLdcommon, taArgs[1], out lcOutputfile, taArgs[4], 1, taArgs[2], taArgs[3], out lcB2coutputfile);
                    Console.WriteLine(lcOutputfile + Environment.NewLine + lcB2coutputfile);
                    break;
                case "GstQrcodeexport": // firm rows.xml folder
                    loLdcommon.gcFirmnumber = taArgs[1];
                    // The firm number must be set first because GstQrcodeexport binds gcFirmnumber
                    // in its firm setup query.
                    llDone = loGsttax.GstQrcodeexport(loLdcommon, taArgs[2], out lcOutputfile, taArgs[3], 1, out lcB2coutputfile);
                    Console.WriteLine(lcOutputfile + Environment.NewLine + lcB2coutputfile);
                    break;
                case "Qrresponsefile":  // firm financialyear responsefile contract(0|1) transactiondate
                    loLdcommon.gcFirmnumber = taArgs[1];
                    loLdcommon.gnFinancialyear = Convert.ToInt32(taArgs[2]);
                    // The contract flag is true only for the exact text "1"; "0", "true" or
                    // anything else gives false.
                    loResult = loGsttax.Qrresponsefile(loLdcommon, taArgs[3], taArgs[4] == "1", Date(taArgs[5]));
                    // A null table is the failure signal, so a returned table with no rows still
                    // counts as success.
                    llDone = loResult != null;
                    break;
                case "Excisetaxpayable": // branchid branchcode|code,code,... start end angle exchanges states
                    loLdcommon.gcBranchid = taArgs[1];
                    loLdcommon.gcBranchcode = taArgs[2];
                    // The second argument is both the single branch code and, split on commas, the
                    // branch list. "A,B" gives two entries and gnSubho 1, while "A" gives one
                    // entry and gnSubho 0, which selects the single-branch filter.
                    loLdcommon.gaSubbranchho = taArgs[2].Split(',');
                    loLdcommon.gnSubho = loLdcommon.gaSubbranchho.Length > 1 ? 1 : 0;
                    // taArgs[6] is the exchange list, taArgs[5] the selection and taArgs[7] the
                    // state list. An empty state list sets the all-branches flag to 1, so no state
                    // filter is built. Zone and region are always passed as all.
                    loResult = loGsttax.Excisetaxpayable(0, taArgs[6], Date(taArgs[3]), Date(taArgs[4]), Convert.ToInt32(taArgs[5]), "", "", 1, "", 1, "", taArgs[7] == "" ? 1 : 0, taArgs[7], "", loLdcommon);
                    llDone = loResult != null;
                    break;
                case "stategstchargesjv": // firm financialyear start end hsn.xml folder seriescode seriestag exchange angle journaldate narration1..4
                    loLdcommon.gcFirmnumber = taArgs[1];
                    loLdcommon.gcFinancialyear = taArgs[2];
                    // Both dates and the journal date taArgs[11] are parsed before the call, so a
                    // malformed date throws here.
                    llDone = loGsttax.stategstchargesjv(Date(taArgs[3]), Date(taArgs[4]), loLdcommon, 0, taArgs[6], taArgs[7], taArgs[8], taArgs[9], "", taArgs[12], taArgs[13], taArgs[14], taArgs[15], Date(taArgs[11]), out lcOutputfile, Convert.ToInt32(taArgs[10]), 0, 0, taArgs[5]);
                    Console.WriteLine(lcOutputfile);
                    break;
                default:
                    Console.WriteLine("Usage: Example Gsttaxexport|GstQrcodeexport|Qrresponsefile|Excisetaxpayable|stategstchargesjv arguments...");
                    return 2;
            }
            if (loResult != null)
            {
                Console.WriteLine(loResult.Rows.Count + " rows");
                foreach (DataRow loRow in loResult.Rows)
                {
                    Console.WriteLine(string.Join("|", loRow.ItemArray));
                }
            }
            // Printed on every path, including success.
            Console.WriteLine(loLdcommon.gcErrormessage);
            return llDone ? 0 : 1;
        }

        /// <summary>
        /// Only a four-digit year, two-digit month and two-digit day joined by hyphens are
        /// accepted; a month without its leading zero throws FormatException.
        /// </summary>
        private static DateTime Date(string tcDate) => DateTime.ParseExact(tcDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }
}
