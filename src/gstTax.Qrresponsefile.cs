/*
 * Reads response records for the firm in loLdcommon into a DataTable and records the new ones in
 * the database. The DataTable starts as a query of GSTGENERATERESPONSE, and rows are then appended
 * from a delimited response file or straight from GSTRESPONSE. The FILETYPE stored in
 * GSTQRCODEFILE decides which source is used and which column layout the file has. While rows are
 * appended, four parallel lists collect an id, two text values and a date for each record. Those
 * lists are then array-bound into a MERGE that inserts only missing rows, inside a transaction.
 * With tlContract set, GSTRESPONSE rows matching the firm pattern and transaction date are also
 * deleted, and the shared connection is disposed on every exit path.
 */
using BLL;
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Oracle.ManagedDataAccess.Client;
using Ldcommon;

namespace GST
{

    public partial class gstTax : BllDisposable
    {
        /// <summary>
        /// Returns the filled table, or null on any failure with the reason in
        /// loLdcommon.gcErrormessage; on success gcErrormessage holds the applied count instead.
        /// The caller must pass an already open gcConn, and gcConn is always disposed and set to
        /// null when the method ends, so a new connection is needed before the next call.
        /// </summary>
        public DataTable Qrresponsefile(ldclasslibrary loLdcommon, string tcResponsefile, bool tlContract, DateTime tdTransactiondate)
        {
            // Created before the try so the finally block can dispose it on every path; it serves
            // both the MERGE and the later DELETE.
            OracleCommand insCommand = loLdcommon.gcConn.CreateCommand();
            OracleTransaction loTrans = null;
            // Single quotes are doubled because the firm number is pasted into SQL string literals
            // below; a null firm number becomes an empty string.
            string lcFirmnumber = (loLdcommon.gcFirmnumber ?? string.Empty).Replace("'", "''");
            string lcSqlStatement = string.Empty;
            // loDataTable holds the one-row file-type query; loTransData is the table returned to
            // the caller.
            DataTable loDataTable = null, loTransData;
            // These four lists are parallel: entry i of each describes the same record and becomes
            // element i of the array-bound MERGE, so every branch must add to all four exactly
            // once per record.
            List<Int64> iRecid = new List<Int64>();
            List<string> cResEwbno = new List<string>();
            List<string> cResIrnNo = new List<string>();
            List<DateTime> dResDate = new List<DateTime>();
            StreamReader objReader = null;
            try
            {
                //Server connection 
                if (loLdcommon.gcConn.State != ConnectionState.Open)
                {
                    loLdcommon.gcErrormessage = "Cannot open server connection, Please check your internet connection";
                    return null;
                }
                // A 32-bit process on a 64-bit OS is refused with its own message before any query
                // runs.
                if (System.Environment.Is64BitOperatingSystem)
                {
                    if (System.Environment.Is64BitProcess == false)
                    {
                        loLdcommon.gcErrormessage = "Cannot open server connection, your OS is 64-bit";
                        if (loLdcommon.gcConn.State == ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }
                loDataTable = new DataTable();
                // An aggregate with no GROUP BY yields one row; with several rows for the firm,
                // max picks the highest FILETYPE by string order, e.g. "I" over "B".
                lcSqlStatement = "select count(*) Filecnt,max(FILETYPE) FILETYPE from ";
                lcSqlStatement = lcSqlStatement + " GSTQRCODEFILE";
                lcSqlStatement = lcSqlStatement + " where FIRM_NUM= '" + lcFirmnumber + "'";
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlStatement, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loDataTable);
                if (loDataTable.Rows.Count <= 0)
                {
                    loLdcommon.gcErrormessage = "No Reponse File";
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    loDataTable?.Dispose();
                    loDataTable = null;
                    return null;
                }
                // The count is read as text, and the call stops with "No Reponse File" when that
                // text is empty.
                if (string.IsNullOrEmpty(Convert.ToString(loDataTable.Rows[0]["Filecnt"])))
                {
                    loLdcommon.gcErrormessage = "No Reponse File";
                    if (loLdcommon.gcConn.State == ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    loDataTable?.Dispose();
                    loDataTable = null;
                    return null;
                }
                lcSqlStatement = string.Empty;
                loTransData = new DataTable();
                // Existing undeleted GSTGENERATERESPONSE rows fill loTransData first and give it
                // its column schema, so every row built below must use these column names; the
                // final applied count includes these preloaded rows.
                lcSqlStatement = lcSqlStatement + "  select r.IN_NO invoice_num, nvl(a.Error_Msg,' ') ERR_MSG,nvl(a.Error_Cd,' ') ERR_CD,";
                lcSqlStatement = lcSqlStatement + "nvl(r.EWB_NO,' ') EWAYBILLNO,nvl(r.queryerror,' ') queryerror ";
                // A null ADDED_DATE is reported as the fixed fallback date rather than left null.
                lcSqlStatement = lcSqlStatement + "  ,NVL(R.Addedby,' ') Addedby,NVL(R.ADDED_DATE,'01-jan-2000') Added_Date ";
                lcSqlStatement = lcSqlStatement + "  from GSTGENERATERESPONSE r left join GSTERRORLIST a on R.FIRM_NUM=A.FIRM_NUM";
                lcSqlStatement = lcSqlStatement + " and nvl(r.Error_Cd,' ')=a.Error_cd";
                lcSqlStatement = lcSqlStatement + " where (r.DELETED='0' or r.DELETED IS NULL)";
                loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlStatement, loLdcommon.gcConn);
                loLdcommon.moDataadapter.Fill(loTransData);
                iRecid = new List<Int64>();
                cResEwbno = new List<string>();
                cResIrnNo = new List<string>();
                dResDate = new List<DateTime>();
                // The file branch runs unless FILETYPE is "B" and the file is missing. For
                // example, type "I" with no file enters this branch but reads nothing, while type
                // "B" with no file switches to the direct table read.
                if ((Convert.ToString(loDataTable.Rows[0]["FILETYPE"]).Trim() != "B") || (File.Exists(tcResponsefile)))
                {
                    if (File.Exists(tcResponsefile))
                    {
                        objReader = File.OpenText(tcResponsefile);
                        // The first line is read and discarded, so it is treated as a header.
                        objReader.ReadLine();
                        while (objReader.Peek() != -1)
                        {
                            string[] tmpArr = null;
                            DataRow loDataRow1 = null;
                            // FILETYPE picks both the delimiter and the field positions of every
                            // data line, and each case reads exactly one line.
                            switch (Convert.ToString(loDataTable.Rows[0]["FILETYPE"]).Trim())
                            {
                                case "I":
                                case "P":
                                    // Pipe-delimited layout: field 3 is the id, 6 and 7 the two
                                    // text values, and 9 the date. With tlContract the first 7
                                    // characters of the id are dropped; for type "P" without it
                                    // the first 2 are dropped, e.g. "AB12345" becomes 12345.
                                    tmpArr = objReader.ReadLine().Split(new char[] { '|' });
                                    loDataRow1 = loTransData.NewRow();
                                    if (tlContract)
                                    {
                                        loDataRow1["invoice_num"] = tmpArr[3].Substring(7);
                                    }
                                    else
                                    {
                                        loDataRow1["invoice_num"] = Convert.ToString(loDataTable.Rows[0]["FILETYPE"]).Trim() == "P" ? tmpArr[3].Substring(2) : tmpArr[3];
                                    }
                                    loDataRow1["ERR_MSG"] = tmpArr[7];
                                    loDataRow1["ERR_CD"] = tmpArr[6];
                                    loDataRow1["EWAYBILLNO"] = tmpArr[9];
                                    if (tlContract)
                                    {
                                        iRecid.Add(Convert.ToInt64(tmpArr[3].Substring(7)));
                                    }
                                    else
                                    {
                                        iRecid.Add(Convert.ToString(loDataTable.Rows[0]["FILETYPE"]).Trim() == "P" ? Convert.ToInt64(tmpArr[3].Substring(2)) : Convert.ToInt64(tmpArr[3]));
                                    }
                                    // Field 7 (shown as ERR_MSG) becomes the MERGE ewb_no value
                                    // and field 6 (ERR_CD) becomes in_No. A field 9 that does not
                                    // parse as a date throws and ends the whole call through the
                                    // catch.
                                    cResEwbno.Add(tmpArr[7]);
                                    cResIrnNo.Add(tmpArr[6]);
                                    dResDate.Add(Convert.ToDateTime(tmpArr[9]));
                                    break;

                                case "T":
                                    // Comma-delimited layout with the id in field 3. With
                                    // tlContract only its last 10 characters are kept, e.g.
                                    // "INV0000012345" gives "0000012345", then 12345 as Int64; an
                                    // id shorter than 10 characters throws.
                                    tmpArr = objReader.ReadLine().Split(new char[] { ',' });
                                    loDataRow1 = loTransData.NewRow();
                                    if (tlContract)
                                    {
                                        loDataRow1["invoice_num"] = Convert.ToInt64(tmpArr[3].Substring(tmpArr[3].Length - 10));
                                    }
                                    else
                                    {
                                        loDataRow1["invoice_num"] = tmpArr[3];
                                    }
                                    loDataRow1["ERR_MSG"] = tmpArr[15];
                                    loDataRow1["ERR_CD"] = tmpArr[13];
                                    loDataRow1["EWAYBILLNO"] = tmpArr[14];
                                    if (tlContract)
                                    {
                                        iRecid.Add(Convert.ToInt64(tmpArr[3].Substring(tmpArr[3].Length - 10)));
                                    }
                                    else
                                    {
                                        iRecid.Add(Convert.ToInt64(tmpArr[3]));
                                    }
                                    cResEwbno.Add(tmpArr[15]);
                                    cResIrnNo.Add(tmpArr[13]);
                                    dResDate.Add(Convert.ToDateTime(tmpArr[14]));
                                    break;

                                case "B":
                                    // Comma-delimited layout with the id in field 17, text values
                                    // in 15 and 6, and the date in 18.
                                    tmpArr = objReader.ReadLine().Split(new char[] { ',' });
                                    loDataRow1 = loTransData.NewRow();
                                    if (tlContract)
                                    {
                                        loDataRow1["invoice_num"] = Convert.ToInt64(tmpArr[17].Substring(tmpArr[17].Length - 10));
                                    }
                                    else
                                    {
                                        loDataRow1["invoice_num"] = tmpArr[17];
                                    }
                                    loDataRow1["ERR_MSG"] = tmpArr[15];
                                    loDataRow1["ERR_CD"] = tmpArr[6];
                                    loDataRow1["EWAYBILLNO"] = tmpArr[18];
                                    if (tlContract)
                                    {
                                        iRecid.Add(Convert.ToInt64(tmpArr[17].Substring(tmpArr[17].Length - 10)));
                                    }
                                    else
                                    {
                                        iRecid.Add(Convert.ToInt64(tmpArr[17]));
                                    }
                                    cResEwbno.Add(tmpArr[15]);
                                    cResIrnNo.Add(tmpArr[6]);
                                    dResDate.Add(Convert.ToDateTime(tmpArr[18]));
                                    break;

                                case "D":
                                    // Comma-delimited layout with the id in field 4, text values
                                    // in 10 and 1, and the date in 6.
                                    tmpArr = objReader.ReadLine().Split(new char[] { ',' });
                                    loDataRow1 = loTransData.NewRow();
                                    if (tlContract)
                                    {
                                        loDataRow1["invoice_num"] = Convert.ToInt64(tmpArr[4].Substring(tmpArr[4].Length - 10));
                                    }
                                    else
                                    {
                                        loDataRow1["invoice_num"] = tmpArr[4];
                                    }
                                    loDataRow1["ERR_MSG"] = tmpArr[10];
                                    loDataRow1["ERR_CD"] = tmpArr[1];
                                    loDataRow1["EWAYBILLNO"] = tmpArr[6];
                                    if (tlContract)
                                    {
                                        iRecid.Add(Convert.ToInt64(tmpArr[4].Substring(tmpArr[4].Length - 10)));
                                    }
                                    else
                                    {
                                        iRecid.Add(Convert.ToInt64(tmpArr[4]));
                                    }
                                    cResEwbno.Add(tmpArr[10]);
                                    cResIrnNo.Add(tmpArr[1]);
                                    dResDate.Add(Convert.ToDateTime(tmpArr[6]));
                                    break;
                            }
                            // Each data line adds one row after the preloaded rows.
                            loTransData.Rows.Add(loDataRow1);
                        }
                        // The reader is nulled after closing so the finally block does not dispose
                        // it twice.
                        objReader.Close();
                        objReader?.Dispose();
                        objReader = null;
                    }
                }
                else
                {
                    //'--For Direct table read--
                    DataTable loResponsetable = new DataTable();
                    // The aliases map database columns onto the table's names: status_cd is read
                    // as ERR_MSG and a.ADDED_DATE as EWAYBILLNO, while EWB_NO keeps its own name
                    // and is copied into ERR_CD below.
                    lcSqlStatement = "Select Recid invoice_num,status_cd ERR_MSG,status_sub_cd,EWB_NO,a.ADDEDBY,a.ADDED_DATE EWAYBILLNO from ";
                    lcSqlStatement = lcSqlStatement + " GSTRESPONSE a left join gstthirdparty  b on a.firm_num=b.firm_num ";
                    // Rows pair up when the first 12 characters of EWB_NO equal party_reference;
                    // both sides map null to 'X', so two nulls also pair.
                    lcSqlStatement = lcSqlStatement + " and nvl(substr(a.EWB_NO,1,12),'X')=nvl(b.party_reference,'X')";
                    lcSqlStatement = lcSqlStatement + " where (a.deleted<>'1' or a.deleted is null)";
                    // Because b.check is tested in the WHERE clause, only GSTRESPONSE rows with a
                    // paired gstthirdparty row whose check is P or R come back.
                    lcSqlStatement = lcSqlStatement + " and b.check in ('P','R')";
                    loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlStatement, loLdcommon.gcConn);
                    loLdcommon.moDataadapter.Fill(loResponsetable);
                    DataRow loDataRow1 = null;
                    for (int rw = 0; rw <= loResponsetable.Rows.Count - 1; rw++)
                    {
                        loDataRow1 = loTransData.NewRow();
                        if (tlContract)
                        {
                            // Same last-10-characters rule as the file layouts, applied to the
                            // text form of the database id.
                            loDataRow1["invoice_num"] = Convert.ToInt64(Convert.ToString(loResponsetable.Rows[rw]["invoice_num"]).Substring(Convert.ToString(loResponsetable.Rows[rw]["invoice_num"]).Length - 10));
                        }
                        else
                        {
                            loDataRow1["invoice_num"] = loResponsetable.Rows[rw]["invoice_num"];
                        }
                        loDataRow1["ERR_MSG"] = loResponsetable.Rows[rw]["ERR_MSG"];
                        loDataRow1["ERR_CD"] = loResponsetable.Rows[rw]["EWB_NO"];
                        loDataRow1["EWAYBILLNO"] = loResponsetable.Rows[rw]["EWAYBILLNO"];
                        if (tlContract)
                        {
                            iRecid.Add(Convert.ToInt64(Convert.ToString(loResponsetable.Rows[rw]["invoice_num"]).Substring(Convert.ToString(loResponsetable.Rows[rw]["invoice_num"]).Length - 10)));
                        }
                        else
                        {
                            iRecid.Add(Convert.ToInt64(loResponsetable.Rows[rw]["invoice_num"]));
                        }
                        // As in the file branches, the ERR_MSG value feeds the ewb_no parameter
                        // and EWB_NO feeds the in_No parameter.
                        cResEwbno.Add(Convert.ToString(loResponsetable.Rows[rw]["ERR_MSG"]));
                        cResIrnNo.Add(Convert.ToString(loResponsetable.Rows[rw]["EWB_NO"]));
                        dResDate.Add(Convert.ToDateTime(loResponsetable.Rows[rw]["EWAYBILLNO"]));
                        loTransData.Rows.Add(loDataRow1);
                    }
                    loResponsetable?.Dispose();
                    loResponsetable = null;
                    loDataRow1 = null;
                }

                //'--added to read response file from thirdparty and insert if not exist in sql response table--
                loTrans = loLdcommon.gcConn.BeginTransaction();
                insCommand.Transaction = loTrans;
                OracleParameter loRecid = new OracleParameter("ora_recid", OracleDbType.NChar);
                OracleParameter loEwbno = new OracleParameter("ora_ewbno", OracleDbType.Varchar2);
                OracleParameter loIrn = new OracleParameter("ora_irn", OracleDbType.Char);
                OracleParameter loDate = new OracleParameter("ora_date", OracleDbType.Date);
                // With no records collected the MERGE is skipped and the empty transaction is
                // still committed.
                if (iRecid.Count != 0)
                {
                    if (tlContract)
                    {
                        // Only a "when not matched" clause exists, so records already present for
                        // this firm and financial year are left unchanged and only new ids are
                        // inserted. The contract form compares lpad(Recid,10,'0') with the bound
                        // id and inserts it padded, so 12345 is stored as "0000012345"; it also
                        // stamps dt_added with sysdate.
                        lcSqlStatement = "Merge into GSTGENERATERESPONSE using ";
                        lcSqlStatement = lcSqlStatement + "(Select :ora_recid ora_recid,:ora_ewbno ora_ewbno,";
                        lcSqlStatement = lcSqlStatement + ":ora_irn ora_irn,:ora_date ora_date ";
                        lcSqlStatement = lcSqlStatement + "from dual ) orasrc ";
                        lcSqlStatement = lcSqlStatement + "on ((lpad(GSTGENERATERESPONSE.Recid,10,'0')=orasrc.ora_recid) and (GSTGENERATERESPONSE.FIRM_NUM='" + lcFirmnumber + "'";
                        lcSqlStatement = lcSqlStatement + " and GSTGENERATERESPONSE.Financial_Yr=" + loLdcommon.gnFinancialyear.ToString() + ")";
                        lcSqlStatement = lcSqlStatement + ") when not matched then Insert (Recid,FIRM_NUM,Financial_Yr,Addedby,Added_Date,ewb_no,in_No,dt_added) values (Lpad(orasrc.ora_recid,10,'0'),'" + lcFirmnumber + "'," + loLdcommon.gnFinancialyear.ToString() + ",'REMITANCEAPP',orasrc.ora_date,orasrc.ora_ewbno,orasrc.ora_irn,sysdate)";
                    }
                    else
                    {
                        // Non-contract form: the id is compared and inserted as bound, with no
                        // padding and no dt_added.
                        lcSqlStatement = "Merge into GSTRESPONSE using ";
                        lcSqlStatement = lcSqlStatement + "(Select :ora_recid ora_recid,:ora_ewbno ora_ewbno,";
                        lcSqlStatement = lcSqlStatement + ":ora_irn ora_irn,:ora_date ora_date ";
                        lcSqlStatement = lcSqlStatement + "from dual ) orasrc ";
                        lcSqlStatement = lcSqlStatement + "on ((GSTRESPONSE.Recid=orasrc.ora_recid) and (GSTRESPONSE.FIRM_NUM='" + lcFirmnumber + "'";
                        lcSqlStatement = lcSqlStatement + " and GSTRESPONSE.Financial_Yr=" + loLdcommon.gnFinancialyear.ToString() + ")";
                        lcSqlStatement = lcSqlStatement + ") when not matched then Insert (Recid,FIRM_NUM,Financial_Yr,Addedby,Added_Date,ewb_no,in_No) values (orasrc.ora_recid,'" + lcFirmnumber + "'," + loLdcommon.gnFinancialyear.ToString() + ",'REMITANCEAPP',orasrc.ora_date,orasrc.ora_ewbno,orasrc.ora_irn)";
                    }
                    insCommand.CommandText = lcSqlStatement;
                    // With ODP.NET array binding, the statement runs once per array element in one
                    // round trip, so ArrayBindCount must equal the length of each bound array.
                    insCommand.ArrayBindCount = iRecid.Count;
                    // Clears parameters from any earlier use of the command before the four arrays
                    // are added.
                    insCommand.Parameters.Clear();
                    // The four parameter arrays are bound positionally, so their order here must
                    // match the order of the placeholders in the statement: recid, ewbno, irn,
                    // date. Each array must also hold exactly ArrayBindCount entries.
                    insCommand.Parameters.Add(loRecid).Value = iRecid.ToArray();
                    insCommand.Parameters.Add(loEwbno).Value = cResEwbno.ToArray();
                    insCommand.Parameters.Add(loIrn).Value = cResIrnNo.ToArray();
                    insCommand.Parameters.Add(loDate).Value = dResDate.ToArray();
                    insCommand.ExecuteNonQuery();
                }
                if (loTrans != null)
                {
                    loTrans.Commit();
                }
                if (tlContract)
                {
                    DataTable loChkdatatab = new DataTable();
                    // A second transaction is started on the same connection because the first one
                    // has just been committed.
                    loTrans = loLdcommon.gcConn.BeginTransaction();
                    insCommand.Transaction = loTrans;
                    // The pattern left-pads the firm number to 4 characters: firm "7" gives
                    // '%0007%'; Oracle lpad also cuts longer values, so "12345" gives '%1234%'.
                    // The date is compared as text formatted with gcDateformat. Both this check
                    // and the delete act on GSTRESPONSE, while the contract MERGE above wrote to
                    // GSTGENERATERESPONSE.
                    lcSqlStatement = " Select NVL(max(RECID),0) Recid from ";
                    lcSqlStatement = lcSqlStatement + " GSTRESPONSE";
                    lcSqlStatement = lcSqlStatement + " Where RECID like '%' || lpad('" + lcFirmnumber + "'";
                    lcSqlStatement = lcSqlStatement + ",4,'0') || '%'";
                    lcSqlStatement = lcSqlStatement + " AND addeddate='" + tdTransactiondate.ToString(loLdcommon.gcDateformat) + "'";
                    loLdcommon.moDataadapter = new OracleDataAdapter(lcSqlStatement, loLdcommon.gcConn);
                    loLdcommon.moDataadapter.Fill(loChkdatatab);
                    // The delete runs only when the max RECID is not 0, that is, when a row matched
                    // the same filter. The delete uses that same filter.
                    if (Convert.ToInt64(loChkdatatab.Rows[0]["Recid"]) != 0)
                    {
                        lcSqlStatement = "Delete from GSTRESPONSE";
                        lcSqlStatement = lcSqlStatement + " Where RECID like '%' || lpad('" + lcFirmnumber + "'";
                        lcSqlStatement = lcSqlStatement + ",4,'0') || '%' AND addeddate= '" + tdTransactiondate.ToString(loLdcommon.gcDateformat) + "'";
                        insCommand.CommandText = lcSqlStatement;
                        // Resetting ArrayBindCount to 0 makes the DELETE run once with no
                        // parameters instead of reusing the MERGE array size.
                        insCommand.ArrayBindCount = 0;
                        insCommand.Parameters.Clear();
                        insCommand.ExecuteNonQuery();
                        // When nothing matched, this transaction is not committed; it has done no
                        // work and is disposed at the end.
                        if (loTrans != null)
                        {
                            loTrans.Commit();
                        }
                    }
                    loChkdatatab?.Dispose();
                    loChkdatatab = null;
                    // The OracleParameter objects are disposed here and nulled.
                    loRecid?.Dispose();
                    loEwbno?.Dispose();
                    loIrn?.Dispose();
                    loDate?.Dispose();
                    loRecid = null;
                    loEwbno = null;
                    loIrn = null;
                    loDate = null;
                }
                // The count includes both the preloaded GSTGENERATERESPONSE rows and the appended
                // rows, so it is not only the number of records read from the file or table.
                loLdcommon.gcErrormessage = "No of invoices applied is : " + loTransData.Rows.Count.ToString();
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // insCommand is nulled after disposal so the finally block's dispose does nothing;
                // loTransData is left undisposed because it is returned.
                loTrans?.Dispose();
                loTrans = null;
                insCommand.Parameters.Clear();
                insCommand.Dispose();
                insCommand = null;
                lcSqlStatement = null;
                loDataTable?.Dispose();
                loDataTable = null;
                iRecid?.Clear();
                cResEwbno?.Clear();
                cResIrnNo?.Clear();
                dResDate?.Clear();
                iRecid = null;
                cResEwbno = null;
                cResIrnNo = null;
                dResDate = null;
                return loTransData;
            }
            catch (Exception ex)
            {
                string lcStacktrace = string.Empty;
                // Takes the text after the first "line" in the stack trace, skipping "line" and
                // the following space. This is done only when a line marker exists past the
                // start.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @"line\s*[0-9]+"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"line\s*[0-9]+").Index > 0)
                    {
                        lcStacktrace = ex.StackTrace.Substring(ex.StackTrace.IndexOf("line", 0) + 5);
                    }
                }
                // The message combines the exception text, the method name from reflection, and
                // the stack-trace fragment, which stays empty when no line marker was found.
                loLdcommon.gcErrormessage = "Issue in Deleting QR Response \n" + ex.Message + Environment.NewLine + "Method : " + MethodInfo.GetCurrentMethod().Name + "\nLine No : " + lcStacktrace;
                // lcSqlStatement still holds the last statement built, so the log shows which
                // query or command was in progress when the failure happened.
                loLdcommon.WriteToErrorLog("CmnProvider", ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, ")", lcSqlStatement);
                // The Connection check guards against rolling back a transaction that is no longer
                // tied to a connection.
                if (loTrans != null)
                {
                    if (loTrans.Connection != null)
                    {
                        loTrans.Rollback();
                    }
                }
                if (loLdcommon.gcConn.State == ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // Callers tell failure apart by the null result and read gcErrormessage for the
                // cause.
                return null;
            }
            finally
            {
                // This runs after every return, including the early ones. It disposes the shared
                // adapter and the connection held by loLdcommon and sets both to null, so those
                // members are unusable until the caller replaces them.
                objReader?.Dispose();
                insCommand?.Dispose();
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }


    }
}
