-- Empty template tables the program copies from its folder (one SQLite file per table, read by
-- stubs/Advantage). Build: cd src/Vorlagen && rm -f *.adt && sqlite3 < Vorlagen.sql
-- and empty .adm/.adi companions beside each .adt (touch).
-- Index tags live in __ads_index (tag, key expression; ';' separates key segments).
ATTACH 'tmnew.adt' AS m;
PRAGMA m.page_size = 1024;
CREATE TABLE m.tmnew (NR INTEGER, NF INTEGER, NFEXP INTEGER, PARNR INTEGER, TXTFLD CHAR, BEZ CHAR, KUERZEL CHAR,
  TXT BLOB, WORDMAKRO CHAR(40), WORDVRL CHAR, ART CHAR, DATUM TIMESTAMP, FORM INTEGER, SEARCH BLOB, SW TEXT,
  BENUTZER CHAR, ABHAENG CHAR(254), VRL CHAR, MOJAHR CHAR, GARTIKEL CHAR, COMMENT TEXT, HIDDEN CHAR, PH CHAR, DL CHAR);
CREATE TABLE m.__ads_index (tag TEXT PRIMARY KEY COLLATE NOCASE, expr TEXT);
INSERT INTO m.__ads_index VALUES ('KURZ', 'UPPER(KUERZEL)'), ('NR', 'STR(NR,8,0)'), ('PARNR', 'Str(PARNR,5,0);TXTFLD;Upper(BEZ)'),
  ('BEZ', 'UPPER(BEZ)'), ('SORT', 'Str(PARNR,5,0);Str(NF,8,0)'), ('ART', 'ART');

ATTACH 'tmNew_vs.adt' AS v;
PRAGMA v.page_size = 1024;
CREATE TABLE v.tmNew_vs (NR INTEGER PRIMARY KEY, TBNR INTEGER, DATUM TIMESTAMP, BENUTZER CHAR, TXT BLOB);

ATTACH 'tbListe.adt' AS l;
PRAGMA l.page_size = 1024;
CREATE TABLE l.tbListe (TBNR INTEGER PRIMARY KEY, SORT INTEGER, BEZ CHAR, VORLAGE CHAR, DBPFAD CHAR, DBNAME CHAR, ART CHAR,
  DOKPFAD CHAR, WORDMAKRO CHAR(40), NR INTEGER, CHK CHAR, VRL CHAR, TXT BLOB, ABHAENG CHAR(254), PH CHAR, DL CHAR,
  COMMENT TEXT, FORM INTEGER, KURZBEZ CHAR, DATUM TIMESTAMP, WORDVRL CHAR);
CREATE TABLE l.__ads_index (tag TEXT PRIMARY KEY COLLATE NOCASE, expr TEXT);
INSERT INTO l.__ads_index VALUES ('SORT', 'SORT'), ('NR', 'TBNR');

-- tmGenerator has the layout of tbListe (the program copies rows between them with SELECT *).
.backup l tmGenerator.adt
ATTACH 'tmGenerator.adt' AS g;
ALTER TABLE g.tbListe RENAME TO tmGenerator;
