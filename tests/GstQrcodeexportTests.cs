using System;
using System.IO;
using System.Linq;
using Ldcommon;
using Xunit;

namespace GST.Tests
{
    public class GstQrcodeexportTests
    {
        // The columns that the layouts Text_310301 and Text_429251 read.
        private static readonly string[] maColumns = ("Field_428208 Field_428233 Field_428258 Field_428739 Field_428762 Field_428785 Field_431718 Field_431755 Field_431782 Field_431813 Field_431881 Field_431898 Field_431921 "
            + "Field_431938 Field_431974 Field_431991 Field_432008 Field_432033 Field_432050 Field_432067 Field_432106 Field_432123 Field_432142 Field_432161 Field_432180 Field_432199 Field_432218 Field_432247 "
            + "Field_432266 Field_432285 Field_432304 Field_432323 Field_432354 Field_432373 Field_432392 Field_432411 Field_432430 Field_432449 Field_432468 Field_432487 Field_432506 Field_432525 Field_432544 "
            + "Field_432563 Field_432582 Field_432601 Field_432620 Field_432639 Field_432665 Field_432684 Field_432703 Field_432740 Field_432759 Field_432778 Field_432801 Field_432883 Field_433009 Field_433046 "
            + "Field_433065 Field_433084 Field_433103 Field_433130 Field_433147 Field_433164 Field_433173 Field_433197 Field_441389 Field_441460 Field_445160 Field_446767 "
            + "Gfs_Dbilldate Gfs_Edocdate Gfs_Gstin gfs_docamt gfs_invoicedate").Split(' ');

        private static object[] Row(string tcInvoice, string tcGstin, string tcInvoicedate = "2026-12-05")
        {
            return maColumns.Select(lcColumn => (object)(lcColumn == "Field_431718" ? tcInvoice : lcColumn == "Gfs_Gstin" ? tcGstin
                : lcColumn == "gfs_invoicedate" ? tcInvoicedate : lcColumn.Contains("date") || lcColumn == "Field_446767" ? "2026-12-05" : "1")).ToArray();
        }

        private static ldclasslibrary Firm(string tcCode, string tcSupplier)
        {
            Db.Exec("delete from Gl_Firmsetup");
            Db.Exec("insert into Gl_Firmsetup (Firm, Gfs_CompanyGSTIN, Gfs_EwayuserGSTIN, Id_supplier) values (:firm, :code, :user, :supplier)", "7", tcCode, "EWAY", tcSupplier);
            return Db.Connect("7");
        }

        [Fact]
        public void A_two_file_layout_splits_rows_with_and_without_Gfs_Gstin()
        {
            string lcFolder = Db.Folder() + "/";
            string lcXml = Db.Xml(lcFolder, "rows.xml", maColumns, Row("INV1", "29ABCDE1234F1Z5"), Row("INV2", ""));

            bool llDone = new gstTax().GstQrcodeexport(Firm("Text_310301", "SUP1"), lcXml, out string lcOutput, lcFolder, 1, out string lcB2coutput);

            Assert.True(llDone);
            string[] laRegistered = File.ReadAllLines(lcOutput), laUnregistered = File.ReadAllLines(lcB2coutput);
            Assert.Equal(2, laRegistered.Length);
            Assert.Equal("Text_429324", laRegistered[0]);
            Assert.StartsWith("\",\"INV1\",\"", laRegistered[1]);
            Assert.Contains("\",\"29ABCDE1234F1Z5\",\"", laRegistered[1]);
            Assert.Equal(2, laUnregistered.Length);
            Assert.StartsWith("\",\"INV2\",\"", laUnregistered[1]);
        }

        [Fact]
        public void A_single_file_layout_writes_every_row_to_one_file()
        {
            string lcFolder = Db.Folder() + "/";
            string lcXml = Db.Xml(lcFolder, "rows.xml", maColumns, Row("INV1", "29ABCDE1234F1Z5"), Row("INV2", ""));

            bool llDone = new gstTax().GstQrcodeexport(Firm("Text_429251", "SUP1"), lcXml, out string lcOutput, lcFolder, 1, out string lcB2coutput);

            Assert.True(llDone);
            Assert.Equal(string.Empty, lcOutput);
            string[] laLines = File.ReadAllLines(lcB2coutput);
            Assert.Equal(3, laLines.Length);
            Assert.Equal("Text_445485", laLines[0]);
            Assert.StartsWith("INV1Text_4467921\",\"", laLines[1]);
            Assert.StartsWith("INV2Text_4467921\",\"", laLines[2]);
        }

        [Fact]
        public void Errors_it_checks()
        {
            string lcFolder = Db.Folder() + "/";
            string lcXml = Db.Xml(lcFolder, "rows.xml", maColumns, Row("INV1", ""));

            ldclasslibrary loLdcommon = Firm("Text_310301", null);
            Assert.False(new gstTax().GstQrcodeexport(loLdcommon, lcXml, out _, lcFolder, 1, out _));
            Assert.Equal("OEM company is not mapped in Firm Setup screen.", loLdcommon.gcErrormessage);

            loLdcommon = Firm("NO LAYOUT", "SUP1");
            Assert.True(new gstTax().GstQrcodeexport(loLdcommon, lcXml, out string lcOutput, lcFolder, 1, out string lcB2coutput));
            Assert.Equal(string.Empty, lcOutput + lcB2coutput);
            Assert.Equal(new[] { "rows.xml" }, Directory.GetFiles(lcFolder).Select(Path.GetFileName));

            // The same session again, with a new connection and a missing file.
            loLdcommon.gcConn = Db.Connect().gcConn;
            Assert.False(new gstTax().GstQrcodeexport(loLdcommon, lcFolder + "none.xml", out _, lcFolder, 1, out _));
            Assert.Equal("Additional information - XML file path" + lcFolder + "none.xml doesn't exists.", loLdcommon.gcErrormessage);

            lcXml = Db.Xml(lcFolder, "bad.xml", maColumns, Row("INV1", "", "not a date"));
            loLdcommon = Firm("Text_429251", "SUP1");
            Assert.False(new gstTax().GstQrcodeexport(loLdcommon, lcXml, out _, lcFolder, 1, out _));
            Assert.StartsWith("Error While  Generating GST File.Error is ", loLdcommon.gcErrormessage);
            Assert.Matches(@"FUNCTION: GstQrcodeexport LineNo: [1-9]\d*$", loLdcommon.gcErrormessage);
        }
    }
}
