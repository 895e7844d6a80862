-- The tables and columns that the library's SQL names.

-- GstQrcodeexport
create table Gl_Firmsetup (Firm varchar(10), Gfs_CompanyGSTIN varchar(20), Gfs_EwayuserGSTIN varchar(20), Id_supplier varchar(20));
