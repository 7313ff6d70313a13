-- Stand-in for the older system's SQL Server database of invoices (Skuld) that Data Import's Skuld import reads
-- through the connection string in the Settings row 'DataConnection' (stubs/seed.sql): the table and the columns
-- that the given query names, with a few rows. The SQL Server stand-in (stubs/SqlServer) serves it as
-- Database=Skuld from skuld.db beside brimemex.db:
--   sqlite3 skuld.db < stubs/legacy/skuld.sql

-- Klient is the client's key (ClientID); only rows whose Krediet is 'Non' are imported.
CREATE TABLE Skuld (
  Id INT PRIMARY KEY,
  Factuur_No INT,
  Klient INT,
  Bul INT,
  Stamp_nommer TEXT,
  Datum DATETIME,
  Beeste_Handeling TEXT,
  Krediet TEXT,
  Weergawe INT,
  Kredietfaktuur_No INT,
  Onderhandelaar TEXT,
  Saamvoeg_Ind BIT,
  Na_Verskeping BIT,
  ID_No TEXT,
  LBoekkeur TEXT,
  SBoekkeur TEXT,
  LBoekdatum DATETIME,
  SBoekdatum DATETIME,
  SKldntNo TEXT,
  VG BIT,
  MV BIT,
  Database_Version INT,
  TimeStamp DATETIME,
  LNr_date DATETIME,
  SNr_date DATETIME,
  Oor_Ind BIT,
  Filter_Ind BIT,
  Cancelled_By TEXT,
  Swearing BIT,
  Hek TEXT,
  Decflock BIT
);
INSERT INTO Skuld (Id, Factuur_No, Klient, Bul, Stamp_nommer, Datum, Beeste_Handeling, Krediet, Weergawe, Kredietfaktuur_No, Onderhandelaar, Saamvoeg_Ind, Na_Verskeping,
  ID_No, LBoekkeur, SBoekkeur, LBoekdatum, SBoekdatum, SKldntNo, VG, MV, Database_Version, TimeStamp, LNr_date, SNr_date, Oor_Ind, Filter_Ind, Cancelled_By, Swearing, Hek, Decflock) VALUES
  (1, 123, 1, 501, 'BON', '2017-08-01 00:00:00', 'Vaslegging', 'Non', 1, NULL, '', 0, 0, '', 'Hugo', '', '2017-08-01 00:00:00', NULL, 'C0001', 0, 1, 3, '2017-08-01 09:00:00', NULL, NULL, 0, 0, '', 0, '', 0),
  (2, 124, 3, 502, 'NGU', '2017-08-03 00:00:00', 'Vaslegging', 'Non', 1, NULL, '', 1, 0, '', 'Hugo', '', '2017-08-03 00:00:00', NULL, 'C0003', 0, 0, 3, '2017-08-03 09:00:00', NULL, NULL, 0, 0, '', 0, '', 1),
  (3, 125, 3, 502, 'NGU', '2017-08-04 00:00:00', 'Vaslegging', 'Ja', 1, 124, '', 0, 0, '', 'Hugo', '', '2017-08-04 00:00:00', NULL, 'C0003', 0, 0, 3, '2017-08-04 09:00:00', NULL, NULL, 0, 0, '', 0, '', 0);
