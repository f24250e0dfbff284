-- Stand-in seed (company database): PT's transaction tables, ME97706 (work), ME97705 (open) and
-- ME97704 (history), with the columns that the AA add-in's Detail Inquiry reads (LannoTro.AA's
-- SqlScripts, DetailInquiryForm.GetDetails-110) and sample lines across origins, amount types
-- (PT.AmountType), transaction types (PT.TrxType), dates, projects and accounts (ACTINDX of GL00100).
-- Blank dates are 1900-01-01 and blank numbers 0, as the host stores them; work lines are not posted.

-- PT transactions, work
CREATE TABLE [ME97706] (
  [DEX_ROW_ID] int NOT NULL,
  [PROJECTID] char(15) COLLATE NOCASE NOT NULL,
  [ACTINDX] int NOT NULL,
  [AMOUNTTYPE] smallint NOT NULL,
  [TRXTYPE] smallint NOT NULL,
  [DOCTYPE] smallint NOT NULL,
  [DOCNUMBER] char(21) COLLATE NOCASE NOT NULL,
  [DOCDATE] datetime NOT NULL,
  [SEQLINE] numeric(19,5) NOT NULL,
  [DESCRIPTION] char(31) COLLATE NOCASE NOT NULL,
  [BREAKDOWNCODE] char(15) COLLATE NOCASE NOT NULL,
  [AMOUNT] numeric(19,5) NOT NULL,
  [NETAMOUNT] numeric(19,5) NOT NULL,
  [DEBIT] numeric(19,5) NOT NULL,
  [CREDIT] numeric(19,5) NOT NULL,
  [HOURSWORKED] numeric(19,5) NOT NULL,
  [FISCALYEAR] smallint NOT NULL,
  [FISCALPERIOD] smallint NOT NULL,
  [GLPOSTDT] datetime NOT NULL,
  [JRNENTRY] int NOT NULL,
  [ORIGMASTERID] char(31) COLLATE NOCASE NOT NULL,
  [PROPOSALNUMBER] char(17) COLLATE NOCASE NOT NULL,
  [WORKORDERNUMBER] char(17) COLLATE NOCASE NOT NULL,
  [VOIDED] tinyint NOT NULL,
  [UDF1] char(31) COLLATE NOCASE NOT NULL,
  [UDF2] char(31) COLLATE NOCASE NOT NULL,
  [UDF3] char(31) COLLATE NOCASE NOT NULL,
  [UDF4] char(31) COLLATE NOCASE NOT NULL,
  [UDF5] char(31) COLLATE NOCASE NOT NULL,
  [UDF6] char(31) COLLATE NOCASE NOT NULL,
  [UDF7] char(31) COLLATE NOCASE NOT NULL,
  PRIMARY KEY ([DEX_ROW_ID])
);
INSERT INTO [ME97706] VALUES (1, 'PRJ-2001', 3, 1, 3, 1, 'INV-000371', '2024-02-29 00:00:00', 16384, 'Progress billing February', 'BILLING', 3750, -3750, 0, 3750, 0, 2024, 2, '1900-01-01 00:00:00', 0, 'BAYVIEW0001', 'PROP-2001', '', 0, 'Build', 'Billing', 'West', '', '', '', '');
INSERT INTO [ME97706] VALUES (2, 'PRJ-2001', 3, 3, 3, 1, 'INV-000371', '2024-02-29 00:00:00', 32768, 'Freight billed', 'BILLING', 95, -95, 0, 95, 0, 2024, 2, '1900-01-01 00:00:00', 0, 'BAYVIEW0001', 'PROP-2001', '', 0, 'Build', 'Billing', 'West', '', '', '', '');
INSERT INTO [ME97706] VALUES (3, 'PRJ-3001', 4, 8, 14, 1, 'TE-000188', '2024-03-04 00:00:00', 16384, 'Kickoff meeting', 'LABOR', 480, 480, 480, 0, 8, 2024, 3, '1900-01-01 00:00:00', 0, 'EMP-0003', '', 'WO-3001-01', 0, 'Planning', 'Kickoff', 'East', '', '', '', '');
INSERT INTO [ME97706] VALUES (4, 'PRJ-3001', 5, 7, 7, 1, 'PO-000642', '2024-03-06 00:00:00', 16384, 'Estimated travel on PO', 'TRAVEL', 2200, 2200, 2200, 0, 0, 2024, 3, '1900-01-01 00:00:00', 0, 'ACME0001', '', 'WO-3001-01', 0, 'Planning', 'Kickoff', 'East', '', '', '', '');
INSERT INTO [ME97706] VALUES (5, 'PRJ-3001', 1, 11, 9, 9, 'RCT-000205', '2024-03-11 00:00:00', 16384, 'Second retainer payment', 'CASH', 500, 500, 500, 0, 0, 2024, 3, '1900-01-01 00:00:00', 0, 'CEDAR0001', '', '', 0, 'Planning', '', 'East', '', '', '', '');

-- PT transactions, open
CREATE TABLE [ME97705] (
  [DEX_ROW_ID] int NOT NULL,
  [PROJECTID] char(15) COLLATE NOCASE NOT NULL,
  [ACTINDX] int NOT NULL,
  [AMOUNTTYPE] smallint NOT NULL,
  [TRXTYPE] smallint NOT NULL,
  [DOCTYPE] smallint NOT NULL,
  [DOCNUMBER] char(21) COLLATE NOCASE NOT NULL,
  [DOCDATE] datetime NOT NULL,
  [SEQLINE] numeric(19,5) NOT NULL,
  [DESCRIPTION] char(31) COLLATE NOCASE NOT NULL,
  [BREAKDOWNCODE] char(15) COLLATE NOCASE NOT NULL,
  [AMOUNT] numeric(19,5) NOT NULL,
  [NETAMOUNT] numeric(19,5) NOT NULL,
  [DEBIT] numeric(19,5) NOT NULL,
  [CREDIT] numeric(19,5) NOT NULL,
  [HOURSWORKED] numeric(19,5) NOT NULL,
  [FISCALYEAR] smallint NOT NULL,
  [FISCALPERIOD] smallint NOT NULL,
  [GLPOSTDT] datetime NOT NULL,
  [JRNENTRY] int NOT NULL,
  [ORIGMASTERID] char(31) COLLATE NOCASE NOT NULL,
  [PROPOSALNUMBER] char(17) COLLATE NOCASE NOT NULL,
  [WORKORDERNUMBER] char(17) COLLATE NOCASE NOT NULL,
  [VOIDED] tinyint NOT NULL,
  [UDF1] char(31) COLLATE NOCASE NOT NULL,
  [UDF2] char(31) COLLATE NOCASE NOT NULL,
  [UDF3] char(31) COLLATE NOCASE NOT NULL,
  [UDF4] char(31) COLLATE NOCASE NOT NULL,
  [UDF5] char(31) COLLATE NOCASE NOT NULL,
  [UDF6] char(31) COLLATE NOCASE NOT NULL,
  [UDF7] char(31) COLLATE NOCASE NOT NULL,
  PRIMARY KEY ([DEX_ROW_ID])
);
INSERT INTO [ME97705] VALUES (1, 'PRJ-1001', 4, 8, 8, 1, 'PAY-000877', '2023-11-15 00:00:00', 16384, 'Payroll, crew B', 'LABOR', 3120, 3120, 3120, 0, 78, 2023, 11, '2023-11-15 00:00:00', 1502, 'EMP-0011', '', 'WO-1001-02', 0, 'Phase 2', 'Grading', 'North', '', '', '', '');
INSERT INTO [ME97705] VALUES (2, 'PRJ-1001', 2, 4, 2, 1, 'ARI-000415', '2023-12-01 00:00:00', 16384, 'Site access fee', 'BILLING', 650, -650, 0, 650, 0, 2023, 12, '2023-12-01 00:00:00', 1530, 'ALPINE0001', 'PROP-1001', '', 0, 'Phase 2', 'Billing', 'North', '', '', '', '');
INSERT INTO [ME97705] VALUES (3, 'PRJ-2001', 5, 9, 10, 1, 'RCV-000219', '2024-01-08 00:00:00', 16384, 'Site visit, airfare', 'TRAVEL', 1475.5, 1475.5, 1475.5, 0, 0, 2024, 1, '2024-01-09 00:00:00', 1611, 'ACME0001', '', 'WO-2001-02', 0, 'Build', 'Site visit', 'West', '', '', '', '');
INSERT INTO [ME97705] VALUES (4, 'PRJ-2001', 5, 9, 13, 1, 'PIV-000220', '2024-01-12 00:00:00', 16384, 'Site visit, hotel', 'TRAVEL', 120, 120, 120, 0, 0, 2024, 1, '2024-01-12 00:00:00', 1618, 'ACME0001', '', 'WO-2001-02', 0, 'Build', 'Site visit', 'West', '', '', '', '');
INSERT INTO [ME97705] VALUES (5, 'PRJ-2001', 2, 5, 3, 1, 'INV-000355', '2024-01-31 00:00:00', 16384, 'Sales tax on January billing', 'BILLING', 262.5, -262.5, 0, 262.5, 0, 2024, 1, '2024-01-31 00:00:00', 1650, 'BAYVIEW0001', 'PROP-2001', '', 0, 'Build', 'Billing', 'West', '', '', '', '');
INSERT INTO [ME97705] VALUES (6, 'PRJ-3001', 1, 11, 12, 3, 'BNK-000031', '2024-02-05 00:00:00', 16384, 'Retainer deposit', 'CASH', 1000, 1000, 1000, 0, 0, 2024, 2, '2024-02-05 00:00:00', 1702, 'CEDAR0001', '', '', 0, 'Planning', '', 'East', '', '', '', '');

-- PT transactions, history
CREATE TABLE [ME97704] (
  [DEX_ROW_ID] int NOT NULL,
  [PROJECTID] char(15) COLLATE NOCASE NOT NULL,
  [ACTINDX] int NOT NULL,
  [AMOUNTTYPE] smallint NOT NULL,
  [TRXTYPE] smallint NOT NULL,
  [DOCTYPE] smallint NOT NULL,
  [DOCNUMBER] char(21) COLLATE NOCASE NOT NULL,
  [DOCDATE] datetime NOT NULL,
  [SEQLINE] numeric(19,5) NOT NULL,
  [DESCRIPTION] char(31) COLLATE NOCASE NOT NULL,
  [BREAKDOWNCODE] char(15) COLLATE NOCASE NOT NULL,
  [AMOUNT] numeric(19,5) NOT NULL,
  [NETAMOUNT] numeric(19,5) NOT NULL,
  [DEBIT] numeric(19,5) NOT NULL,
  [CREDIT] numeric(19,5) NOT NULL,
  [HOURSWORKED] numeric(19,5) NOT NULL,
  [FISCALYEAR] smallint NOT NULL,
  [FISCALPERIOD] smallint NOT NULL,
  [GLPOSTDT] datetime NOT NULL,
  [JRNENTRY] int NOT NULL,
  [ORIGMASTERID] char(31) COLLATE NOCASE NOT NULL,
  [PROPOSALNUMBER] char(17) COLLATE NOCASE NOT NULL,
  [WORKORDERNUMBER] char(17) COLLATE NOCASE NOT NULL,
  [VOIDED] tinyint NOT NULL,
  [UDF1] char(31) COLLATE NOCASE NOT NULL,
  [UDF2] char(31) COLLATE NOCASE NOT NULL,
  [UDF3] char(31) COLLATE NOCASE NOT NULL,
  [UDF4] char(31) COLLATE NOCASE NOT NULL,
  [UDF5] char(31) COLLATE NOCASE NOT NULL,
  [UDF6] char(31) COLLATE NOCASE NOT NULL,
  [UDF7] char(31) COLLATE NOCASE NOT NULL,
  PRIMARY KEY ([DEX_ROW_ID])
);
INSERT INTO [ME97704] VALUES (1, 'PRJ-1001', 4, 8, 14, 1, 'TE-000101', '2023-02-14 00:00:00', 16384, 'Site survey, week 7', 'LABOR', 1840, 1840, 1840, 0, 40, 2023, 2, '2023-02-17 00:00:00', 1101, 'EMP-0007', '', 'WO-1001-01', 0, 'Phase 1', 'Survey', 'North', '', '', '', '');
INSERT INTO [ME97704] VALUES (2, 'PRJ-1001', 5, 9, 1, 1, 'VCH-000212', '2023-03-02 00:00:00', 16384, 'Survey crew travel', 'TRAVEL', 950, 950, 950, 0, 0, 2023, 3, '2023-03-03 00:00:00', 1120, 'ACME0001', '', 'WO-1001-01', 0, 'Phase 1', 'Survey', 'North', '', '', '', '');
INSERT INTO [ME97704] VALUES (3, 'PRJ-1001', 3, 1, 3, 1, 'INV-000301', '2023-03-31 00:00:00', 16384, 'Progress billing March', 'BILLING', 4200, -4200, 0, 4200, 0, 2023, 3, '2023-03-31 00:00:00', 1133, 'ALPINE0001', 'PROP-1001', '', 0, 'Phase 1', 'Billing', 'North', '', '', '', '');
INSERT INTO [ME97704] VALUES (4, 'PRJ-1001', 3, 2, 3, 1, 'INV-000301', '2023-03-31 00:00:00', 32768, 'Early payment discount', 'BILLING', 84, 84, 84, 0, 0, 2023, 3, '2023-03-31 00:00:00', 1133, 'ALPINE0001', 'PROP-1001', '', 0, 'Phase 1', 'Billing', 'North', '', '', '', '');
INSERT INTO [ME97704] VALUES (5, 'PRJ-1001', 1, 11, 9, 9, 'RCT-000118', '2023-04-20 00:00:00', 16384, 'Payment for INV-000301', 'CASH', 4116, 4116, 4116, 0, 0, 2023, 4, '2023-04-20 00:00:00', 1180, 'ALPINE0001', '', '', 0, 'Phase 1', '', 'North', '', '', '', '');
INSERT INTO [ME97704] VALUES (6, 'PRJ-2001', 4, 6, 5, 1, 'ADJ-000044', '2023-05-10 00:00:00', 16384, 'Estimate labor revision', 'LABOR', 2500, 2500, 2500, 0, 60, 2023, 5, '2023-05-10 00:00:00', 1201, '', 'PROP-2001', 'WO-2001-01', 0, 'Design', 'Drawings', 'West', '', '', '', '');
INSERT INTO [ME97704] VALUES (7, 'PRJ-2001', 5, 10, 4, 1, 'GLJ-000502', '2023-06-30 00:00:00', 16384, 'Travel cost adjustment (voided)', 'TRAVEL', 300, 300, 300, 0, 0, 2023, 6, '2023-06-30 00:00:00', 1240, '', '', 'WO-2001-01', 1, 'Design', 'Drawings', 'West', '', '', '', '');
