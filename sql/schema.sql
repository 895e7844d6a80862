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

-- Excisetaxpayable
create table QBTAX (tdate date, party_cd varchar(20), PARENTCODE varchar(20), REFUND_AMT1 numeric(14,2), REFUND_AMT numeric(14,2));
create schema FIN_MSDEMO;
create table FIN_MSDEMO.CLIENT1 (party_cd varchar(20), state varchar(50));
create table catalog (BR_CODE varchar(20), BROKER_NM varchar(100), PARTY_CD varchar(20), PARTY_NAME varchar(100), PAN_NO varchar(10), VDT date, VCH_NO varchar(20),
    EXCH_CD varchar(10), SEG_CD varchar(10), BILL_NO varchar(20), TRADE_DT date, TURN_AMT numeric(16,2), ADDRESS varchar(200), LOCATION varchar(50), GROUP_NM varchar(100),
    GROUP_CD varchar(20), SUB_FAMILY_CD varchar(20), FAMILY_CODE varchar(20), NBR_CODE varchar(20), TEAM_ID varchar(20), INT_EMP varchar(20), HEIRARCHYID varchar(20),
    NANGAHEIRARCHYID varchar(20), CPNAME varchar(100), CRO varchar(100), SUB_BRANCH varchar(20), SUBCOLAB varchar(20), SUB_ROK_NM varchar(100), REGION_CD varchar(20),
    ZONE_CODE varchar(20), SUB_BROKER varchar(20));

-- stategstchargesjv
create table famgr (cFirmcd numeric(6), cexchcd varchar(10), cangle varchar(2), cpaytype varchar(1), ccontrstatus varchar(1), cbookcd varchar(20), ccontrtype varchar(20),
    fgrandtotal numeric(14,2), fservicetax numeric(14,2), fsecuritytranscharge numeric(14,2), fsecuritytaxes numeric(14,2), fsebiturnoverchrg numeric(14,2),
    fkrish_privilage numeric(14,2), fstamp_duty numeric(14,2), rounding_diff numeric(14,2));
create table stcgroup (cFirmcd numeric(6), cProductcode varchar(20), cGstgroup varchar(20), ntype numeric(1), gst_posgst varchar(20), cstatename varchar(50),
    cgstin varchar(20), cactpan varchar(20));
create table stmain (cfirmcd numeric(6), ctype varchar(10), ccode varchar(20), cdescript varchar(100));
create table stVchrH (cfirmcd numeric(6), cfinyear numeric(4), ccode varchar(10), cserial varchar(10), cVchrno varchar(12));
