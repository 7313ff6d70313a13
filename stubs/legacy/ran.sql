-- Stand-in for Ran, the older system's SQL Server database of bulls and their straw bundles that Data Import reads
-- (Helpers.DB.Ran): the tables and columns that the given queries and the code reading their rows use, with a few
-- rows. The SQL Server stand-in (stubs/SqlServer) serves it as Database=Ran from ran.db beside brimemex.db:
--   sqlite3 ran.db < stubs/legacy/ran.sql

CREATE TABLE Klient (
  ID INT PRIMARY KEY,
  Nommer TEXT
);
INSERT INTO Klient (ID, Nommer) VALUES (11, 'C0001'), (13, 'C0003');

-- Ras is the old breed's ID (a breed's LegacyID here).
CREATE TABLE Bul (
  ID INT PRIMARY KEY,
  Bul_No TEXT,
  Ras INT
);
INSERT INTO Bul (ID, Bul_No, Ras) VALUES (501, 'BON-0501', 1), (502, 'NGU-0502', 2), (503, NULL, 1);

-- The bulls with straws in storage (the incremental bull import) and their owners (the full one).
CREATE TABLE Strooitjie_Bundel (
  ID INT PRIMARY KEY,
  Bul INT,
  Klient INT
);
INSERT INTO Strooitjie_Bundel (ID, Bul, Klient) VALUES (701, 501, 13), (702, 501, 13), (703, 502, 11), (704, 503, 11);

CREATE TABLE Eienaar (
  ID INT PRIMARY KEY,
  Bul INT,
  Klient INT
);
INSERT INTO Eienaar (ID, Bul, Klient) VALUES (1, 501, 13), (2, 502, 11);
