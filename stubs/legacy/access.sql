-- Stand-in for Access, the older system's SQL Server database that Data Import reads its transactions and the
-- bull owners of Bull Recon from (Helpers.DB.Access): the tables and columns that the given queries and the code
-- reading their rows use, with a few rows. The SQL Server stand-in (stubs/SqlServer) serves it as Database=Access
-- from access.db beside brimemex.db:
--   sqlite3 access.db < stubs/legacy/access.sql

-- The invoice lines of Server2's BrimemexImportInvoices; ItemCode is a billable item's Code.
CREATE TABLE BrimemexImportTransactions (
  LegacyTransactionID INT,
  InvoiceNumber TEXT,
  ClientCode TEXT,
  Rekening TEXT,
  TransactionDate DATETIME,
  ItemCode TEXT,
  Krediet BIT,
  BTW_Betaalbaar BIT,
  BTW_Koers INT,
  Beskrywing TEXT,
  Hoeveelheid INT,
  Eenheids_Prys DECIMAL(18,2),
  Bedrag DECIMAL(18,2)
);
INSERT INTO BrimemexImportTransactions (LegacyTransactionID, InvoiceNumber, ClientCode, Rekening, TransactionDate, ItemCode, Krediet, BTW_Betaalbaar, BTW_Koers, Beskrywing, Hoeveelheid, Eenheids_Prys, Bedrag) VALUES
  (5001, 'H0001001', 'C0001', 'Hugo', '2019-03-04 00:00:00', 'PH', 0, 1, 14, 'pH', 2, 120.00, 240.00),
  (5002, 'H0001001', 'C0001', 'Hugo', '2019-03-04 00:00:00', 'EC', 1, 1, 14, '', 1, 120.00, 120.00),
  (5003, 'H0001002', 'C0003', '', '2019-04-11 00:00:00', 'SEMEN', 0, 0, 0, 'Semen evaluation', 1, 850.00, 850.00);

-- Bull Recon: each Bul with its owners.
CREATE TABLE Klient (
  ID INT PRIMARY KEY,
  Nommer TEXT
);
INSERT INTO Klient (ID, Nommer) VALUES (13, 'C0003');

CREATE TABLE Bul (
  ID INT PRIMARY KEY,
  Bul_No TEXT,
  Ras INT
);
INSERT INTO Bul (ID, Bul_No, Ras) VALUES (501, 'BON-0501', 1), (502, 'NGU-0502', 2), (509, 'BON-0509', 1);

CREATE TABLE Eienaar (
  ID INT PRIMARY KEY,
  Bul INT,
  Klient INT
);
INSERT INTO Eienaar (ID, Bul, Klient) VALUES (1, 501, 13), (2, 502, 13), (3, 509, 13);
