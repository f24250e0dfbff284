-- Stand-in seed of a company database of the host (GP): account segments, accounts, the multicurrency
-- setup, and PT's setup table. Run on SQLite by the host stand-in when it creates the company database.
CREATE TABLE SY00300 (
  SGMTNUMB smallint NOT NULL PRIMARY KEY,
  SGMTNAME char(15) NOT NULL COLLATE NOCASE,
  MXLENSEG smallint NOT NULL,
  LOFSGMNT smallint NOT NULL,
  MNSEGIND tinyint NOT NULL
);
INSERT INTO SY00300 VALUES (1, 'Division', 9, 3, 0);
INSERT INTO SY00300 VALUES (2, 'Account', 9, 4, 1);
INSERT INTO SY00300 VALUES (3, 'Department', 9, 2, 0);

CREATE TABLE GL00100 (
  ACTINDX int NOT NULL PRIMARY KEY,
  ACTNUMBR_1 char(9) NOT NULL COLLATE NOCASE,
  ACTNUMBR_2 char(9) NOT NULL COLLATE NOCASE,
  ACTNUMBR_3 char(9) NOT NULL COLLATE NOCASE,
  ACTDESCR char(51) NOT NULL COLLATE NOCASE,
  ACCTTYPE smallint NOT NULL
);
INSERT INTO GL00100 VALUES (1, '000', '1100', '00', 'Cash - Operating Account', 1);
INSERT INTO GL00100 VALUES (2, '000', '1200', '00', 'Accounts Receivable', 1);
INSERT INTO GL00100 VALUES (3, '000', '4100', '00', 'Sales - Services', 1);
INSERT INTO GL00100 VALUES (4, '100', '5100', '01', 'Salaries and Wages - Administration', 1);
INSERT INTO GL00100 VALUES (5, '100', '5200', '01', 'Travel Expenses - Administration', 1);
INSERT INTO GL00100 VALUES (6, '000', '9100', '00', 'Billable Hours', 2);

CREATE TABLE GL00105 (
  ACTINDX int NOT NULL PRIMARY KEY,
  ACTNUMBR_1 char(9) NOT NULL COLLATE NOCASE,
  ACTNUMBR_2 char(9) NOT NULL COLLATE NOCASE,
  ACTNUMBR_3 char(9) NOT NULL COLLATE NOCASE,
  ACTNUMST char(129) NOT NULL COLLATE NOCASE
);
INSERT INTO GL00105 VALUES (1, '000', '1100', '00', '000-1100-00');
INSERT INTO GL00105 VALUES (2, '000', '1200', '00', '000-1200-00');
INSERT INTO GL00105 VALUES (3, '000', '4100', '00', '000-4100-00');
INSERT INTO GL00105 VALUES (4, '100', '5100', '01', '100-5100-01');
INSERT INTO GL00105 VALUES (5, '100', '5200', '01', '100-5200-01');
INSERT INTO GL00105 VALUES (6, '000', '9100', '00', '000-9100-00');

CREATE TABLE MC40000 (
  FUNLCURR char(15) NOT NULL COLLATE NOCASE,
  FUNCRIDX smallint NOT NULL
);
INSERT INTO MC40000 VALUES ('Z-US$', 1007);

-- PT's setup: one row; the titles of the seven user-defined transaction fields and their budget flags.
CREATE TABLE ME97701 (
  ME_Field_Titles_1 char(21) NOT NULL COLLATE NOCASE,
  ME_Field_Titles_2 char(21) NOT NULL COLLATE NOCASE,
  ME_Field_Titles_3 char(21) NOT NULL COLLATE NOCASE,
  ME_Field_Titles_4 char(21) NOT NULL COLLATE NOCASE,
  ME_Field_Titles_5 char(21) NOT NULL COLLATE NOCASE,
  ME_Field_Titles_6 char(21) NOT NULL COLLATE NOCASE,
  ME_Field_Titles_7 char(21) NOT NULL COLLATE NOCASE,
  ME_Used_In_Budgeting_1 tinyint NOT NULL,
  ME_Used_In_Budgeting_2 tinyint NOT NULL,
  ME_Used_In_Budgeting_3 tinyint NOT NULL,
  ME_Used_In_Budgeting_4 tinyint NOT NULL,
  ME_Used_In_Budgeting_5 tinyint NOT NULL,
  ME_Used_In_Budgeting_6 tinyint NOT NULL,
  ME_Used_In_Budgeting_7 tinyint NOT NULL,
  ME_User_Defined_Budget_C_1 tinyint NOT NULL,
  ME_User_Defined_Budget_C_2 tinyint NOT NULL,
  ME_User_Defined_Budget_C_3 tinyint NOT NULL,
  ME_User_Defined_Budget_C_4 tinyint NOT NULL,
  ME_User_Defined_Budget_C_5 tinyint NOT NULL,
  ME_User_Defined_Budget_C_6 tinyint NOT NULL,
  ME_User_Defined_Budget_C_7 tinyint NOT NULL
);
INSERT INTO ME97701 VALUES ('Phase', 'Task', 'Region', '', '', '', '', 1, 1, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0);
