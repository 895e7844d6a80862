/*
 * Turns three XML exports of GST documents into two pipe-delimited CSV batch files in a given
 * folder, or in the temp folder when none is given. The method first checks that the connection is
 * open, that a 64-bit OS is not running a 32-bit process, that the main XML exists and that the
 * folder can be created. It then writes main and JV rows into one file and B2C rows into a second.
 * It returns true with both paths set, or false with gcErrormessage set. Every exit ends in the
 * finally block, which disposes the connection and leaves gcConn null.
 */
using Ldcommon;
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;

namespace GST
{
    public partial class gstTax : BLL.BllDisposable
    {
        public bool Gsttaxexport(ldclasslibrary loLdcommon, string tcXmlfile, out string tcOutputfile, string tcFilepath, int tnAngleselection, string tcJvXmlfile, string tcB2cxmlfile, out string tcB2coutputfile)
        {
            // Both out paths start empty, so every false return hands back empty paths.
            tcOutputfile = string.Empty;
            tcB2coutputfile = string.Empty;

            string lcFolderpath = string.Empty;
            DataTable loXmldata = null;
            StreamWriter srwritegst = null;
            string outputfile = string.Empty;

            try
            {
                // This return leaves the connection as it is, but the finally block still disposes
                // it and sets gcConn to null.
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Connection not open!";
                    return false;
                }

                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "Error Code-VRWG-LDCPRODBLL-Gsttaxexport! Kindly Change Target Framework to Any CPU to execute this program!";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return false;
                    }
                }

                // Only the main XML is checked here. A missing JV or B2C file throws later in
                // ReadXml and is reported through the catch block.
                if (!File.Exists(tcXmlfile))
                {
                    loLdcommon.gcErrormessage = "file not found" + tcXmlfile + "not exist! Unable to Export GST";
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    return false;
                }

                ///creating folder
                if (tcFilepath.Trim() == "")
                {
                    // A blank or whitespace-only path falls back to the temp folder. Any other
                    // path is used trimmed.
                    lcFolderpath = Path.GetTempPath();
                }
                else
                {
                    lcFolderpath = tcFilepath.Trim();
                }

                if (!loLdcommon.Createdirectory(lcFolderpath))
                {
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    return false;
                }

                ///Start Point
                loXmldata = new DataTable();
                // ReadXml builds the columns from the file. Any column read by name below that is
                // absent throws and ends in the catch block.
                loXmldata.ReadXml(tcXmlfile);

                ///Created Text file
                srwritegst = null;
                // The name holds the day without a leading zero, the full month name in the
                // current culture and the four-digit year. A second run on the same day overwrites
                // the same file.
                outputfile = lcFolderpath + "\\GST" + DateTime.Now.ToString("dMMMMyyyy") + "Batch" + ".CSV";
                srwritegst = new StreamWriter(outputfile);
                srwritegst.WriteLine("RECORD TYPE|INVOICE TYPE|DOC NO|DOC DATE|CUST/SUPP CODE|GST AMOUNT|TAXABLE AMT|EXEMPT/ZERO RATED|IMPORT SERVICES|IMPORT ZERO RATE|DOMESTIC RATED|DOMESTIC EXEMPT|DOMESTIC ZERO RATED|TAX CODE|TAX RATE|TAX AMOUNT|ADJUSTMENT AMOUNT|SUBTOTAL 1|REASON AMOUNT");

                for (int i = 0; i <= loXmldata.Rows.Count - 1; i++)
                {
                    // DocDate is converted before the Docinvtype check, so a bad date throws even
                    // for a row that would be skipped.
                    DateTime lddInvoicedate = Convert.ToDateTime(loXmldata.Rows[i]["DocDate"]);

                    if (!string.IsNullOrEmpty(Convert.ToString(loXmldata.Rows[i]["Docinvtype"])))
                    {
                        // finalvalue takes DomRated if it is nonzero, else DomExemp plus
                        // CurrencyDt, else DomZero plus CurrencyDt, else 0. For example, with
                        // DomRated 0, DomExemp 50 and CurrencyDt 2 it is 52.
                        double finalvalue = 0;
                        if (Convert.ToDouble(loXmldata.Rows[i]["DomRated"]) != 0)
                        {
                            finalvalue = Convert.ToDouble(loXmldata.Rows[i]["DomRated"]);
                        }
                        else if (Convert.ToDouble(loXmldata.Rows[i]["DomExemp"]) != 0)
                        {
                            finalvalue = Convert.ToDouble(loXmldata.Rows[i]["DomExemp"]) + Convert.ToDouble(loXmldata.Rows[i]["CurrencyDt"]);
                        }
                        else if (Convert.ToDouble(loXmldata.Rows[i]["DomZero"]) != 0)
                        {
                            finalvalue = Convert.ToDouble(loXmldata.Rows[i]["DomZero"]) + Convert.ToDouble(loXmldata.Rows[i]["CurrencyDt"]);
                        }

                        // The row has seven fields and a trailing pipe: type, number, date, the
                        // sum of the three Dom and four Shp amounts, tax code, finalvalue, and the
                        // sum of the three Dom amounts. With DomRated 100, ShpRated 20 and the
                        // rest 0, the two sums are 120 and 100.
                        srwritegst.WriteLine(Convert.ToString(loXmldata.Rows[i]["Docinvtype"]).Trim() + '|' + Convert.ToString(loXmldata.Rows[i]["DocNo"]).Trim() + '|' + lddInvoicedate.ToString("dd/MM/yyyy") + '|' + Convert.ToString(Convert.ToDouble(loXmldata.Rows[i]["DomRated"]) + Convert.ToDouble(loXmldata.Rows[i]["DomExemp"]) + Convert.ToDouble(loXmldata.Rows[i]["DomZero"]) + Convert.ToDouble(loXmldata.Rows[i]["ShpRated"]) + Convert.ToDouble(loXmldata.Rows[i]["ShpExemp"]) + Convert.ToDouble(loXmldata.Rows[i]["ShpZero"]) + Convert.ToDouble(loXmldata.Rows[i]["ShpOther"])) + '|' + Convert.ToString(loXmldata.Rows[i]["DocTaxCode"]).Trim() + "|" + Convert.ToString(finalvalue) + '|' + Convert.ToString(Convert.ToDouble(loXmldata.Rows[i]["DomRated"]) + Convert.ToDouble(loXmldata.Rows[i]["DomExemp"]) + Convert.ToDouble(loXmldata.Rows[i]["DomZero"])) + '|');
                    }
                }

                // JV rows go into the same open file after the main rows.
                loXmldata = new DataTable();
                loXmldata.ReadXml(tcJvXmlfile);

                for (int j = 0; j <= loXmldata.Rows.Count - 1; j++)
                {
                    DateTime lddInvoicedate = Convert.ToDateTime(loXmldata.Rows[j]["DocDate"]);

                    if (!string.IsNullOrEmpty(Convert.ToString(loXmldata.Rows[j]["Docinvtype"])))
                    {
                        // The fourth field adds DomRated, DomZero, AdditionalAmt, Discount and
                        // OtherCharges. The sixth field is DomRated minus the other four. With
                        // 100, 0, 10, -5 and 0 these are 105 and 95.
                        srwritegst.WriteLine(Convert.ToString(loXmldata.Rows[j]["Docinvtype"]).Trim() + '|' + Convert.ToString(loXmldata.Rows[j]["DocNo"]).Trim() + '|' + lddInvoicedate.ToString("dd/MM/yyyy") + '|' + Convert.ToString(Convert.ToDouble(loXmldata.Rows[j]["DomRated"]) + Convert.ToDouble(loXmldata.Rows[j]["DomZero"]) + Convert.ToDouble(loXmldata.Rows[j]["AdditionalAmt"]) + Convert.ToDouble(loXmldata.Rows[j]["Discount"]) + Convert.ToDouble(loXmldata.Rows[j]["OtherCharges"])) + '|' + Convert.ToString(loXmldata.Rows[j]["DocTaxCode"]).Trim() + '|' + Convert.ToString(Convert.ToDouble(loXmldata.Rows[j]["DomRated"]) - (Convert.ToDouble(loXmldata.Rows[j]["DomZero"]) + Convert.ToDouble(loXmldata.Rows[j]["AdditionalAmt"]) + Convert.ToDouble(loXmldata.Rows[j]["Discount"]) + Convert.ToDouble(loXmldata.Rows[j]["OtherCharges"]))) + '|');
                    }
                }

                if (srwritegst != null)
                {
                    srwritegst.Close();
                }
                // tcOutputfile is set only after both loops finished and the file closed.
                tcOutputfile = outputfile;
                loXmldata = new DataTable();
                // B2C rows are not filtered on Docinvtype, so every row in this file is written.
                loXmldata.ReadXml(tcB2cxmlfile);
                //Created Text file
                srwritegst = null;
                // The name uses the same date parts as the first file, behind a GSTB2C_ prefix.
                outputfile = lcFolderpath + "\\GSTB2C_" + DateTime.Now.ToString("dMMMMyyyy") + "Batch.CSV";
                srwritegst = new StreamWriter(outputfile);
                srwritegst.WriteLine("RECORD TYPE|REF NO|RESIDENCE|DATE|RECIPIENT|TYPE|CURRENCY|CURRENCY RATE|TAX AMT|GOODS AMT");

                for (int k = 0; k <= loXmldata.Rows.Count - 1; k++)
                {
                    // Each row has a fixed record type of 1 and a residence of 1, the tax code under
                    // TYPE and the three domestic amounts summed under GOODS AMT; the other columns
                    // of the header stay empty.
                    srwritegst.WriteLine("1" + '|' + '|' + '1' + '|' + '|' + '|' + Convert.ToString(loXmldata.Rows[k]["DocTaxCode"]).Trim() + '|' + '|' + '|' + '|' + Convert.ToString(Convert.ToDouble(loXmldata.Rows[k]["DomRated"]) + Convert.ToDouble(loXmldata.Rows[k]["DomExemp"]) + Convert.ToDouble(loXmldata.Rows[k]["DomZero"])) + '|');
                }
                if (srwritegst != null)
                {
                    srwritegst.Close();
                }
                tcB2coutputfile = outputfile;

                // The connection is closed before the finally block disposes it.
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                srwritegst?.Dispose();
                srwritegst = null;
                loXmldata?.Dispose();
                loXmldata = null;
                return true;
            }
            catch (Exception ex)
            {
                // The writer for whichever file is open is released. That file keeps the rows
                // written before the failure.
                srwritegst?.Dispose();
                srwritegst = null;

                int lnLineno = 0;
                // lnLineno stays 0 unless the stack trace ends with a ":::" line marker.
                if (Regex.IsMatch(ex.StackTrace, @"(:::\sline=([0-9]+)$)"))
                {
                    if (Regex.Match(ex.StackTrace, @"(:::\sline=([0-9]+)$)").Index > 0)
                    {
                        // The offset of 9 skips the three colons, one whitespace character and
                        // "line=", so the rest of the trace, the digits at the end, is parsed.
                        lnLineno = Convert.ToInt32(ex.StackTrace.Substring(ex.StackTrace.IndexOf(":::", 0) + 9));
                    }
                }

                // The message names this method and the parsed line number, which is 0 when no
                // marker matched.
                loLdcommon.gcErrormessage = "in process-" + ex.Message + Environment.NewLine + "Called From : " + MethodBase.GetCurrentMethod().Name + " Near Line No:- " + lnLineno.ToString();
                loLdcommon.WriteToErrorLog("GST", ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, "PICKINGLIST", "PICKINGLIST");

                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                return false;
            }
            finally
            {
                // This runs after every return, the successful one too. The loLdcommon object
                // needs a new connection before it can run this export again.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }
    }
}
