using System;
using System.Data;
using System.IO;
using System.Linq;
using Ldcommon;
using Xunit;

namespace GST.Tests
{
    public class QrresponsefileTests
    {
        private static readonly DateTime mdTransactiondate = new DateTime(2026, 12, 5);

        private static ldclasslibrary Firm(string tcFirm, string tcFiletype)
        {
            foreach (string lcTable in new[] { "GSTQRCODEFILE", "GSTRESPONSE", "GSTGENERATERESPONSE", "gstthirdparty" })
            {
                Db.Exec("delete from " + lcTable);
            }
            Db.Exec("insert into GSTQRCODEFILE (FIRM_NUM, FILETYPE) values (:firm, :type)", tcFirm, tcFiletype);
            ldclasslibrary loLdcommon = Db.Connect(tcFirm);
            loLdcommon.gnFinancialyear = 2026;
            return loLdcommon;
        }

        // A type I line: invoice number in field 3, IRN in 6, e-way bill number in 7, date in 9.
        private static string File(params string[] taInvoices)
        {
            string lcPath = Path.Combine(Db.Folder(), "response.txt");
            System.IO.File.WriteAllLines(lcPath, new[] { "header" }.Concat(taInvoices.Select((lcInvoice, i) => "1|A|B|" + lcInvoice + "|C|D|IRN" + i + "|EWB" + i + "|E|2026-12-05 10:0" + i + ":00")));
            return lcPath;
        }

        [Fact]
        public void A_type_I_file_merges_its_lines_into_GSTRESPONSE_and_returns_them()
        {
            ldclasslibrary loLdcommon = Firm("7", "I");

            string lcFile = File("1001", "1002");
            DataTable loRows = new gstTax().Qrresponsefile(loLdcommon, lcFile, false, mdTransactiondate);
            // The same file a second time adds nothing: each response is stored once, with its firm and year.
            ldclasslibrary loAgain = Db.Connect("7");
            loAgain.gnFinancialyear = 2026;
            new gstTax().Qrresponsefile(loAgain, lcFile, false, mdTransactiondate);

            Assert.Equal(new[] { "1001|EWB0|IRN0|2026-12-05 10:00:00", "1002|EWB1|IRN1|2026-12-05 10:01:00" },
                loRows.Rows.Cast<DataRow>().Select(loRow => loRow["invoice_num"] + "|" + loRow["ERR_MSG"] + "|" + loRow["ERR_CD"] + "|" + loRow["EWAYBILLNO"]));
            Assert.Equal("No of invoices applied is : 2", loLdcommon.gcErrormessage);
            Assert.Equal(new[] { "1001|7|2026|EWB0|IRN0|REMITANCEAPP|05/12/2026 10:00", "1002|7|2026|EWB1|IRN1|REMITANCEAPP|05/12/2026 10:01" },
                Db.Rows("select Recid, FIRM_NUM, Financial_Yr, ewb_no, in_No, Addedby, Added_Date from GSTRESPONSE order by Recid").Rows.Cast<DataRow>()
                    .Select(loRow => loRow["Recid"] + "|" + loRow["FIRM_NUM"] + "|" + loRow["Financial_Yr"] + "|" + loRow["ewb_no"] + "|" + loRow["in_No"] + "|" + loRow["Addedby"] + "|" + ((DateTime)loRow["Added_Date"]).ToString("dd/MM/yyyy HH:mm")));
        }

        [Fact]
        public void A_contract_firms_file_goes_to_GSTGENERATERESPONSE_with_10_digit_recids()
        {
            ldclasslibrary loLdcommon = Firm("8", "I");

            DataTable loRows = new gstTax().Qrresponsefile(loLdcommon, File("ABCDEFG0000012345"), true, mdTransactiondate);

            Assert.Equal("0000012345", loRows.Rows[0]["invoice_num"]);
            DataTable loStored = Db.Rows("select Recid, ewb_no, in_No, dt_added from GSTGENERATERESPONSE");
            Assert.Single(loStored.Rows);
            Assert.Equal("0000012345|EWB0|IRN0", loStored.Rows[0]["Recid"] + "|" + loStored.Rows[0]["ewb_no"] + "|" + loStored.Rows[0]["in_No"]);
            Assert.NotEqual(DBNull.Value, loStored.Rows[0]["dt_added"]);
            Assert.Empty(Db.Rows("select Recid from GSTRESPONSE").Rows);
        }

        [Fact]
        public void Type_B_with_no_file_reads_GSTRESPONSE_joined_with_gstthirdparty()
        {
            ldclasslibrary loLdcommon = Firm("7", "B");
            Db.Exec("insert into GSTRESPONSE (Recid, FIRM_NUM, Financial_Yr, EWB_NO, status_cd, ADDED_DATE) values (:recid, :firm, :year, :ewb, :status, :added)", 2001, "7", 2026, "EWB000000001XYZ", "ACCEPTED", mdTransactiondate);
            Db.Exec("insert into GSTRESPONSE (Recid, FIRM_NUM, Financial_Yr, EWB_NO, status_cd, ADDED_DATE) values (:recid, :firm, :year, :ewb, :status, :added)", 2002, "7", 2026, "EWB000000002XYZ", "ACCEPTED", mdTransactiondate);
            Db.Exec("insert into gstthirdparty (firm_num, party_reference, \"check\") values (:firm, :reference, :check)", "7", "EWB000000001", "P");

            DataTable loRows = new gstTax().Qrresponsefile(loLdcommon, Path.Combine(Db.Folder(), "none.txt"), false, mdTransactiondate);

            Assert.Equal(new[] { "2001|ACCEPTED|EWB000000001XYZ" }, loRows.Rows.Cast<DataRow>().Select(loRow => loRow["invoice_num"] + "|" + loRow["ERR_MSG"] + "|" + loRow["ERR_CD"]));
            Assert.Equal(2, Db.Rows("select Recid from GSTRESPONSE").Rows.Count);
        }

        [Fact]
        public void An_invoice_number_that_is_not_a_number_rolls_back_and_returns_null()
        {
            ldclasslibrary loLdcommon = Firm("7", "I");

            DataTable loRows = new gstTax().Qrresponsefile(loLdcommon, File("1001", "INV1002"), false, mdTransactiondate);

            Assert.Null(loRows);
            Assert.StartsWith("Issue in Deleting QR Response \n", loLdcommon.gcErrormessage);
            Assert.Empty(Db.Rows("select Recid from GSTRESPONSE").Rows);
        }
    }
}
