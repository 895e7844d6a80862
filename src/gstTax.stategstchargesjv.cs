/*
 * Builds a caret-delimited journal voucher import text file for GST charges. Per-contract-type GST
 * amounts come from an XML file, and ledger settings and voucher series numbers come from Oracle
 * through the connection held in loLdcommon. For each XML row and each of the four tax kinds with
 * a nonzero amount, it writes a pair of lines that share one voucher number. Numbering starts one
 * past the highest stored voucher and advances by a running count, because nothing is saved to the
 * database here. The finally block disposes and nulls the shared connection and adapter on every
 * path, so the caller must supply a fresh connection for each call.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;

namespace GST
{
    public partial class gstTax : BLL.BllDisposable
    {
        /// <summary>
        /// Returns true and sets tcOutputfile to the written file's path on success. On any failure
        /// it returns false, leaves tcOutputfile null and puts the reason in
        /// loLdcommon.gcErrormessage. The connection must already be open.
        /// </summary>
        public bool stategstchargesjv(DateTime tdStartdate, DateTime tdEnddate, Ldcommon.ldclasslibrary loLdcommon, int tnDatasessionid, string tcFilepath, string tcSeriescode, string tcSeriestag, string tcExchcode, string tcExchangeoperation, string tcNarrationline1, string tcNarrationline2, string tcNarrationline3, string tcNarrationline4, DateTime tdJournaldate, out string tcOutputfile, int tnAngleselection, int tnBondstampcharges, int tnIncludeauction, string tcGstxmlfile)
        {
            ///////////////////////////////
            // Temporary variables declaration....
            ///////////////////////////////    
            string lcSqlstatement = string.Empty;
            string lcFilepath;
            DataTable loGsthsntable, loGsttempdt;
            int lnGsttype = 0;
            DataTable loTempdt;
            String lcCgstvchnonarr;
            String lcIgstvchnonarr;
            String lcSgstvchnonarr;
            String lcUgstvchnonarr;
            DataTable loGstseriesdt;
            StreamWriter loMainoutputworkfile = null;
            string lcOutputworkfilename, lcTemp, lcVoucherno;

            try
            {
                ////////////////////////////////////
                // Initializing output parameters...
                ////////////////////////////////////
                tcOutputfile = null;

                //////////////////////////////
                // Verifying input parameters
                //////////////////////////////
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    // No Close is needed here because the connection is already not open, though
                    // the finally block still disposes it.
                    loLdcommon.gcErrormessage = "Oracle connection is close or broken.Please check.";
                    return false;
                }

                // Only a 32-bit process on a 64-bit OS is rejected. On a 32-bit OS this check
                // passes.
                if (System.Environment.Is64BitOperatingSystem == true)
                {
                    if (System.Environment.Is64BitProcess == false)
                    {
                        loLdcommon.gcErrormessage = "You are running 32 bit executable process in 64 bit operating system. Please run it on 64 bit executable process";
                        if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                        return false;
                    }
                }

                // A blank or whitespace-only path falls back to the user's temp folder. A null
                // path throws on Trim and ends in the catch block.
                if (tcFilepath.Trim() == "")
                {
                    lcFilepath = Path.GetTempPath();
                }
                else
                {
                    lcFilepath = tcFilepath.Trim();
                }
                // No message is set here, so whatever Createdirectory leaves in gcErrormessage is
                // what the caller sees.
                if (!(loLdcommon.Createdirectory(lcFilepath)))
                {
                    if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                    return false;
                }
                if (!File.Exists(tcGstxmlfile))
                {
                    loLdcommon.gcErrormessage = "GST configuration xml not found.Please check path.. SP94";
                    if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                    return false;
                }

                //Load hsn code related configuration form a file 
                loGsthsntable = new DataTable();
                // Each row read here must carry ccontrtype, cactpan and the four value and
                // rounddiff columns used in the loop below. A missing column throws there and is
                // caught below.
                loGsthsntable.ReadXml(tcGstxmlfile);
                if (loGsthsntable.Rows.Count == 0)
                {
                    loLdcommon.gcErrormessage = "no hsn code found in the xml file..Please check with service provider SP1";
                    if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                    loGsthsntable?.Dispose();
                    loGsthsntable = null;
                    return false;
                }
                loGsthsntable.TableName = "gsthsn";

                loGsttempdt = new DataTable();
                lcSqlstatement = string.Empty;
                // The first query fetches the ledger rows of ntype 1 to 4, the four kinds that the
                // loop below asks for.
                lnGsttype = 4;
                // The value is the grand total less service tax, transaction charge, security
                // taxes, turnover charge, krish_privilage and stamp duty, plus the rounding
                // difference, rounded to two decimals. The doubled nvl behaves the same as a
                // single one.
                lcSqlstatement = "select cast(nvl(nvl(a.fgrandtotal,0),0)-nvl(nvl(a.fservicetax,0),0)-";
                lcSqlstatement += "nvl(nvl(a.fsecuritytranscharge,0),0)-nvl(a.fsecuritytaxes,0)-";
                lcSqlstatement += "nvl(nvl(a.fsebiturnoverchrg,0),0)-nvl(a.fkrish_privilage,0)-nvl(a.fstamp_duty,0)+nvl(a.rounding_diff,0)  as number(12,2)) as value, ";
                lcSqlstatement += "nvl(a.cangle,'') as cangle, nvl(b.cstatename,'') as cstatename, ";
                lcSqlstatement += "nvl(b.cgstin,'') as cgstin,nvl(b.cactpan,'') as cactpan,nvl(a.ccontrtype,'') as ccontrtype,b.ntype,b.gst_posgst ";
                // Only stcgroup rows for firm 0 are joined, and only famgr rows with paytype R and
                // a contract status other than C are kept. Exchange and angle are bound
                // parameters.
                lcSqlstatement += "from famgr a,stcgroup b where b.cFirmcd=0 and cexchcd=:cexchcd";
                lcSqlstatement += " and cangle=:cangle and cpaytype='R' and ccontrstatus!='C' ";
                lcSqlstatement += " and a.cbookcd=b.cProductcode ";
                // The firm number and the type limit are concatenated into the SQL text, not
                // bound.
                lcSqlstatement = lcSqlstatement + " and a.cFirmcd=" + loLdcommon.gcFirmnumber + "";
                lcSqlstatement = lcSqlstatement + " and a.ccontrtype=b.cGstgroup and ntype <='" + lnGsttype.ToString() + "'";

                OracleCommand loLedgercommand = new OracleCommand(lcSqlstatement, loLdcommon.gcConn);
                loLedgercommand.Parameters.Add(new OracleParameter("cexchcd", tcExchcode));
                loLedgercommand.Parameters.Add(new OracleParameter("cangle", tnAngleselection));
                loLdcommon.moDataadapter = new OracleDataAdapter(loLedgercommand);
                loLdcommon.moDataadapter.Fill(loGsttempdt);
                if (loGsttempdt.Rows.Count == 0)
                {
                    loLdcommon.gcErrormessage = "no security transaction charges found for the specified selection.Please check wih service provider SP.";
                    if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                    loGsthsntable?.Dispose();
                    loGsthsntable = null;
                    loGsttempdt?.Dispose();
                    loGsttempdt = null;
                    return false;
                }
                // These defaults stay as the tax-kind narrations when stmain has no matching code
                // row for that kind.
                lcCgstvchnonarr = "cgst";
                lcIgstvchnonarr = "igst";
                lcSgstvchnonarr = "sgst";
                lcUgstvchnonarr = "ugst";
                lcSqlstatement = string.Empty;
                lcSqlstatement = "select ccode,cdescript ";
                lcSqlstatement += "from stmain ";
                lcSqlstatement += "where ctype in ('CGST','IGST','SGST','UGST')";
                lcSqlstatement = lcSqlstatement + " and cfirmcd in (0," + loLdcommon.gcFirmnumber + ")";
                lcSqlstatement += " order by ccode";
                loTempdt = new DataTable();

                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlstatement, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loTempdt);

                // If several stmain rows share a code, the last one read overwrites the earlier
                // ones.
                for (int lnI = 0; lnI <= loTempdt.Rows.Count - 1; lnI++)
                {
                    lcTemp = Convert.ToString(loTempdt.Rows[lnI]["ccode"]).Trim();
                    switch (lcTemp)
                    {
                        case "CGSTVCHNO":
                            lcCgstvchnonarr = Convert.ToString(loTempdt.Rows[lnI]["cdescript"]);
                            break;
                        case "IGSTVCHNO":
                            lcIgstvchnonarr = Convert.ToString(loTempdt.Rows[lnI]["cdescript"]);
                            break;
                        case "SGSTVCHNO":
                            lcSgstvchnonarr = Convert.ToString(loTempdt.Rows[lnI]["cdescript"]);
                            break;
                        case "UGSTVCHNO":
                            lcUgstvchnonarr = Convert.ToString(loTempdt.Rows[lnI]["cdescript"]);
                            break;
                    }
                }

                loGstseriesdt = new DataTable();
                lcOutputworkfilename = null;
                // H has no leading zero, so 9:07:03 becomes 90703. Two runs in the same second get
                // the same name, and StreamWriter overwrites an existing file.
                lcOutputworkfilename = lcFilepath + "\\" + "GstJvImpData-" + DateTime.Now.ToString("ddMMyyyy-Hmmss") + ".txt";
                loMainoutputworkfile = new StreamWriter(lcOutputworkfilename);
                lcTemp = string.Empty;
                lcVoucherno = string.Empty;

                // Amount and adjustment columns and voucher narration for CGST, IGST, SGST and UGST in that order
                string[] laAmountcolumns = { "cgst_value", "igst_value", "sgst_value", "ugst_value" };
                // Index j in all three arrays is the same tax kind, and j plus one is its ledger
                // ntype.
                string[] laAdjustcolumns = { "cgst_rounddiff", "igst_rounddiff", "sgst_rounddiff", "ugst_rounddiff" };
                string[] laVouchernarrations = { lcCgstvchnonarr, lcIgstvchnonarr, lcSgstvchnonarr, lcUgstvchnonarr };
                // Vouchers written so far in this file; each pair takes the next number after them.
                int lnVouchercount = 0;

                // Each XML row is checked against all four tax kinds, so one row can yield up to
                // four voucher pairs.
                for (int lnI = 0; lnI <= loGsthsntable.Rows.Count - 1; lnI++)
                {
                    for (int lnJ = 0; lnJ <= laAmountcolumns.Length - 1; lnJ++)
                    {
                        // The amount is the tax value plus its rounding adjustment, for example
                        // 100.25 plus -0.25 gives 100. A DBNull in either column throws and is
                        // caught below.
                        double lnAmount = Convert.ToDouble(loGsthsntable.Rows[lnI][laAmountcolumns[lnJ]]) + Convert.ToDouble(loGsthsntable.Rows[lnI][laAdjustcolumns[lnJ]]);
                        // A zero total writes nothing and uses up no voucher number.
                        if (lnAmount == 0)
                        {
                            continue;
                        }
                        // j values 0 to 3 map to ntype 1 to 4: CGST, IGST, SGST and UGST.
                        lnGsttype = lnJ + 1;
                        DataRow[] laLedgerrows = loGsttempdt.Select("ccontrtype='" + Convert.ToString(loGsthsntable.Rows[lnI]["ccontrtype"]) + "' and ntype='" + lnGsttype.ToString() + "'");
                        // A missing ledger match stops the whole run. Lines already written stay
                        // in the closed file on disk, but tcOutputfile stays null.
                        if (laLedgerrows == null || laLedgerrows.Length == 0)
                        {
                            if (loMainoutputworkfile != null) { loMainoutputworkfile.Close(); }
                            loLdcommon.gcErrormessage = "GST ledger setting not found for contract type - " + Convert.ToString(loGsthsntable.Rows[lnI]["ccontrtype"]);
                            if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                            lcSqlstatement = null;
                            loMainoutputworkfile?.Dispose();
                            loMainoutputworkfile = null;
                            loGstseriesdt?.Dispose();
                            loGstseriesdt = null;
                            loGsthsntable?.Dispose();
                            loGsthsntable = null;
                            loGsttempdt?.Dispose();
                            loGsttempdt = null;
                            return false;
                        }

                        // Clearing the table lets each pass reuse it for the single MAX row.
                        loGstseriesdt.Clear();
                        // The next voucher number is the highest numeric cVchrno for this firm,
                        // financial year, series code and serial, plus one, plus the vouchers
                        // already written to this file. With no rows, nvl makes the first 1.
                        lcSqlstatement = "select lpad(nvl(max(to_number(cVchrno)),0)+1,12,'0') as cVchrno from stVchrH where cfirmcd= " + loLdcommon.gcFirmnumber + "";
                        lcSqlstatement = lcSqlstatement + " and cfinyear= " + loLdcommon.gcFinancialyear + " and ccode=:ccode and cserial=:cserial";
                        OracleCommand loSeriescommand = new OracleCommand(lcSqlstatement, loLdcommon.gcConn);
                        loSeriescommand.Parameters.Add(new OracleParameter("ccode", tcSeriescode));
                        loSeriescommand.Parameters.Add(new OracleParameter("cserial", tcSeriestag));
                        loLdcommon.moDataadapter = new OracleDataAdapter(loSeriescommand);
                        loLdcommon.moDataadapter.Fill(loGstseriesdt);
                        if (loGstseriesdt.Rows.Count == 0)
                        {
                            if (loMainoutputworkfile != null) { loMainoutputworkfile.Close(); }
                            loLdcommon.gcErrormessage = "Seires setting information not found..";
                            if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                            lcSqlstatement = null;
                            loMainoutputworkfile?.Dispose();
                            loMainoutputworkfile = null;
                            loGstseriesdt?.Dispose();
                            loGstseriesdt = null;
                            loGsthsntable?.Dispose();
                            loGsthsntable = null;
                            loGsttempdt?.Dispose();
                            loGsttempdt = null;
                            return false;
                        }
                        // Post-increment means the first pair adds 0. If the stored maximum is 41,
                        // the query gives 42, and the pairs get 42, 43, 44 in the order they are
                        // written.
                        int lnVoucherno = Convert.ToInt32(loGstseriesdt.Rows[0]["cVchrno"]) + lnVouchercount++;
                        string lcStringvoucherno = lnVoucherno.ToString();
                        // The series code is right-padded to 5 and the number left-padded to 7, so
                        // "JV" with 42 gives "JV   0000042". Neither pad truncates, so longer
                        // values widen the voucher.
                        lcVoucherno = tcSeriescode.PadRight(5, ' ') + lcStringvoucherno.PadLeft(7, '0');
                        lcTemp = Convert.ToString(loGsthsntable.Rows[lnI]["cactpan"]);
                        // The first line of the pair carries the PAN, the tax-kind narration and
                        // the amount. Convert.ToString on a double follows the current culture, so
                        // the decimal separator can vary by machine.
                        loMainoutputworkfile.WriteLine(lcVoucherno + "^" + tdJournaldate.ToString("dd/MM/yyyy") + "^" + tcExchcode + "^" + lcTemp + "^" + laVouchernarrations[lnJ] + "^" + Convert.ToString(lnAmount) + "^" + tcNarrationline1 + "^" + tcNarrationline2 + "^" + tcNarrationline3 + "^" + tcNarrationline4 + "^0");
                        // The second line carries the fixed code 3111000, the PAN and the first
                        // matching ledger row's gst_posgst, followed by the same amount and
                        // narrations as the first line.
                        loMainoutputworkfile.WriteLine(lcVoucherno + "^" + tdJournaldate.ToString("dd/MM/yyyy") + "^" + tcExchcode + "^" + "3111000" + "^" + lcTemp + "^" + Convert.ToString(laLedgerrows[0]["gst_posgst"]) + "^" + Convert.ToString(lnAmount) + "^" + tcNarrationline1 + "^" + tcNarrationline2 + "^" + tcNarrationline3 + "^" + tcNarrationline4 + "^0");
                    }
                }

                // The writer is closed before the path is handed back, so all buffered lines are
                // on disk.
                if (loMainoutputworkfile != null) { loMainoutputworkfile.Close(); }

                tcOutputfile = lcOutputworkfilename;
                if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                // The count is the number of XML rows, including rows whose four amounts were all
                // zero. It is not the number of lines or vouchers written.
                loLdcommon.gcErrormessage = "GST file created with number of records -" + loGsthsntable.Rows.Count.ToString();
                lcSqlstatement = null;
                loMainoutputworkfile?.Dispose();
                loMainoutputworkfile = null;
                loGstseriesdt?.Dispose();
                loGstseriesdt = null;
                loGsthsntable?.Dispose();
                loGsthsntable = null;
                loGsttempdt?.Dispose();
                loGsttempdt = null;
                return true;



            }
            catch (Exception loException)
            {
                ///////////////////////
                //clean up of variables
                ///////////////////////
                loMainoutputworkfile?.Dispose();
                // This keeps the stack trace text after the first "line " marker for the message.
                // It stays empty when the trace has no line information.
                string lcStacktrace = string.Empty; if (Regex.IsMatch(loException.StackTrace, "line [0-9]*")) { if (Regex.Match(loException.StackTrace, "line [0-9]*").Index > 0) { lcStacktrace = loException.StackTrace.Substring(loException.StackTrace.IndexOf("line ", 0) + 5); } }
                loLdcommon.gcErrormessage = "Error:" + loException.Message + Environment.NewLine + "Method:" + MethodBase.GetCurrentMethod().Name + " Line:" + lcStacktrace;
                // lcSqlstatement holds the last SQL built before the failure, so the log shows the
                // query in progress.
                loLdcommon.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loException.StackTrace, loLdcommon.gcErrormessage, "", "0", lcSqlstatement);
                if (loLdcommon.gcConn.State == ConnectionState.Open) { loLdcommon.gcConn.Close(); }
                // The output is reset, so a file partly written before the exception is never
                // reported to the caller.
                tcOutputfile = null;
                return false;
            }
            finally
            {
                // This runs after every return and after the catch block. The caller's connection
                // object is disposed and nulled, even when the method succeeds.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }
        //--------------------------------------------------------------------
    }
}
