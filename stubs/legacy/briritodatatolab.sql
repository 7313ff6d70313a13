-- Stand-in for BriritodataToLab, the older system's SQL Server database whose bull owners Data Import imports as
-- subject movements (Helpers.DB.BriritodataToLab): the table and columns that the given query and the code reading
-- its rows use, with a few rows. The SQL Server stand-in (stubs/SqlServer) serves it as Database=BriritodataToLab
-- from briritodatatolab.db beside brimemex.db:
--   sqlite3 briritodatatolab.db < stubs/legacy/briritodatatolab.sql

-- Klient and Bul are the old client and bull IDs (a client's and a subject's LegacyID).
CREATE TABLE Eienaar (
  ID INT PRIMARY KEY,
  Bul INT,
  Klient INT,
  Begin_Datum DATETIME
);
INSERT INTO Eienaar (ID, Bul, Klient, Begin_Datum) VALUES
  (1, 501, 13, '2018-02-01 00:00:00'),
  (2, 502, 11, '2018-07-15 00:00:00');
