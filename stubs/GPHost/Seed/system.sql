-- Stand-in seed of the host's (GP's) system database: companies, account format, users, system error
-- messages, currencies. Run on SQLite by the host stand-in when it creates the system database.
CREATE TABLE SY01500 (
  CMPANYID smallint NOT NULL PRIMARY KEY,
  INTERID char(5) NOT NULL COLLATE NOCASE,
  CMPNYNAM char(64) NOT NULL COLLATE NOCASE,
  ACSEGSEP char(1) NOT NULL COLLATE NOCASE
);
INSERT INTO SY01500 VALUES (1, 'TWO', 'Fabrikam, Inc.', '-');

CREATE TABLE SY003001 (
  MXLACNUM smallint NOT NULL,
  MXNUMSEG smallint NOT NULL
);
INSERT INTO SY003001 VALUES (66, 10);

CREATE TABLE SY01400 (
  USERID char(15) NOT NULL PRIMARY KEY COLLATE NOCASE,
  USERNAME char(30) NOT NULL COLLATE NOCASE,
  USERLANG smallint NOT NULL
);
INSERT INTO SY01400 VALUES ('sa', 'System Administrator', 0);
INSERT INTO SY01400 VALUES ('LESSONUSER1', 'Lesson User 1', 2);

CREATE TABLE SY01700 (
  Language_ID smallint NOT NULL,
  ERMSGNUM int NOT NULL,
  ERMSGTXT char(255) NOT NULL COLLATE NOCASE,
  PRIMARY KEY (Language_ID, ERMSGNUM)
);
INSERT INTO SY01700 VALUES (0, 1, 'This record has been changed by another user. Do you want to overwrite the changes?');
INSERT INTO SY01700 VALUES (0, 2, 'The record could not be saved.');
INSERT INTO SY01700 VALUES (0, 3, 'This record is being edited by another user.');
INSERT INTO SY01700 VALUES (0, 4, 'The record could not be found.');
INSERT INTO SY01700 VALUES (2, 2, 'L''enregistrement n''a pas pu être sauvegardé.');

CREATE TABLE MC40200 (
  CURNCYID char(15) NOT NULL PRIMARY KEY COLLATE NOCASE,
  CURRNIDX smallint NOT NULL,
  CRNCYDSC char(31) NOT NULL COLLATE NOCASE,
  CRNCYSYM char(3) NOT NULL COLLATE NOCASE,
  CNYSYMAR_1 smallint NOT NULL,
  CNYSYMAR_2 smallint NOT NULL,
  CNYSYMAR_3 smallint NOT NULL,
  CYSYMPLC smallint NOT NULL,
  INCLSPAC tinyint NOT NULL,
  NEGSYMBL smallint NOT NULL,
  NGSMAMPC smallint NOT NULL,
  NEGSMPLC smallint NOT NULL,
  DECSYMBL smallint NOT NULL,
  DECPLCUR smallint NOT NULL,
  THOUSSYM smallint NOT NULL,
  ISOCURRC char(3) NOT NULL COLLATE NOCASE,
  CURLNGID smallint NOT NULL
);
-- US dollars: $ before, no space, hyphen negatives, period decimals, comma thousands, 2 decimals (DECPLCUR 3).
INSERT INTO MC40200 VALUES ('Z-US$', 1007, 'US Dollars', '$', 1, 0, 0, 0, 0, 1, 0, 0, 2, 3, 3, 'USD', 0);
-- Kuwaiti dinars: KD after with a space, parenthesis negatives, period decimals, comma thousands, 3 decimals.
INSERT INTO MC40200 VALUES ('Z-KWD', 1012, 'Kuwaiti Dinars', 'KD', 0, 0, 0, 1, 1, 2, 0, 0, 2, 4, 3, 'KWD', 0);
