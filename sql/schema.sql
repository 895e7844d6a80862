-- The tables and columns that the library's SQL names.

-- GstQrcodeexport
create table Gl_Firmsetup (Firm varchar(10), Gfs_CompanyGSTIN varchar(20), Gfs_EwayuserGSTIN varchar(20), Id_supplier varchar(20));

-- Qrresponsefile
create table GSTQRCODEFILE (FIRM_NUM varchar(10), FILETYPE varchar(1));
create table GSTERRORLIST (FIRM_NUM varchar(10), Error_Cd varchar(20), Error_Msg varchar(500));
create table GSTGENERATERESPONSE (Recid varchar(10), FIRM_NUM varchar(10), Financial_Yr numeric(4), IN_NO varchar(100), EWB_NO varchar(100), Error_Cd varchar(20),
    queryerror varchar(500), Addedby varchar(30), Added_Date timestamp, dt_added timestamp, DELETED varchar(1));
create table GSTRESPONSE (Recid numeric(20), FIRM_NUM varchar(10), Financial_Yr numeric(4), in_No varchar(100), EWB_NO varchar(100), status_cd varchar(500),
    status_sub_cd varchar(100), ADDEDBY varchar(30), ADDED_DATE timestamp, addeddate date, deleted varchar(1));
create table gstthirdparty (firm_num varchar(10), party_reference varchar(20), "check" varchar(1));
