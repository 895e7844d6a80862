using System;
using System.Data;
using System.Linq;
using Ldcommon;
using Xunit;

namespace GST.Tests
{
    public class ExcisetaxpayableTests
    {
        private static readonly DateTime mdStart = new DateTime(2026, 12, 1), mdEnd = new DateTime(2026, 12, 31);

        public ExcisetaxpayableTests()
        {
            foreach (string lcTable in new[] { "QBTAX", "FIN_MSDEMO.CLIENT1", "catalog" })
            {
                Db.Exec("delete from " + lcTable);
            }
            foreach (object[] laRow in new[] { new object[] { "B1", "NSE", "Z1" }, new object[] { "B1", "MCX", "Z1" }, new object[] { "B2", "NSE", "Z2" }, new object[] { "B3", "BSE", "Z3" } })
            {
                Db.Exec("insert into catalog (BR_CODE, EXCH_CD, ZONE_CODE, BROKER_NM, FAMILY_CODE) values (:code, :exchange, :zone, :name, :family)", laRow[0], laRow[1], laRow[2], "Branch " + laRow[0], "FAM" + laRow[0]);
            }
            foreach (object[] laRow in new[] { new object[] { new DateTime(2026, 12, 5), "P1", "B1" }, new object[] { new DateTime(2026, 11, 30), "P1", "B1" }, new object[] { new DateTime(2026, 12, 6), "P2", "B2" }, new object[] { new DateTime(2026, 12, 7), "P3", "B3" } })
            {
                Db.Exec("insert into QBTAX (tdate, party_cd, PARENTCODE, REFUND_AMT1, REFUND_AMT) values (:tdate, :party, :parent, :amount1, :amount)", laRow[0], laRow[1], laRow[2], 10m, 20m);
            }
            Db.Exec("insert into FIN_MSDEMO.CLIENT1 (party_cd, state) values (:party, :state)", "P1", "KA");
            Db.Exec("insert into FIN_MSDEMO.CLIENT1 (party_cd, state) values (:party, :state)", "P2", "MH");
        }

        private static ldclasslibrary User(string tcBranchid, params string[] taBranches)
        {
            ldclasslibrary loLdcommon = Db.Connect();
            loLdcommon.gcBranchid = tcBranchid;
            loLdcommon.gcBranchcode = taBranches.FirstOrDefault();
            loLdcommon.gaSubbranchho = taBranches;
            loLdcommon.gnSubho = taBranches.Length > 1 ? 1 : 0;
            return loLdcommon;
        }

        private static string[] Run(ldclasslibrary loLdcommon, int tnAngle, string tcExchanges, string tcStates)
        {
            DataTable loRows = new gstTax().Excisetaxpayable(0, tcExchanges, mdStart, mdEnd, tnAngle, "", "", 1, "", 1, "", tcStates == "" ? 1 : 0, tcStates, "", loLdcommon);
            Assert.True(loRows != null, loLdcommon.gcErrormessage);
            return loRows.Rows.Cast<DataRow>().Select(loRow => loRow["BRCODE"] + "|" + loRow["EXCHANGE"] + "|" + loRow["STATE"] + "|" + loRow["AMOUNT"]).ToArray();
        }

        [Fact]
        public void A_branch_user_gets_its_branch_rows_of_the_chosen_exchanges_and_states()
        {
            Assert.Equal(new[] { "B1|NSE|KA|10.00" }, Run(User("8001", "B1"), 1, "NSE|!|BSE", "KA|!|TN"));
        }

        [Fact]
        public void The_other_angle_reads_REFUND_AMT_through_the_sub_broker_filter()
        {
            Assert.Equal(new[] { "B1|NSE|KA|20.00" }, Run(User("8001", "B1"), 2, "NSE", ""));
        }

        [Fact]
        public void A_list_of_branches_takes_each_branch()
        {
            Assert.Equal(new[] { "B1|NSE|KA|10.00", "B2|NSE|MH|10.00" }, Run(User("8001", "B1", "B2"), 1, "NSE", ""));
        }

        [Fact]
        public void A_family_restricted_user_gets_only_the_rows_of_its_families()
        {
            ldclasslibrary loLdcommon = User("8001", "B1", "B2");
            loLdcommon.gnFamilyfilter = 1;
            loLdcommon.gaSubbranchcode = new[] { "FAMB2", "FAMB3" };

            Assert.Equal(new[] { "B2|NSE|MH|10.00" }, Run(loLdcommon, 1, "NSE", ""));

            // The same session again, with a connection that is not open.
            loLdcommon.gcConn = Db.Connect().gcConn;
            loLdcommon.gcConn.Close();
            Assert.Null(new gstTax().Excisetaxpayable(0, "", mdStart, mdEnd, 1, "", "", 1, "", 1, "", 1, "", "", loLdcommon));
            Assert.Equal("UNABLE TO FIND DATABASE CONNECTION!", loLdcommon.gcErrormessage);
        }

        [Fact]
        public void A_head_office_user_gets_every_branch_and_a_party_with_no_CLIENT1_row()
        {
            Assert.Equal(new[] { "B1|MCX|KA|10.00", "B1|NSE|KA|10.00", "B2|NSE|MH|10.00", "B3|BSE||10.00" }, Run(User("1000", "B1"), 1, "", "").OrderBy(lcRow => lcRow));
        }
    }
}
