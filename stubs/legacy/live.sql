-- Stand-in for Live, the older system's SQL Server database whose straw bundles Data Import reads (Helpers.DB.Live):
-- the table and columns that the given query and the code reading its rows use, with a few rows. The SQL Server
-- stand-in (stubs/SqlServer) serves it as Database=Live from live.db beside brimemex.db:
--   sqlite3 live.db < stubs/legacy/live.sql

-- One row per straw bundle; Bul is the bull's old ID (a subject's LegacyID once bulls are imported) and
-- Bergings_Verteenvoordiger the storage agent ('WG' rows are not imported).
CREATE TABLE BrimemexImportStraws (
  ID INT PRIMARY KEY,
  Bul INT,
  Klient INT,
  ClientCode TEXT,
  Tipe TEXT,
  Nommer TEXT,
  Kleur TEXT,
  Prop_Kleur TEXT,
  Hoeveelheid INT,
  In_Voorraad INT,
  Stoorplek_1 TEXT,
  Stoorplek_2 TEXT,
  Stoorplek_3 TEXT,
  Bergings_Kode TEXT,
  Ras INT,
  Bergings_Verteenvoordiger TEXT,
  Tapping INT
);
INSERT INTO BrimemexImportStraws (ID, Bul, Klient, ClientCode, Tipe, Nommer, Kleur, Prop_Kleur, Hoeveelheid, In_Voorraad, Stoorplek_1, Stoorplek_2, Stoorplek_3, Bergings_Kode, Ras, Bergings_Verteenvoordiger, Tapping) VALUES
  (701, 501, 13, 'C0003', '0.25 ml', 'BON-0501-A', 'Rooi', 'Wit', 120, 100, 'Tenk 1', 'Kannister 2', 'Beker A', 'B', 1, 'Sarel', 41),
  (702, 501, 13, 'C0003', '0.25 ml', 'BON-0501-B', 'Rooi', 'Wit', 60, 60, 'Tenk 1', 'Kannister 2', 'Beker B', 'C', 1, 'Frik', NULL),
  (703, 502, 11, 'C0001', '0.5 ml', 'NGU-0502-A', 'Groen', 'Swart', 80, 78, 'Tenk 2', 'Kannister 1', 'Beker A', 'B', NULL, 'Sarel', 42),
  (704, 503, 11, 'C0001', '0.5 ml', 'BON-0503-A', 'Blou', 'Wit', 40, 40, 'Tenk 3', 'Kannister 1', 'Beker C', 'B', 1, 'WG', NULL);
