-- LannoTro.AA's own table in each company database: the Detail Inquiry favorites, one row per user
-- and name, as FavoritesForm writes and reads them (SqlScripts, FavoritesForm.*). The flags are 1 or 0,
-- the All/Range choices 1 (all) or 2 (range), GridViewSettings the grid layout XML.
-- Run by the host stand-in on SQLite when it creates a company database.
CREATE TABLE [LannoTro_AA_Favorites] (
  [USERID] char(15) COLLATE NOCASE NOT NULL,
  [NAME] char(31) COLLATE NOCASE NOT NULL,
  [WORK] smallint NOT NULL,
  [OPEN1] smallint NOT NULL,
  [HISTORY] smallint NOT NULL,
  [RevenueCB] smallint NOT NULL,
  [ExpenseCB] smallint NOT NULL,
  [CashCB] smallint NOT NULL,
  [DateAllorRangeGB] smallint NOT NULL,
  [From_Date] datetime NOT NULL,
  [TODATE] datetime NOT NULL,
  [AccountAllorRange] smallint NOT NULL,
  [From_Account_Description] char(129) COLLATE NOCASE NOT NULL,
  [To_Account_Description] char(129) COLLATE NOCASE NOT NULL,
  [ProjectIDAllorRange] smallint NOT NULL,
  [From_ProjectID] char(15) COLLATE NOCASE NOT NULL,
  [To_ProjectID] char(15) COLLATE NOCASE NOT NULL,
  [GridViewSettings] text COLLATE NOCASE NOT NULL,
  PRIMARY KEY ([USERID], [NAME])
);
