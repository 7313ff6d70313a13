-- Stand-in for labstrawguard, the older system's SQL Server database of straw withdrawals and straw notes that Data
-- Import reads (Helpers.DB.labstrawguard): the tables and columns that the given queries and the code reading
-- their rows use, with a few rows. The SQL Server stand-in (stubs/SqlServer) serves it as Database=labstrawguard
-- from labstrawguard.db beside brimemex.db:
--   sqlite3 labstrawguard.db < stubs/legacy/labstrawguard.sql

CREATE TABLE Klient (
  ID INT PRIMARY KEY,
  Nommer TEXT
);
INSERT INTO Klient (ID, Nommer) VALUES (11, 'C0001'), (13, 'C0003');

-- The straw bundles (Live's BrimemexImportStraws IDs).
CREATE TABLE Strooitjie_Bundel (
  ID INT PRIMARY KEY,
  Bul INT,
  Klient INT
);
INSERT INTO Strooitjie_Bundel (ID, Bul, Klient) VALUES (701, 501, 13), (702, 501, 13), (703, 502, 11);

-- Withdrawals: Hoeveelheid straws taken out of a bundle.
CREATE TABLE Onttrekking (
  ID INT PRIMARY KEY,
  Strooitjie_Bundel INT,
  Hoeveelheid INT,
  Datum DATETIME,
  Onttrekker TEXT,
  Nota TEXT
);
INSERT INTO Onttrekking (ID, Strooitjie_Bundel, Hoeveelheid, Datum, Onttrekker, Nota) VALUES
  (801, 701, 5, '2019-06-01 08:00:00', 'Sarel', 'Na plaas gestuur'),
  (802, 703, 2, '2019-06-15 08:00:00', 'Frik', NULL);

CREATE TABLE Strooitjie_Notas (
  ID INT PRIMARY KEY,
  FK_Strooitjie_Bundel_ID INT,
  Datum DATETIME,
  Nota TEXT,
  Outeur TEXT
);
INSERT INTO Strooitjie_Notas (ID, FK_Strooitjie_Bundel_ID, Datum, Nota, Outeur) VALUES
  (901, 701, '2019-06-01 08:05:00', 'Bundel in tenk 1 geskuif', 'Sarel'),
  (902, NULL, '2019-06-20 11:00:00', 'Tenk 2 aangevul', 'Frik');
