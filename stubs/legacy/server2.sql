-- Stand-in for Server2, the older system's SQL Server database that Data Import reads its invoices and notes from
-- (Helpers.DB.Server2DBConnection): the tables and columns that the given queries and the code reading their rows
-- use, with a few rows. The SQL Server stand-in (stubs/SqlServer) serves it as Database=Server2 from server2.db
-- beside brimemex.db:
--   sqlite3 server2.db < stubs/legacy/server2.sql

-- One row per invoice line; the rows of one InvoiceNumber make one invoice. A blank Rekening takes the affiliate
-- from the number's first letter (H: Hugo).
CREATE TABLE BrimemexImportInvoices (
  LegacyInvoiceID INT,
  LegacyTransactionID INT,
  InvoiceNumber TEXT,
  InvoiceDate DATETIME,
  Printed BIT,
  ClientCode TEXT,
  Rekening TEXT
);
INSERT INTO BrimemexImportInvoices (LegacyInvoiceID, LegacyTransactionID, InvoiceNumber, InvoiceDate, Printed, ClientCode, Rekening) VALUES
  (1001, 5001, 'H0001001', '2019-03-04 00:00:00', 1, 'C0001', 'Hugo'),
  (1001, 5002, 'H0001001', '2019-03-04 00:00:00', 1, 'C0001', 'Hugo'),
  (1002, 5003, 'H0001002', '2019-04-11 00:00:00', 0, 'C0003', ''),
  (1003, NULL, 'H0001003', '2019-05-02 00:00:00', 0, 'C0002', 'Hugo');

CREATE TABLE Klient (
  ID INT PRIMARY KEY,
  Nommer TEXT
);
INSERT INTO Klient (ID, Nommer) VALUES (11, 'C0001'), (13, 'C0003');

CREATE TABLE Notas (
  ID INT PRIMARY KEY,
  Datum DATETIME,
  Nota TEXT,
  Outeur TEXT,
  FK_Klient_ID INT
);
INSERT INTO Notas (ID, Datum, Nota, Outeur, FK_Klient_ID) VALUES
  (301, '2019-03-05 10:15:00', 'Monsters laat ontvang', 'Hugo', 11),
  (302, '2019-04-12 09:00:00', 'Stoorgeld bespreek', 'Sarel', 13),
  (303, '2019-05-03 14:30:00', 'Algemene nota', 'Hugo', NULL);
