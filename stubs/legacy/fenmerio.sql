-- Stand-in for FENMERIO, an older system's SQL Server database that Data Import reads (Helpers.DB.FENMERIO):
-- the tables and columns that its given queries and the code reading their rows use, with a few rows.
-- The SQL Server stand-in (stubs/SqlServer) serves it as Database=FENMERIO from fenmerio.db beside brimemex.db:
--   sqlite3 fenmerio.db < stubs/legacy/fenmerio.sql

-- Import Billable Items: the English (LanguageID 2) rows, each with the Afrikaans (LanguageID 1) row of its GroupingGUID.
CREATE TABLE InvoiceItems (
  ID INT PRIMARY KEY,
  LanguageID INT,
  GroupingGUID TEXT,
  Code TEXT,
  Description TEXT,
  Amount DECIMAL(18,2),
  VATAmount DECIMAL(18,2),
  vatApplicable BIT,
  Billable BIT
);
INSERT INTO InvoiceItems (ID, LanguageID, GroupingGUID, Code, Description, Amount, VATAmount, vatApplicable, Billable) VALUES
  (1, 2, '6f1c2a10-0001-4000-8000-000000000001', 'NA', 'Sodium', 95.00, 109.25, 1, 1),
  (2, 1, '6f1c2a10-0001-4000-8000-000000000001', 'NA', 'Natrium', 95.00, 109.25, 1, 1),
  (3, 2, '6f1c2a10-0001-4000-8000-000000000002', 'HARD', 'Total Hardness', 110.00, 126.50, 1, 1);

-- Reset Batch GUID clears Transactions.BatchGUID; a transaction's invoice number is read through Invoices.
CREATE TABLE Invoices (
  ID INT PRIMARY KEY,
  InvoiceNumber TEXT
);
INSERT INTO Invoices (ID, InvoiceNumber) VALUES (1, 'H0001001');

CREATE TABLE Transactions (
  ID INT PRIMARY KEY,
  InvoiceID INT,
  BatchGUID TEXT
);
INSERT INTO Transactions (ID, InvoiceID, BatchGUID) VALUES
  (1, 1, '0d9f4e3a-5b51-4c1e-9d7e-2a6b0c1f0001'),
  (2, NULL, '0d9f4e3a-5b51-4c1e-9d7e-2a6b0c1f0002');
