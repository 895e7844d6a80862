/*
 * Turns invoice rows from an XML file into delimited export files for one firm. The firm setup row
 * is read first over the caller's connection using gcFirmnumber, and its company code picks one of
 * several fixed layouts; some layouts run one more firm query before writing. Each layout walks
 * every XML row, formats values column by column and writes lines through one StreamWriter
 * variable, reused when a layout writes two files. Paths come back through the two out parameters,
 * failures through gcErrormessage and the error log. The shared adapter and connection on
 * loLdcommon are released on every exit.
 */
using System;
using System.Reflection;
using System.IO;
using System.Data;
using System.Text.RegularExpressions;
namespace GST
{
    public partial class gstTax : BLL.BllDisposable
    {
        /// <summary>
        /// Exports the XML invoice rows in the layout chosen by the firm's registration code and
        /// returns true when the export finishes. A true result does not mean a file was written:
        /// an unmatched code writes nothing. Every exit closes the connection, and the finally
        /// block disposes it and sets it to null, so callers must set up loLdcommon.gcConn again
        /// before the next database call.
        /// </summary>
        public bool GstQrcodeexport(Ldcommon.ldclasslibrary loLdcommon,string tcXmlfile,out string tcOutputfile,string tcFilepath,Int32 tnAngleselection,out string tcB2coutputfile)
        {
            // The out parameters are cleared first so that every early false return hands back
            // empty paths and never a stale value.
            tcOutputfile = String.Empty;
            tcB2coutputfile = string.Empty;
            // Every file name below is this folder followed directly by a prefix, a timestamp and
            // an extension.
            string lcFilepath;
            string lcSQLcommand;
            // Declared here so the early-return branches and the success path can dispose it.
            DataTable loDatatable=null;
            // Declared outside the try block so the catch block can dispose a writer left open by
            // a failed loop.
            StreamWriter loSw =null;
            // Holds the path of the file currently being written; its final value becomes
            // tcB2coutputfile.
            string lcOutputfile;

            // All database and file work is inside this try. Any exception returns false through
            // the catch, and the finally block runs on every return, early ones included.
            try
            {
                // This method does not open the connection; it only uses one the caller has
                // already opened.
                if(loLdcommon.gcConn.State!=ConnectionState.Open)
                {
                    // The connection is not open on this path, yet the finally block still
                    // disposes it.
                    loLdcommon.gcErrormessage="Connection to Database failed.";
                    return false;
                }
                // This guard only applies on a 64-bit OS. There, a 32-bit caller is refused before
                // any file or database work starts.
                if(Environment.Is64BitOperatingSystem==true)
                {
                    if(Environment.Is64BitProcess==false)
                    {
                        loLdcommon.gcErrormessage="64 bit DLL can be used only with 64 bit calling program.";
                        if(loLdcommon.gcConn.State==ConnectionState.Open)
                        {
                            loLdcommon.gcConn.Close();
                        }
                        return false;
                    }
                }
                // The input file is checked before the output folder is created, so a missing
                // input leaves the file system untouched. The message puts the path directly after
                // "path" with no space.
                if(File.Exists(tcXmlfile)==false)
                {
                    loLdcommon.gcErrormessage="Additional information - XML file path" + tcXmlfile + " doesn't exists.";
                    if(loLdcommon.gcConn.State==ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    return false;
                }
                // lcFilepath is joined to file names by plain concatenation, so it must end with a
                // directory separator. Path.GetTempPath already does; a caller-supplied path
                // without one joins the file name onto the folder name. For example, "C:\out"
                // gives file names starting with "C:\out" followed directly by the prefix.
                if(tcFilepath.Trim()=="")
                {
                    lcFilepath=Path.GetTempPath();
                }
                else
                {
                    // Only surrounding spaces are removed; the path is not otherwise changed.
                    lcFilepath=tcFilepath.Trim();
                }
                // Createdirectory is expected to set gcErrormessage itself, since nothing is set
                // here before returning false.
                if(loLdcommon.Createdirectory(lcFilepath)==false)
                {
                    if(loLdcommon.gcConn.State==ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    return false;
                }
                // lcSQLcommand is reused for the layout-specific lookups below, so it is reset
                // before each query is built.
                lcSQLcommand=string.Empty;
                loDatatable=new DataTable();
                // MAX() with no GROUP BY always returns exactly one row, even when the firm has no
                // setup row. A missing firm therefore shows up as null columns, which the
                // id_supplier check below catches.
                lcSQLcommand="Select max(Gfs_CompanyGSTIN) as Gfs_CompanyGSTIN,";
                // The three MAX columns are the company code that picks the layout, a second
                // registration value, and the supplier id checked below.
                lcSQLcommand+="Max(Gfs_EwayuserGSTIN) as Gfs_EwayuserGSTIN,max(Id_supplier) as Id_supplier ";
                lcSQLcommand=lcSQLcommand+"from Gl_Firmsetup where Firm=:firm";
                // The command runs on the caller's open connection; nothing in this method opens
                // one.
                Oracle.ManagedDataAccess.Client.OracleCommand loCommand=new Oracle.ManagedDataAccess.Client.OracleCommand(lcSQLcommand,loLdcommon.gcConn);
                // The firm number is bound as a parameter, not concatenated into the SQL text.
                loCommand.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("firm",loLdcommon.gcFirmnumber));
                // Storing the adapter on loLdcommon lets the finally block dispose it; the layout
                // lookups below replace it with their own.
                loLdcommon.moDataadapter=new Oracle.ManagedDataAccess.Client.OracleDataAdapter(loCommand);
                loLdcommon.moDataadapter.Fill(loDatatable);
                // Checked before any row is indexed, so reading Rows[0] below never goes out of
                // range.
                if(loDatatable.Rows.Count==0)
                {
                    loLdcommon.gcErrormessage="Firm doesnt's have GST number.Can not generate GST file";
                    if(loLdcommon.gcConn.State==ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    // The table is released before returning; the connection is disposed by the
                    // finally block.
                    loDatatable?.Dispose();
                    loDatatable=null;
                    return false;
                }
                // DataRow column lookup ignores case, so "id_supplier" matches the Id_supplier
                // alias. Convert.ToString turns DBNull into an empty string, so both null and
                // empty fail here.
                if(string.IsNullOrEmpty(Convert.ToString(loDatatable.Rows[0]["id_supplier"])))
                {
                    loLdcommon.gcErrormessage="OEM company is not mapped in Firm Setup screen.";
                    if(loLdcommon.gcConn.State==ConnectionState.Open)
                    {
                        loLdcommon.gcConn.Close();
                    }
                    loDatatable?.Dispose();
                    loDatatable=null;
                    return false;
                }
                // DataTable.ReadXml needs a schema, either inline in the file or already on the
                // table. This table starts empty, so a file without an inline schema throws and
                // the export ends in the catch block. The schema also fixes each column's type,
                // which the numeric conversions below depend on.
                DataTable loXmldatatable;
                loXmldatatable=new DataTable();
                // Every XML row is exported with no filtering at this stage. A file with no rows
                // still produces output files containing only their header lines.
                loXmldatatable.ReadXml(tcXmlfile);
                // Reset so that an unmatched layout leaves lcOutputfile empty, and tcB2coutputfile
                // is returned empty.
                loSw =null;
                lcOutputfile=string.Empty;
                // The trimmed company registration code selects the output layout. Codes not
                // listed fall to default: no file is written and both out paths stay empty, yet
                // the method still returns true.
                switch(Convert.ToString(loDatatable.Rows[0]["Gfs_CompanyGSTIN"]).Trim())
                {
                    // This layout writes two files from the same rows, registered buyers first and
                    // unregistered buyers second, each starting with the same header line.
                    case "Text_310301":
                        // The timestamp in the name has one-second resolution. A second export in
                        // the same second overwrites the earlier file, because StreamWriter(path)
                        // truncates an existing file.
                        lcOutputfile=lcFilepath+"Text_429272"+DateTime.Now.ToString("dd_MMM_yy_hh_mm_ss")+"Text_429303";
                        // StreamWriter(path) creates the file, or truncates an existing one, and
                        // writes UTF-8 text without a byte-order mark.
                        loSw =new System.IO.StreamWriter	(lcOutputfile);
                        loSw.WriteLine("Text_429324");
                        // Rows are read by index from 0 to Count - 1, so an XML file with no rows
                        // leaves only the header.
                        for (int I=0;I<=loXmldatatable.Rows.Count-1;I++)
                        {
                            DataRow loRow=loXmldatatable.Rows[I];
                            // All three dates are converted for every row, even in branches that
                            // do not print them. A row with a missing or unparsable date throws,
                            // and the whole export ends in the catch block with a partly written
                            // file left on disk.
                            DateTime ldinvoice_date=Convert.ToDateTime(loRow["gfs_invoicedate"]);
                            DateTime lddbilldate=Convert.ToDateTime(loRow["Gfs_Dbilldate"]);
                            DateTime ldetransdate=Convert.ToDateTime(loRow["Gfs_Edocdate"]);
                            // Registered buyers only: rows with a non-empty Gfs_Gstin go to this
                            // first file. The second loop below takes the complement, so each row
                            // lands in exactly one of the two files.
                            if(string.IsNullOrEmpty(Convert.ToString(loRow["Gfs_Gstin"]))==false)
                            {
                            // Fields are joined with the three characters quote, comma, quote.
                            // Each value is trimmed after Convert.ToString turns DBNull into an
                            // empty string. Every column named here must exist in the XML table,
                            // because indexing a DataRow by an unknown name throws
                            // ArgumentException. Field_432008 is written twice on each line.
                            loSw.WriteLine("\",\""+Convert.ToString(loRow["Field_431718"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431755"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431782"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431813"]).Trim()+"Text_431836"+Convert.ToString(loRow["Field_431881"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431898"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431921"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431938"]).Trim()+"\",\""+Convert.ToString(loRow["gfs_docamt"]).Trim()+"\",\""+ldinvoice_date.ToString("Text_1497")+"Text_431955"+Convert.ToString(loRow["Field_431974"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431991"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432033"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432050"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432067"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432106"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432123"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432142"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432161"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432180"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432199"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432218"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432247"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432266"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432285"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432304"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432323"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428208"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428258"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428233"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432354"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432373"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432392"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432411"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432430"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432449"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432468"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432487"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432506"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432525"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432544"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432563"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432582"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432601"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432620"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432639"]).Trim()+"Text_432658"+Convert.ToString(loRow["Field_432665"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432684"]).Trim()+"\",\""+Convert.ToString(loRow["Gfs_Gstin"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432703"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432740"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432759"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432801"]).Trim()+"Text_432820"+Convert.ToString(loRow["Field_432883"]).Trim()+"Text_432900"+Convert.ToString(loRow["Field_433009"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433046"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433065"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433084"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433103"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433130"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433147"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433164"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433173"]).Trim());
                            }
                        }
                        // Close flushes and releases the first file before loSw is pointed at the
                        // second one.
                        if(loSw !=null)
                        {
                            loSw.Close();
                        }
                        // The registered-buyer file is returned through tcOutputfile. The
                        // unregistered-buyer file that follows is returned later through
                        // tcB2coutputfile.
                        tcOutputfile=lcOutputfile;
                        // Only the extension differs from the first name. Both take DateTime.Now
                        // separately, so the two timestamps can differ by a second.
                        lcOutputfile=lcFilepath+"Text_429272"+DateTime.Now.ToString("dd_MMM_yy_hh_mm_ss")+".csv";
                        // The same loSw variable now holds the second writer, which is closed
                        // after the switch.
                        loSw =new System.IO.StreamWriter	(lcOutputfile);
                        loSw.WriteLine("Text_429324");
                        for (int I=0;I<=loXmldatatable.Rows.Count-1;I++)
                        {
                            DataRow loRow=loXmldatatable.Rows[I];
                            DateTime ldinvoice_date=Convert.ToDateTime(loRow["gfs_invoicedate"]);
                            DateTime lddbilldate=Convert.ToDateTime(loRow["Gfs_Dbilldate"]);
                            DateTime ldetransdate=Convert.ToDateTime(loRow["Gfs_Edocdate"]);
                            // Unregistered buyers only: rows with an empty or missing Gfs_Gstin.
                            if(string.IsNullOrEmpty(Convert.ToString(loRow["Gfs_Gstin"])))
                            {
                            // This line has the same shape as the registered-buyer line. The one
                            // difference is that the slot between Field_433084 and Field_433130
                            // takes Field_433197 in place of Field_433103.
                            loSw.WriteLine("\",\""+Convert.ToString(loRow["Field_431718"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431755"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431782"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431813"]).Trim()+"Text_431836"+Convert.ToString(loRow["Field_431881"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431898"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431921"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431938"]).Trim()+"\",\""+Convert.ToString(loRow["gfs_docamt"]).Trim()+"\",\""+ldinvoice_date.ToString("Text_1497")+"Text_431955"+Convert.ToString(loRow["Field_431974"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431991"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432033"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432050"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432067"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432106"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432123"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432142"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432161"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432180"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432199"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432218"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432247"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432266"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432285"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432304"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432323"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428208"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428258"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428233"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432354"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432373"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432392"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432411"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432430"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432449"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432468"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432487"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432506"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432525"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432544"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432563"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432582"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432601"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432620"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432639"]).Trim()+"Text_432658"+Convert.ToString(loRow["Field_432665"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432684"]).Trim()+"\",\""+Convert.ToString(loRow["Gfs_Gstin"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432703"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432740"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432759"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432801"]).Trim()+"Text_432820"+Convert.ToString(loRow["Field_432883"]).Trim()+"Text_432900"+Convert.ToString(loRow["Field_433009"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433046"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433065"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433084"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433197"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433130"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433147"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433164"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433173"]).Trim());
                            }
                        }
                        // The second writer is still open at this break; the close after the
                        // switch handles it.
                        break;
                    // This layout repeats the registered/unregistered split of the first case. It
                    // differs in a few source columns and in writing gfs_docamt as a whole number.
                    case "Text_332324":
                        // File names and header match the first layout.
                        lcOutputfile=lcFilepath+"Text_429272"+DateTime.Now.ToString("dd_MMM_yy_hh_mm_ss")+"Text_429303";
                        loSw =new System.IO.StreamWriter	(lcOutputfile);
                        loSw.WriteLine("Text_429324");
                        // Besides the whole-number amount, this layout writes Field_433224 where
                        // the first writes Field_431898, and Field_432703 where the first writes
                        // Field_432067.
                        for (int I=0;I<=loXmldatatable.Rows.Count-1;I++)
                        {
                            DataRow loRow=loXmldatatable.Rows[I];
                            DateTime ldinvoice_date=Convert.ToDateTime(loRow["gfs_invoicedate"]);
                            DateTime lddbilldate=Convert.ToDateTime(loRow["Gfs_Dbilldate"]);
                            DateTime ldetransdate=Convert.ToDateTime(loRow["Gfs_Edocdate"]);
                            if(string.IsNullOrEmpty(Convert.ToString(loRow["Gfs_Gstin"]))==false)
                            {
                            // Convert.ToInt64 on gfs_docamt rounds to the nearest whole number,
                            // with halves going to the even neighbour: 1234.5 becomes 1234 and
                            // 1235.5 becomes 1236. If the column was read from XML as text rather
                            // than as a number, a value with a decimal point throws instead.
                            loSw.WriteLine("\",\""+Convert.ToString(loRow["Field_431718"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431755"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431782"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431813"]).Trim()+"Text_431836"+Convert.ToString(loRow["Field_431881"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433224"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431921"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431938"]).Trim()+"\",\""+Convert.ToString(Convert.ToInt64(loRow["gfs_docamt"])).Trim()+"\",\""+ldinvoice_date.ToString("Text_1497")+"Text_431955"+Convert.ToString(loRow["Field_431974"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431991"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432033"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432050"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432703"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432106"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432123"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432142"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432161"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432180"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432199"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432218"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432247"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432266"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432285"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432304"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432323"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428208"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428258"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428233"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432354"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432373"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432392"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432411"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432430"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432449"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432468"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432487"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432506"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432525"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432544"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432563"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432582"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432601"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432620"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432639"]).Trim()+"Text_432658"+Convert.ToString(loRow["Field_432665"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432684"]).Trim()+"\",\""+Convert.ToString(loRow["Gfs_Gstin"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432703"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432740"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432759"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432801"]).Trim()+"Text_432820"+Convert.ToString(loRow["Field_432883"]).Trim()+"Text_432900"+Convert.ToString(loRow["Field_433009"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433046"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433065"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433084"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433103"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433130"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433147"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433164"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433173"]).Trim());
                            }
                        }
                        if(loSw !=null)
                        {
                            loSw.Close();
                        }
                        tcOutputfile=lcOutputfile;
                        lcOutputfile=lcFilepath+"Text_429272"+DateTime.Now.ToString("dd_MMM_yy_hh_mm_ss")+".csv";
                        loSw =new System.IO.StreamWriter	(lcOutputfile);
                        loSw.WriteLine("Text_429324");
                        for (int I=0;I<=loXmldatatable.Rows.Count-1;I++)
                        {
                            DataRow loRow=loXmldatatable.Rows[I];
                            DateTime ldinvoice_date=Convert.ToDateTime(loRow["gfs_invoicedate"]);
                            DateTime lddbilldate=Convert.ToDateTime(loRow["Gfs_Dbilldate"]);
                            DateTime ldetransdate=Convert.ToDateTime(loRow["Gfs_Edocdate"]);
                            if(string.IsNullOrEmpty(Convert.ToString(loRow["Gfs_Gstin"])))
                            {
                            // As in the first layout, Field_433197 takes the slot that holds
                            // Field_433103 in the registered-buyer line.
                            loSw.WriteLine("\",\""+Convert.ToString(loRow["Field_431718"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431755"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431782"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431813"]).Trim()+"Text_431836"+Convert.ToString(loRow["Field_431881"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433224"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431921"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431938"]).Trim()+"\",\""+Convert.ToString(Convert.ToInt64(loRow["gfs_docamt"])).Trim()+"\",\""+ldinvoice_date.ToString("Text_1497")+"Text_431955"+Convert.ToString(loRow["Field_431974"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431991"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432033"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432050"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432703"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432106"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432123"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432142"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432161"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432180"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432199"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432218"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432247"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432266"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432285"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432304"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432323"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428208"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428258"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428233"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432354"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432373"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432392"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432411"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432430"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432449"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432468"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432487"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432506"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432525"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432544"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432563"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432582"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432601"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432620"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432639"]).Trim()+"Text_432658"+Convert.ToString(loRow["Field_432665"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432684"]).Trim()+"\",\""+Convert.ToString(loRow["Gfs_Gstin"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432703"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432740"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432759"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432801"]).Trim()+"Text_432820"+Convert.ToString(loRow["Field_432883"]).Trim()+"Text_432900"+Convert.ToString(loRow["Field_433009"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433046"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433065"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433084"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433197"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433130"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433147"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433164"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433173"]).Trim());
                            }
                        }
                        break;
                    // This layout writes one file with every row, registered or not. tcOutputfile
                    // stays empty, and the path comes back only through tcB2coutputfile.
                    case "Text_310294":
                        lcOutputfile=lcFilepath+"Text_433241"+DateTime.Now.ToString("dd_MMM_yy_hh_mm_ss")+".csv";
                        loSw =new System.IO.StreamWriter	(lcOutputfile);
                        loSw.WriteLine("Text_433258");
                        for (int I=0;I<=loXmldatatable.Rows.Count-1;I++)
                        {
                            DataRow loRow=loXmldatatable.Rows[I];
                            DateTime ldinvoice_date=Convert.ToDateTime(loRow["gfs_invoicedate"]);
                            DateTime lddbilldate=Convert.ToDateTime(loRow["Gfs_Dbilldate"]);
                            DateTime ldetransdate=Convert.ToDateTime(loRow["Gfs_Edocdate"]);
                            // This is the only layout that prints all three converted dates. The
                            // invoice date, Gfs_Dbilldate and Gfs_Edocdate are each formatted with
                            // Text_441052. The amount goes through Convert.ToInt64, so 2500.5 is
                            // written as 2500. The statement spans three source lines and names
                            // over a hundred columns, each of which must exist in the XML table.
                            loSw.WriteLine("Text_429043"+Convert.ToString(loRow["Field_440914"]).Trim()+"\",\""+Convert.ToString(loRow["Field_440931"]).Trim()+"\",\""+Convert.ToString(loRow["Field_440958"]).Trim()+"\",\""+Convert.ToString(loRow["Field_440987"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441010"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441035"]).Trim()+"\",\""+Convert.ToString(Convert.ToInt64(loRow["gfs_docamt"])).Trim()+"\",\""+ldinvoice_date.ToString("Text_441052")+"\",\""+Convert.ToString(loRow["Field_441073"]).Trim()+"\",\""+Convert.ToString(loRow["Field_431718"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441096"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441129"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441164"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441197"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441230"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441263"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433009"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441294"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441323"]).Trim()+"\",\""+Convert.ToString(loRow["Gfs_Gstin"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441352"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433130"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433147"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433173"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432703"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432067"]).Trim()+"Text_441414"+Convert.ToString(loRow["Field_431813"]).Trim()+"Text_441451"+Convert.ToString(loRow["Field_441460"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432883"]).Trim()+"Text_441479"+Convert.ToString(loRow["Field_432218"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432323"]).Trim()+"Text_441504"+Convert.ToString(loRow["Field_432218"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428208"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428258"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428233"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"Text_441511"+Convert.ToString(loRow["Field_433065"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433084"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441528"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441547"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441578"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441603"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441628"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441653"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441672"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441691"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441710"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441729"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441756"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441775"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441794"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441813"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441832"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441851"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441870"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441889"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441908"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441927"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441946"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441965"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441984"]).Trim()+"\",\""+lddbilldate.ToString("Text_441052")+"\",\""+ldetransdate.ToString("Text_441052")+"\",\""
                                +Convert.ToString(loRow["Field_442003"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442022"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442041"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442060"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442079"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442098"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442117"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442136"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442155"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442174"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442193"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442212"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442231"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442250"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442269"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442288"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442307"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442326"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442345"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442364"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442383"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442402"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442421"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442440"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442459"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442478"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442497"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442516"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442535"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442554"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442573"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442592"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442611"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442630"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442649"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442668"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442687"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442706"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442725"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442744"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442771"]).Trim()+"\",\""
                                +Convert.ToString(loRow["Field_442792"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442813"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442834"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442855"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442876"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442897"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442918"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442939"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442960"]).Trim()+"\",\""+Convert.ToString(loRow["Field_442981"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443002"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443023"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443044"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443065"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443086"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443107"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443128"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443149"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443170"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443191"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443212"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443233"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443254"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443275"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443296"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443317"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443338"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443359"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443380"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443401"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443422"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443443"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443464"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443485"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443506"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443527"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443548"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443569"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443590"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443611"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443632"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443653"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443674"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443695"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443716"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443737"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443758"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443779"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443800"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443821"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443842"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443863"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443884"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443905"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443926"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443947"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443968"]).Trim()+"\",\""+Convert.ToString(loRow["Field_443989"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444010"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444031"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444052"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444073"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444094"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444115"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444136"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444157"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444178"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444199"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444220"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444241"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444262"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444283"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444304"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444325"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444346"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444367"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444388"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444409"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444430"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444451"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444472"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444493"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444514"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444535"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444556"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444577"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444598"]).Trim()+"\",\""+Convert.ToString(loRow["Field_444619"]).Trim());
                        }
                        break;
                    // This layout looks up one firm value before writing, and writes only rows
                    // with at least one non-zero tax amount.
                    case "Text_332335":
                        // This layout needs an extra firm-level value from the database, fetched
                        // with the same firm number binding.
                        DataTable loFirmdatatable=new DataTable();
                        // The query is built from fixed pieces ending in the :firm placeholder,
                        // which the parameter named firm fills.
                        lcSQLcommand=string.Empty;
                        lcSQLcommand+="Text_444640";
                        lcSQLcommand=lcSQLcommand+"Text_444820"+":firm";
                        Oracle.ManagedDataAccess.Client.OracleCommand loFirmcommand=new Oracle.ManagedDataAccess.Client.OracleCommand(lcSQLcommand,loLdcommon.gcConn);
                        // With a single placeholder, binding by position and by name give the same
                        // result, so the command's default binding is enough.
                        loFirmcommand.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("firm",loLdcommon.gcFirmnumber));
                        // This adapter replaces the one stored earlier on loLdcommon; the finally
                        // block disposes whichever is stored at exit.
                        loLdcommon.moDataadapter=new Oracle.ManagedDataAccess.Client.OracleDataAdapter(loFirmcommand);
                        loLdcommon.moDataadapter.Fill(loFirmdatatable);
                        // No matching row is treated as a setup error. The connection is closed
                        // and both tables are released before returning false.
                        if(loFirmdatatable.Rows.Count==0)
                        {
                            if(loLdcommon.gcConn.State==ConnectionState.Open)
                            {
                                loLdcommon.gcConn.Close();
                            }
                            // The supplier lookup of a later layout uses the same message text.
                            loLdcommon.gcErrormessage="Text_444883";
                            loFirmdatatable?.Dispose();
                            loDatatable?.Dispose();
                            loFirmdatatable=null;
                            loDatatable=null;
                            return false;
                        }
                        // Only the first returned row is read; DBNull.ToString gives an empty
                        // string rather than throwing.
                        string lcFirmcode=loFirmdatatable.Rows[0]["Field_445027"].ToString().Trim();
                        // Released before the file is opened, so no database table is held while
                        // rows are written.
                        loFirmdatatable?.Dispose();
                        loFirmdatatable=null;
                        // There is no header line here; the file holds only the per-row lines
                        // written below.
                        lcOutputfile=lcFilepath+"Text_445046"+DateTime.Now.ToString("dd_MMM_yy_hh_mm_ss")+"Text_445071";
                        // This name ends in its own extension text rather than .csv.
                        loSw =new System.IO.StreamWriter	(lcOutputfile);
                        // Field_428739, Field_428762, Field_428785 and Field_428808 pair with
                        // Field_428258, Field_428233, Field_428208 and Field_428283. A paired slot
                        // shows its value only where the matching tax amount is non-zero, and the
                        // line also prints the sum of the four paired values. For example, if only
                        // Field_428739 is 90 and Field_428258 is 1000, the slots show 90 and 1000
                        // and the sum is 1000. gcUserid is trimmed, so it must not be null, and
                        // Field_445228 is written without Trim.
                        for (int I=0;I<=loXmldatatable.Rows.Count-1;I++)
                        {
                            DataRow loRow=loXmldatatable.Rows[I];
                            DateTime ldinvoice_date=Convert.ToDateTime(loRow["gfs_invoicedate"]);
                            DateTime lddbilldate=Convert.ToDateTime(loRow["Gfs_Dbilldate"]);
                            DateTime ldetransdate=Convert.ToDateTime(loRow["Gfs_Edocdate"]);
                            // Rows whose four tax amounts are all zero are left out of this file.
                            // Every amount must convert to a number, so an empty value throws and
                            // aborts the export.
                            if(Convert.ToDouble(loRow["Field_428739"])!=0d || Convert.ToDouble(loRow["Field_428762"])!=0d || Convert.ToDouble(loRow["Field_428785"])!=0d || Convert.ToDouble(loRow["Field_428808"])!=0d)
                            {
                            // The total printed here is the sum of the four tax amounts. For
                            // example, 90 + 90 + 0 + 0 gives "180". Each single amount is written
                            // only when it is non-zero; otherwise its slot stays empty.
                            loSw.WriteLine("Text_445080"+Convert.ToString(loRow["Field_431898"]).Trim()+"Text_445085"+Convert.ToString(loRow["Field_445090"]).Trim()+"Text_445085"+Convert.ToString(loRow["Field_432883"]).Trim()+"Text_445123"+(Convert.ToString(loRow["Field_441389"]).Trim()=="Text_445126" ? "Text_445142" : "Text_445139")+"Text_445153"+Convert.ToString(loRow["Field_445160"]).Trim()+"Text_445189"+Convert.ToString(Convert.ToDouble(loRow["Field_428739"])+Convert.ToDouble(loRow["Field_428762"])+Convert.ToDouble(loRow["Field_428785"])+Convert.ToDouble(loRow["Field_428808"])).Trim()+"Text_445123"+ldinvoice_date.ToString("Text_445196")+"Text_445213"+Convert.ToString(loRow["gfs_docamt"]).Trim()+"Text_445123"+Convert.ToString(loRow["Field_445228"])+"Text_445123"+Convert.ToString(loRow["Field_433009"]).Trim()+"Text_445085"+Convert.ToString(loRow["Field_432703"]).Trim()+"Text_445251"+(Convert.ToDouble(loRow["Field_428739"])!=0d ? Convert.ToString(loRow["Field_428739"]).Trim() : "")+"Text_445123"+(Convert.ToDouble(loRow["Field_428762"])!=0d ? Convert.ToString(loRow["Field_428762"]).Trim() : "")+"Text_445123"+(Convert.ToDouble(loRow["Field_428785"])!=0d ? Convert.ToString(loRow["Field_428785"]).Trim() : "")+"Text_445123"+(Convert.ToDouble(loRow["Field_428808"])!=0d ? Convert.ToString(loRow["Field_428808"]).Trim() : "")+"Text_445153"+Convert.ToString(loRow["gfs_docamt"]).Trim()+"Text_445292"+Convert.ToString(loRow["Field_431782"]).Trim()+"Text_445319"+loLdcommon.gcUserid.Trim()+"Text_445330"+ldinvoice_date.ToString("Text_445196")+"Text_445351"+Convert.ToString(Convert.ToDouble(loRow["Field_428208"])+Convert.ToDouble(loRow["Field_428283"])+Convert.ToDouble(loRow["Field_428258"])+Convert.ToDouble(loRow["Field_428233"])).Trim()+"Text_445123"+(Convert.ToDouble(loRow["Field_428739"])!=0d ? Convert.ToString(loRow["Field_428258"]).Trim() : "")+"Text_445123"+(Convert.ToDouble(loRow["Field_428762"])!=0d ? Convert.ToString(loRow["Field_428233"]).Trim() : "")+"Text_445123"+(Convert.ToDouble(loRow["Field_428785"])!=0d ? Convert.ToString(loRow["Field_428208"]).Trim() : "")+"Text_445123"+(Convert.ToDouble(loRow["Field_428808"])!=0d ? Convert.ToString(loRow["Field_428283"]).Trim() : "")+"Text_445123"+Convert.ToString(loRow["Field_432778"]).Trim()+"Text_445400"+"Text_445433"+"Text_445436"+Convert.ToString(loRow["Field_433130"]).Trim()+"Text_445123"+Convert.ToString(loRow["Field_432778"]).Trim()+"Text_445123"+Convert.ToString(loRow["Field_433173"]).Trim()+"Text_445123"+Convert.ToString(loRow["Field_433147"]).Trim()+"Text_445455");
                            }
                        }
                        break;
                    // Like the other single-file layouts, every row is written, and the path is
                    // returned only through tcB2coutputfile.
                    case "Text_429251":
                        // This layout and the two after it read Field_446767 as a date and print
                        // it with Text_7372, in place of the invoice date.
                        lcOutputfile=lcFilepath+"Text_445468"+DateTime.Now.ToString("dd_MMM_yy_hh_mm_ss")+".csv";
                        loSw =new System.IO.StreamWriter	(lcOutputfile);
                        loSw.WriteLine("Text_445485");
                        for (int I=0;I<=loXmldatatable.Rows.Count-1;I++)
                        {
                            DataRow loRow=loXmldatatable.Rows[I];
                            DateTime ldinvoice_date=Convert.ToDateTime(loRow["gfs_invoicedate"]);
                            DateTime lddbilldate=Convert.ToDateTime(loRow["Gfs_Dbilldate"]);
                            DateTime ldetransdate=Convert.ToDateTime(loRow["Gfs_Edocdate"]);
                            // This layout also reads Field_446767 as a date, so that column must
                            // exist and parse for every row.
                            DateTime lddocdate=Convert.ToDateTime(loRow["Field_446767"]);
                            // The line starts with the unquoted Field_431718 value and ends with a
                            // separator. Field_441389 and Field_445160 are each written several
                            // times. The combined figure is Field_428208 + Field_428258 +
                            // Field_428233, so values 10, 20 and 30 print as "60". Field_441460
                            // appears only in mapped form: Text_446832 when it equals Text_446829,
                            // otherwise nothing.
                            loSw.WriteLine(Convert.ToString(loRow["Field_431718"]).Trim()+"Text_446792"+Convert.ToString(Convert.ToInt64(loRow["gfs_docamt"])).Trim()+"\",\""+lddocdate.ToString("Text_7372")+"\",\""+Convert.ToString(loRow["Gfs_Gstin"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433130"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433147"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433173"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"\",\""+"Text_445433"+"Text_429043"+(Convert.ToString(loRow["Field_441460"]).Trim()=="Text_446829" ? "Text_446832" : "")+"\",\""+Convert.ToString(loRow["Field_432883"]).Trim()+"Text_446839"+Convert.ToString(loRow["Field_445160"]).Trim()+"\",\""+Convert.ToString(loRow["Field_445160"]).Trim()+"Text_441504"+Convert.ToString(loRow["Field_445160"]).Trim()+"\",\""+Convert.ToString(Convert.ToDouble(loRow["Field_428208"])+Convert.ToDouble(loRow["Field_428258"])+Convert.ToDouble(loRow["Field_428233"])).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432008"]).Trim()+"Text_441451"+Convert.ToString(loRow["Field_445160"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"Text_446864"+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\"");
                        }
                        break;
                    case "Text_429258":
                        // Supplier values are read once here and repeated on every output row.
                        DataTable loSupplierdatatable=new DataTable();
                        // The query is built from three fixed pieces ending in the :firm
                        // placeholder, filled by the firm parameter added below.
                        lcSQLcommand=string.Empty;
                        lcSQLcommand+="Text_446877";
                        lcSQLcommand+="Text_447225";
                        lcSQLcommand=lcSQLcommand+"Text_447314"+":firm";
                        Oracle.ManagedDataAccess.Client.OracleCommand loSuppliercommand=new Oracle.ManagedDataAccess.Client.OracleCommand(lcSQLcommand,loLdcommon.gcConn);
                        loSuppliercommand.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("firm",loLdcommon.gcFirmnumber));
                        loLdcommon.moDataadapter=new Oracle.ManagedDataAccess.Client.OracleDataAdapter(loSuppliercommand);
                        loLdcommon.moDataadapter.Fill(loSupplierdatatable);
                        // A missing supplier row stops the export before any file is created for
                        // this layout.
                        if(loSupplierdatatable.Rows.Count==0)
                        {
                            if(loLdcommon.gcConn.State==ConnectionState.Open)
                            {
                                loLdcommon.gcConn.Close();
                            }
                            // Same message as the other firm lookup, so both layouts report a
                            // missing row identically.
                            loLdcommon.gcErrormessage="Text_444883";
                            loSupplierdatatable?.Dispose();
                            loDatatable?.Dispose();
                            loSupplierdatatable=null;
                            loDatatable=null;
                            return false;
                        }
                        // Both values come from the first row only, and DBNull becomes an empty
                        // string.
                        string lcSuppliercode=loSupplierdatatable.Rows[0]["Field_445027"].ToString().Trim();
                        string lcSupplierinfo=loSupplierdatatable.Rows[0]["Field_447397"].ToString().Trim();
                        // Released before the file is opened.
                        loSupplierdatatable?.Dispose();
                        loSupplierdatatable=null;
                        lcOutputfile=lcFilepath+"Text_447414"+DateTime.Now.ToString("dd_MMM_yy_hh_mm_ss")+".csv";
                        loSw =new System.IO.StreamWriter	(lcOutputfile);
                        loSw.WriteLine("Text_447431");
                        for (int I=0;I<=loXmldatatable.Rows.Count-1;I++)
                        {
                            DataRow loRow=loXmldatatable.Rows[I];
                            DateTime ldinvoice_date=Convert.ToDateTime(loRow["gfs_invoicedate"]);
                            DateTime lddbilldate=Convert.ToDateTime(loRow["Gfs_Dbilldate"]);
                            DateTime ldetransdate=Convert.ToDateTime(loRow["Gfs_Edocdate"]);
                            // The line below writes lcSuppliercode twice and lcSupplierinfo once
                            // among the row values. It writes five amount fields without Trim.
                            // Field_441460 becomes Text_446829 when it equals that text, otherwise
                            // Text_450811.
                            DateTime lddocdate=Convert.ToDateTime(loRow["Field_446767"]);
                            // Commas inside these two text values are changed to semicolons so
                            // that they cannot split the field in the comma-separated line.
                            loSw.WriteLine(Convert.ToString(loRow["Field_431718"]).Trim()+"Text_450485"+Convert.ToString(Convert.ToInt64(loRow["gfs_docamt"])).Trim()+"\",\""+lddocdate.ToString("Text_7372")+"Text_441504"+Convert.ToString(loRow["Field_431718"]).Trim()+"\",\""+lcSuppliercode+"\",\""+lcSuppliercode+"Text_429043"+lcSupplierinfo+"Text_441451"+Convert.ToString(loRow["Field_441263"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433009"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441294"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441323"]).Trim()+"Text_429043"+Convert.ToString(loRow["Gfs_Gstin"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"Text_429043"+Convert.ToString(loRow["Field_433130"]).Trim().Replace(',',';')+"\",\""+Convert.ToString(loRow["Field_433147"]).Trim().Replace(',',';')+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433173"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"Text_450552"+Convert.ToString(loRow["Field_432883"]).Trim()+"Text_429043"+"Text_445433"+"Text_450657"+Convert.ToString(loRow["Field_445160"]).Trim()+"\",\""+Convert.ToString(loRow["Field_445160"]).Trim()+"Text_441451"+Convert.ToString(loRow["Field_445160"]).Trim()+"Text_450670"+Convert.ToString(loRow["Field_428258"])+"\",\""+Convert.ToString(loRow["Field_428739"])+"\",\""+Convert.ToString(loRow["Field_428233"])+"\",\""+Convert.ToString(loRow["Field_428762"])+"\",\""+Convert.ToString(loRow["Field_428208"])+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"Text_450685"+Convert.ToString(loRow["Field_432008"]).Trim()+"Text_450712"+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"Text_450727"+Convert.ToString(loRow["Field_432008"]).Trim()+"Text_450752"+(Convert.ToString(loRow["Field_441460"]).Trim()=="Text_446829" ? "Text_446829" : "Text_450811")+"Text_450814");
                        }
                        break;
                    // This layout writes every row to one file, with the same date requirements as
                    // the layouts above.
                    case "Text_429265":
                        lcOutputfile=lcFilepath+"Text_450835"+DateTime.Now.ToString("dd_MMM_yy_hh_mm_ss")+".csv";
                        loSw =new System.IO.StreamWriter	(lcOutputfile);
                        loSw.WriteLine("Text_450852");
                        for (int I=0;I<=loXmldatatable.Rows.Count-1;I++)
                        {
                            DataRow loRow=loXmldatatable.Rows[I];
                            DateTime ldinvoice_date=Convert.ToDateTime(loRow["gfs_invoicedate"]);
                            DateTime lddbilldate=Convert.ToDateTime(loRow["Gfs_Dbilldate"]);
                            DateTime ldetransdate=Convert.ToDateTime(loRow["Gfs_Edocdate"]);
                            // The line below reads Field_458951, Field_458988 and Field_459003,
                            // which no other layout uses. Unlike the two layouts above, it prints
                            // Field_441460 as read rather than mapped, and it sums the same three
                            // amounts as the Text_429251 layout.
                            DateTime lddocdate=Convert.ToDateTime(loRow["Field_446767"]);
                            loSw.WriteLine(Convert.ToString(loRow["Field_431718"]).Trim()+"Text_458892"+Convert.ToString(Convert.ToInt64(loRow["gfs_docamt"])).Trim()+"\",\""+lddocdate.ToString("Text_7372")+"Text_429043"+Convert.ToString(loRow["Field_431718"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441096"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441129"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441164"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441197"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441230"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441263"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433009"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441294"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441323"]).Trim()+"Text_429043"+Convert.ToString(loRow["Gfs_Gstin"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_432778"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433130"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433147"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"\",\""+Convert.ToString(loRow["Field_433173"]).Trim()+"\",\""+Convert.ToString(loRow["Field_458951"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441389"]).Trim()+"\",\""+Convert.ToString(loRow["Field_458988"]).Trim()+"\",\""+Convert.ToString(loRow["Field_459003"]).Trim()+"Text_459030"+Convert.ToString(loRow["Field_432883"]).Trim()+"\",\""+Convert.ToString(loRow["Field_441460"]).Trim()+"Text_459079"+Convert.ToString(loRow["Field_445160"]).Trim()+"\",\""+Convert.ToString(loRow["Field_445160"]).Trim()+"Text_450814"+Convert.ToString(loRow["Field_445160"]).Trim()+"\",\""+Convert.ToString(Convert.ToDouble(loRow["Field_428208"])+Convert.ToDouble(loRow["Field_428258"])+Convert.ToDouble(loRow["Field_428233"])).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"Text_441451"+Convert.ToString(loRow["Field_428785"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"Text_459079"+Convert.ToString(loRow["Field_432008"]).Trim()+"Text_459090"+Convert.ToString(loRow["Field_432008"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428739"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428762"]).Trim()+"\",\""+Convert.ToString(loRow["Field_428785"]).Trim()+"Text_450712"+Convert.ToString(loRow["Field_432008"]).Trim()+"Text_459215");
                        }
                        break;
                    // With no match, loSw stays null, so the close below is skipped.
                    default:
                        break;
                }
                // This closes whichever writer is still open. In the two-file layouts that is the
                // second file, because the first was already closed before the second was opened.
                if(loSw !=null)
                {
                    loSw.Close();
                }
                // The last file written is always the path returned here. For single-file layouts
                // it is the only file; for split layouts it is the unregistered-buyer file. For an
                // unmatched code it is empty.
                tcB2coutputfile = lcOutputfile;
                // Closed here and then disposed in the finally block.
                if(loLdcommon.gcConn.State==ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }
                // Dispose after Close has no further effect on the file.
                loSw?.Dispose();
                loSw=null;                
                // Both tables are released before the successful return.
                loXmldatatable?.Dispose();
                loXmldatatable=null;
                loDatatable?.Dispose();
                loDatatable=null;
                // On this path tcOutputfile is set only by the two split layouts.
                return true;
            }
            catch (System.Exception ex)
            {
                // Disposing flushes whatever the writer still buffered, so the partial file holds
                // every line written before the failure. In a split layout that fails during its
                // second file, tcOutputfile already holds the first path even though false is
                // returned.
                loSw?.Dispose();

                // The line number stays 0 when the stack trace carries no file and line
                // information.
                int lnLineNo = 0;
                if (Regex.IsMatch(ex.StackTrace, @"(?<=\.cs):\w?line \d+"))
                {
                    if (Regex.Match(ex.StackTrace, @"(?<=\.cs):\w?line \d+").Index > 0)
                    {
                        lnLineNo = Convert.ToInt32(Regex.Match(ex.StackTrace, @"(?<=\.cs:\w?line )\d+").Value);
                    }
                }
                // The message keeps the exception text and the method name, so the log entry can
                // be traced without the stack trace.
                loLdcommon.gcErrormessage = "Error While  Generating GST File.Error is " + ex.Message + Environment.NewLine + "FUNCTION: " + MethodBase.GetCurrentMethod().Name + " LineNo: " + lnLineNo.ToString();
                // The stack trace goes to the error log together with the firm number that was
                // being exported.
                loLdcommon.WriteToErrorLog("ET-903", ex.StackTrace, loLdcommon.gcErrormessage, loLdcommon.gcFirmnumber, "", "");                

                // The connection is closed here and disposed in the finally block, as on the
                // success path.
                if(loLdcommon.gcConn.State==ConnectionState.Open)
                {
                    loLdcommon.gcConn.Close();
                }          
                // The out parameters keep whatever was assigned before the failure.
                return false;
            }
            finally{
                // This runs on every exit, including the success path. Both shared objects on
                // loLdcommon are disposed and set to null, so callers cannot reuse them
                // afterwards.
                loLdcommon.moDataadapter?.Dispose();
                loLdcommon.moDataadapter=null;
                loLdcommon.gcConn.Dispose();
                loLdcommon.gcConn=null;
            }
        }
    }
}
