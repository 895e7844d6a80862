/*
 * Runs one report query over QBTAX joined to client and catalog rows for a date range and returns
 * the result as a DataTable, or null with gcErrormessage set. The WHERE clause is assembled from
 * fragments. These are a branch restriction from the branch settings on loLdcommon, an optional
 * dealer-type clause, and exchange, state, zone and region lists. BindValue and BindInList turn
 * those lists into named Oracle parameters on the same command while the text is built. The
 * selection argument picks one of two column sets and orderings. The caller must pass an open
 * connection; every exit closes it and the finally block disposes it.
 */
using System;
using System.Data;
using Ldcommon;
using Oracle.ManagedDataAccess.Client;
using System.Reflection;
using System.Text.RegularExpressions;

namespace GST
{
    public partial class gstTax : BLL.BllDisposable
    {
        #region  --GET EXCISETAXPAYABLE REPORT--

        /// <summary>
        /// The dates bound the period and tcExchangecode is a "|!|"-separated list.
        /// tnAngleselection 1 selects the first query, which alone can carry state, zone and region
        /// filters. Each tnEntire flag at 0 turns on the list filter built from its paired string.
        /// Branch scope comes from loLdcommon, not from the arguments.
        /// </summary>
        public DataTable Excisetaxpayable(int tnEntireexchange, string tcExchangecode, System.DateTime tdStartdate, System.DateTime tdEnddate, int tnAngleselection,
                                        string tcMainstring,string tcSubstring,
                                        int tnEntireZone, string tcZonefilter, int tnEntireregion,
                                        string tcRegionfilter,int tnEntirebranch, string tcBranchfilter, string tcFirmFilter,
                                        Ldcommon.ldclasslibrary loLdcommon)
        {
            string lcQuery = string.Empty;
            try
            {
                // CHECK CONNECTION
                if (loLdcommon.gcConn.State != System.Data.ConnectionState.Open)
                {
                    // Even on this early return the finally block disposes the connection.
                    loLdcommon.gcErrormessage = "UNABLE TO FIND DATABASE CONNECTION!";
                    return null;
                }


                // A 32-bit process on a 64-bit OS is refused, and the connection is closed before
                // returning.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loLdcommon.gcErrormessage = "INSTALL 64 BIT ORACLE CLIENT AND RESTART THE APPLICATION";
                        if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return null;
                    }
                }

                 

                // " 1=1" keeps the WHERE clause valid when no branch restriction applies. That
                // covers every branch id not starting with "8" and the one id excluded below.
                string lcMainfilter = " 1=1";
                string lcSubfilter = " 1=1";
                string lcBranchfilter = string.Empty;
                string lcZonefilter = string.Empty;
                string lcRegionfilter = string.Empty;
                string lcStatefilter = string.Empty;
                string lcRegionselection = string.Empty;
                string lcZoneselection = string.Empty;
                string lcRefexchange = string.Empty;

              
                // The command exists before the filters because BindValue and BindInList add
                // parameters to it while the SQL text is still being built. The using declaration
                // disposes it when the try block exits.
                DataTable loDataTable = new DataTable();
                using OracleCommand loCommand = new OracleCommand();
                // Parameters are added in build order (branch, exchange, state, zone, region), but
                // the exchange placeholders come first in the SQL text. Binding by position would
                // pair values with the wrong placeholders, so binding is by name.
                loCommand.BindByName = true;
                string lcRefFirmfilter = string.Empty;
                // Substring(0, 1) throws on an empty branch id; the catch block then returns null.
                if (loLdcommon.gcBranchid.Substring(0, 1) == "8")
                {
                    if (loLdcommon.gcBranchid != "8002367025")
                    {
                        if (loLdcommon.gnSubho == 1)
                        {
                            int i = 1;
                            // Each list starts with a 'XXX' term so every real branch can be added
                            // with a leading OR. For entries "A" and "B" the main filter becomes "
                            // (QBMAIN.BR_CODE='XXX' OR QBMAIN.BR_CODE=:pbr0 OR
                            // QBMAIN.BR_CODE=:pbr1)" with pbr0 = A and pbr1 = B.
                            lcMainfilter = " (QBMAIN.BR_CODE='XXX'";
                            lcSubfilter = " (QBMAIN.BR_CODE='XXX'";
                            lcBranchfilter = " (CUSTOMER.BU_NAME='XXX'";
                            lcZonefilter = " (QBMAIN.BROKER_NM='XXX'";
                            lcRegionfilter = " (QBMAIN.BROKER_NM='XXX'";
                            for (i = 0; i <= (loLdcommon.gaSubbranchho.Length - 1); i++)
                            {
                                // Each entry is bound once and its placeholder is reused in every
                                // filter string, so the command holds one parameter per entry.
                                string lcBind = BindValue(loCommand, "pbr" + i, loLdcommon.gaSubbranchho[i]);
                                lcMainfilter = lcMainfilter + " OR QBMAIN.BR_CODE=" + lcBind;
                                lcSubfilter = lcSubfilter + " OR QBMAIN.BR_CODE=" + lcBind;
                                lcBranchfilter = lcBranchfilter + " OR CUSTOMER.BU_NAME=" + lcBind;
                                lcZonefilter = lcZonefilter + " OR QBMAIN.BROKER_NM=" + lcBind;
                                lcRegionfilter = lcRegionfilter + " OR QBMAIN.BROKER_NM=" + lcBind;
                                // The loop looks one entry ahead and stops at the first blank one.
                                // For entries "A", "" and "C" only A is bound and C is never read.
                                if (i + 1 <= loLdcommon.gaSubbranchho.Length - 1)
                                {
                                    if (loLdcommon.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcBranchfilter = lcBranchfilter + " OR ";
                                        lcZonefilter = lcZonefilter + " OR ";
                                        lcRegionfilter = lcRegionfilter + " OR ";
                                        continue;
                                    }
                                    else
                                    {
                                        lcBranchfilter = lcBranchfilter + ")";
                                        lcZonefilter = lcZonefilter + ")";
                                        lcRegionfilter = lcRegionfilter + ")";
                                        break;
                                    }
                                }
                            }
                            // The closing parenthesis is added however the loop ended, so the main
                            // and sub filters are always balanced.
                            lcMainfilter = lcMainfilter + ")";
                            lcSubfilter = lcSubfilter + ")";
                            // This clause is added only when at least one dealer-type flag is set.
                            // It reads gaSubbranchcode, a separate list from the gaSubbranchho
                            // entries bound above.
                            if (loLdcommon.gnFamilyfilter == 1 || loLdcommon.gnSubFamilyfilter == 1 || loLdcommon.gnDealerfilter == 1 ||
                                loLdcommon.gnTeamleaderfilter == 1 || loLdcommon.gnIntroducerfilter == 1 || loLdcommon.gnRelationshipfilter == 1 ||
                                loLdcommon.gnCurDealerfilter == 1 || loLdcommon.gnCrossdealerfilter == 1)
                            {
                                i = 0;
                                lcRefFirmfilter = " AND (QBMAIN.BR_CODE='XXX'";
                                for (i = 0; i <= (loLdcommon.gaSubbranchcode.Length - 1); i++)
                                {
                                    // The flags are tested in a fixed order, and the first one set
                                    // decides the column for every code. The order is family,
                                    // sub-family, dealer, current dealer, cross dealer, team
                                    // leader, introducer, and otherwise HEIRARCHYID.
                                    if (loLdcommon.gnFamilyfilter == 1)
                                    {
                                        lcRefFirmfilter = lcRefFirmfilter + " OR QBMAIN.FAMILY_CODE='" + loLdcommon.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loLdcommon.gnSubFamilyfilter == 1)
                                    {
                                        lcRefFirmfilter = lcRefFirmfilter + " OR QBMAIN.SUB_FAMILY_CD='" + loLdcommon.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loLdcommon.gnDealerfilter == 1)
                                    {
                                        lcRefFirmfilter = lcRefFirmfilter + " OR QBMAIN.BR_CODE='" + loLdcommon.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loLdcommon.gnCurDealerfilter == 1)
                                    {
                                        lcRefFirmfilter = lcRefFirmfilter + " OR QBMAIN.BR_CODE='" + loLdcommon.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loLdcommon.gnCrossdealerfilter == 1)
                                    {
                                        // Cross-dealer matching adds two terms per code, so a row
                                        // matches on either BR_CODE or NBR_CODE.
                                        lcRefFirmfilter = lcRefFirmfilter + " OR QBMAIN.BR_CODE='" + loLdcommon.gaSubbranchcode[i] + "'";
                                        lcRefFirmfilter = lcRefFirmfilter + " OR QBMAIN.NBR_CODE='" + loLdcommon.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loLdcommon.gnTeamleaderfilter == 1)
                                    {
                                        lcRefFirmfilter = lcRefFirmfilter + " OR QBMAIN.TEAM_ID='" + loLdcommon.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loLdcommon.gnIntroducerfilter == 1)
                                    {
                                        lcRefFirmfilter = lcRefFirmfilter + " OR QBMAIN.INT_EMP='" + loLdcommon.gaSubbranchcode[i] + "'";
                                    }
                                    else
                                    {
                                        lcRefFirmfilter = lcRefFirmfilter + " OR QBMAIN.HEIRARCHYID='" + loLdcommon.gaSubbranchcode[i] + "'";
                                    }

                                    // A blank next code ends the list here too.
                                    if (i + 1 <= loLdcommon.gaSubbranchcode.Length - 1)
                                    {
                                        if (loLdcommon.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                // The clause starts with " AND", so it appends directly after the
                                // main or sub filter.
                                lcRefFirmfilter = lcRefFirmfilter + ")";
                            }
                        }

                        else
                        {
                            // With a single branch there is one parameter, pbr0, and a plain
                            // equality with no parentheses.
                            string lcBind = BindValue(loCommand, "pbr0", loLdcommon.gcBranchcode);
                            lcMainfilter = " QBMAIN.BR_CODE=" + lcBind;
                            lcSubfilter = " QBMAIN.BR_CODE=" + lcBind;
                            lcBranchfilter = " CUSTOMER.BU_NAME=" + lcBind;
                            lcZonefilter = " QBMAIN.BROKER_NM=" + lcBind;
                            lcRegionfilter = " QBMAIN.BROKER_NM=" + lcBind;
                        }
                    }
                }
                // A whitespace-only exchange list adds no filter. Otherwise the list goes inside
                // the inner select: "A|!|B" becomes " AND ca.EXCH_CD IN (:pexch0,:pexch1)".
                if (!string.IsNullOrWhiteSpace(tcExchangecode))  //EXCHANGE//
                {
                    lcRefexchange = " AND ca.EXCH_CD IN (" + BindInList(loCommand, "pexch", tcExchangecode) + ")";
                }

                if (tnAngleselection == 1 && tnEntirebranch == 0)               //BRANCH FILTER//
                {
                    // The state list comes from tcBranchfilter. An empty string with
                    // tnEntirebranch 0 still binds one empty value, which Oracle treats as NULL,
                    // so IN matches no rows.
                    lcStatefilter = " AND QBMAIN.STATE IN (" + BindInList(loCommand, "pstate", tcBranchfilter) + ")";
                }

                // Like the state filter, the zone and region filters exist only for selection 1;
                // the second query never includes them.
                if (tnAngleselection == 1 && tnEntireZone == 0)               //ZONE FILTER//
                {
                    lcZoneselection = " AND QBMAIN.ZONE_CODE IN (" + BindInList(loCommand, "pzone", tcZonefilter) + ")";
                }

                if (tnAngleselection == 1 && tnEntireregion == 0)                //REGION FILTER//
                {
                    lcRegionselection = " AND QBMAIN.REGION_CD IN (" + BindInList(loCommand, "pregion", tcRegionfilter) + ")";
                }

                // Selection 1 reads REFUND_AMT1 and CPNAME and sorts by BR_CODE. Any other value
                // reads REFUND_AMT and CRO and sorts by SUB_BROKER. Both give the same column
                // aliases.
                if (tnAngleselection == 1)                //MAIN//
                {
                    lcQuery += "SELECT ";
                    lcQuery += "QBMAIN.BROKER_NM AS BRANCH";
                    lcQuery += ",QBMAIN.REFUND_AMT1 AS AMOUNT";
                    lcQuery += ",QBMAIN.PARTY_CD AS PARTYCODE";
                    lcQuery += ",QBMAIN.PARTY_NAME AS PARTYNAME";
                    lcQuery += ",QBMAIN.PAN_NO AS PARTYPAN";
                    lcQuery += ",QBMAIN.VDT AS SCRIPDATE";
                    lcQuery += ",QBMAIN.VCH_NO AS SCRIPNO";
                    lcQuery += ",'  ' AS GSTNO";
                    lcQuery += ",QBMAIN.EXCH_CD AS EXCHANGE";
                    lcQuery += ",QBMAIN.EXCH_CD || ' ' || QBMAIN.SEG_CD as SEGMENT";
                    lcQuery += ",QBMAIN.BILL_NO AS INVNO";
                    lcQuery += ",QBMAIN.TRADE_DT AS INVDATE";
                    lcQuery += ",QBMAIN.TURN_AMT AS TRADVAL";
                    lcQuery += ",QBMAIN.ADDRESS AS ADDRESS";
                    lcQuery += ",QBMAIN.LOCATION AS LOCATION";
                    lcQuery += ",QBMAIN.STATE AS STATE";
                    lcQuery += ",QBMAIN.GROUP_NM AS GROUPNM";
                    lcQuery += ",QBMAIN.GROUP_CD AS GROUPCODE";
                    lcQuery += ",QBMAIN.SUB_FAMILY_CD AS SUBFAMILY";
                    lcQuery += ",QBMAIN.FAMILY_CODE AS FAMILY";
                    lcQuery += ",QBMAIN.BR_CODE AS BRCODE";
                    lcQuery += ",QBMAIN.NBR_CODE AS NBRCODE";
                    lcQuery += ",QBMAIN.TEAM_ID AS TEAMLEADER";
                    lcQuery += ",QBMAIN.INT_EMP AS INTRODUCER";
                    lcQuery += ",QBMAIN.HEIRARCHYID AS DEALER";
                    lcQuery += ",QBMAIN.NANGAHEIRARCHYID AS NANGADEALER";
                    lcQuery += ",QBMAIN.CPNAME AS COMPLIANCEOFFICER";
                    lcQuery += ",QBMAIN.SUB_BRANCH AS SUBBROKER";
                    lcQuery += ",QBMAIN.SUBCOLAB as SUBCOLAB";
                    lcQuery += ",QBMAIN.SUB_ROK_NM AS SUBBROKERNAME";
                    lcQuery += ",QBMAIN.REGION_CD AS REGION";
                    lcQuery += ",QBMAIN.ZONE_CODE AS ZONE";
                    lcQuery += " FROM ";
                    // Converting tdate to text and back drops its time part, so a row at any time
                    // on the end date still falls between the bounds.
                    lcQuery += "(select nvl(z.REFUND_AMT1,0) as REFUND_AMT1,cl.state,ca.* from QBTAX z,FIN_MSDEMO.CLIENT1 Cl,catalog ca where to_date(to_char(z.tdate,'dd/MM/yyyy'),'dd/mm/yyyy') between";
                    // The dates go into the SQL as dd/MM/yyyy literals for the to_date mask; only
                    // list values are bound as parameters.
                    lcQuery += " to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') AND to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy')" + lcRefexchange;
                    // The (+) marks an outer join, so a QBTAX row without a client row is kept
                    // with a null state. A row without a matching catalog branch is dropped.
                    lcQuery += " AND z.party_cd=cl.party_cd(+) AND Z.PARENTCODE=CA.BR_CODE) QBMAIN ";
                    // Each optional fragment is either empty or starts with " AND", so any
                    // combination keeps the clause valid.
                    lcQuery += " WHERE " + lcMainfilter + lcRefFirmfilter + lcStatefilter + lcRegionselection + lcZoneselection;
                    // TO_CHAR with YYYYMMDD orders trade dates by date within each zone, region,
                    // branch and family group.
                    lcQuery += " ORDER BY QBMAIN.ZONE_CODE, QBMAIN.REGION_CD, QBMAIN.BR_CODE, QBMAIN.FAMILY_CODE, QBMAIN.SUB_FAMILY_CD, TO_CHAR(QBMAIN.TRADE_DT,'YYYYMMDD'), QBMAIN.BILL_NO ASC";
                }
                else
                {
                    lcQuery += "SELECT ";
                    lcQuery += "QBMAIN.BROKER_NM AS BRANCH";
                    lcQuery += ",QBMAIN.REFUND_AMT AS AMOUNT";
                    lcQuery += ",QBMAIN.PARTY_CD AS PARTYCODE";
                    lcQuery += ",QBMAIN.PARTY_NAME AS PARTYNAME";
                    lcQuery += ",QBMAIN.PAN_NO AS PARTYPAN";
                    lcQuery += ",QBMAIN.VDT AS SCRIPDATE";
                    lcQuery += ",QBMAIN.VCH_NO AS SCRIPNO";
                    lcQuery += ",'  ' AS GSTNO";
                    lcQuery += ",QBMAIN.EXCH_CD AS EXCHANGE";
                    lcQuery += ",QBMAIN.EXCH_CD || ' ' || QBMAIN.SEG_CD as SEGMENT";
                    lcQuery += ",QBMAIN.BILL_NO AS INVNO";
                    lcQuery += ",QBMAIN.TRADE_DT AS INVDATE";
                    lcQuery += ",QBMAIN.TURN_AMT AS TRADVAL";
                    lcQuery += ",QBMAIN.ADDRESS AS ADDRESS";
                    lcQuery += ",QBMAIN.LOCATION AS LOCATION";
                    lcQuery += ",QBMAIN.STATE AS STATE";
                    lcQuery += ",QBMAIN.GROUP_NM AS GROUPNM";
                    lcQuery += ",QBMAIN.GROUP_CD AS GROUPCODE";
                    lcQuery += ",QBMAIN.SUB_FAMILY_CD AS SUBFAMILY";
                    lcQuery += ",QBMAIN.FAMILY_CODE AS FAMILY";
                    lcQuery += ",QBMAIN.BR_CODE AS BRCODE";
                    lcQuery += ",QBMAIN.NBR_CODE AS NBRCODE";
                    lcQuery += ",QBMAIN.TEAM_ID AS TEAMLEADER";
                    lcQuery += ",QBMAIN.INT_EMP AS INTRODUCER";
                    lcQuery += ",QBMAIN.HEIRARCHYID AS DEALER";
                    lcQuery += ",QBMAIN.NANGAHEIRARCHYID AS NANGADEALER";
                    lcQuery += ",QBMAIN.CRO AS COMPLIANCEOFFICER";
                    lcQuery += ",QBMAIN.SUB_BRANCH AS SUBBROKER";
                    lcQuery += ",QBMAIN.SUBCOLAB AS SUBCOLAB";
                    lcQuery += ",QBMAIN.SUB_ROK_NM AS SUBBROKERNAME";
                    lcQuery += ",QBMAIN.REGION_CD AS REGION";
                    lcQuery += ",QBMAIN.ZONE_CODE AS ZONE";
                    lcQuery += " FROM ";
                    lcQuery += "(select nvl(z.REFUND_AMT,0) as REFUND_AMT,cl.state,ca.* from QBTAX z,FIN_MSDEMO.CLIENT1 Cl,catalog ca where to_date(to_char(z.tdate,'dd/MM/yyyy'),'dd/mm/yyyy') between";
                    lcQuery += " to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') AND to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy')" + lcRefexchange;
                    lcQuery += " AND z.party_cd=cl.party_cd(+) AND Z.PARENTCODE=CA.BR_CODE) QBMAIN ";
                    // The sub filter carries the same branch restriction as the main filter; only
                    // the dealer-type clause is added to it.
                    lcQuery += " WHERE " + lcSubfilter + lcRefFirmfilter;
                    lcQuery += " ORDER BY QBMAIN.ZONE_CODE, QBMAIN.REGION_CD, QBMAIN.SUB_BROKER, QBMAIN.FAMILY_CODE, QBMAIN.SUB_FAMILY_CD, TO_CHAR(QBMAIN.TRADE_DT,'YYYYMMDD'), QBMAIN.BILL_NO ASC";
                }
                loCommand.CommandText = lcQuery;
                loCommand.Connection = loLdcommon.gcConn;
                // The adapter is kept on loLdcommon, and the finally block disposes it.
                loLdcommon.moDataadapter = new OracleDataAdapter(loCommand);
                loLdcommon.moDataadapter.Fill(loDataTable);

                // The connection is closed on success too, and the finally block then disposes it.
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                lcQuery = null;
                return loDataTable;
            }
            catch (Exception ex)
            {

                int lnLineno = 0;
                if (Regex.IsMatch(ex.StackTrace, @"(?<=\s)line \d{1,}$"))
                {
                    if (Regex.Match(ex.StackTrace, @"(?<=\s)line \d{1,}$").Index > 0)
                    {
                        lnLineno = Convert.ToInt32(Regex.Match(ex.StackTrace, @"(?<=\s)line \d{1,}$").Value.Substring(5));
                    }
                }
                loLdcommon.gcErrormessage = "#ERROR :" + ex.Message + Environment.NewLine + "#MODULE :" + MethodBase.GetCurrentMethod().Name + "  #PROGRAM :" + lnLineno.ToString();
                if (loLdcommon.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // The log entry records the query text as built so far, the firm number and the
                // user id joined to the login address.
                loLdcommon.WriteToErrorLog("EXCISE TAX PAYABLE", ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, loLdcommon.gcUserid + loLdcommon.gcLoginipaddress, lcQuery);
                return null;
            }

            finally
            {
                // Runs on every exit. The adapter and connection are disposed and set to null, so
                // a caller must give loLdcommon a new connection before the next call.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter = null;
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn = null;
            }
        }

        /// <summary>
        /// Adds a Varchar2 parameter and returns its placeholder, for example ":pbr0" for name
        /// pbr0, to splice into the SQL. Names must be unique per command, so callers vary the
        /// prefix or index.
        /// </summary>
        private static string BindValue(OracleCommand toCommand, string tcName, string tcValue)
        {
            toCommand.Parameters.Add(tcName, OracleDbType.Varchar2).Value = tcValue;
            return ":" + tcName;
        }

        /// <summary>
        /// Splits on "|!|" keeping empty entries and binds each one as prefix plus index. "A|!|B"
        /// with prefix pstate adds pstate0 = A and pstate1 = B and returns ":pstate0,:pstate1". An
        /// empty string yields one empty entry.
        /// </summary>
        private static string BindInList(OracleCommand toCommand, string tcPrefix, string tcValues)
        {
            string[] laValues = tcValues.Split(new[] { "|!|" }, StringSplitOptions.None);
            string[] laNames = new string[laValues.Length];
            for (int i = 0; i < laValues.Length; i++)
            {
                laNames[i] = BindValue(toCommand, tcPrefix + i, laValues[i]);
            }
            return string.Join(",", laNames);
        }

        #endregion


    }
}
