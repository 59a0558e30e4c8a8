-- Save database, created on first start in Application.persistentDataPath.
CREATE TABLE IF NOT EXISTS tbl_data_int (id INTEGER PRIMARY KEY, data INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS tbl_data_str (id INTEGER PRIMARY KEY, data TEXT);
CREATE TABLE IF NOT EXISTS tbl_stage (game_mode INTEGER NOT NULL, stage INTEGER NOT NULL, stage_data INTEGER NOT NULL, PRIMARY KEY (game_mode, stage));
CREATE TABLE IF NOT EXISTS tbl_score (id INTEGER PRIMARY KEY AUTOINCREMENT, score INTEGER NOT NULL, name TEXT, country_code TEXT, insert_time TEXT);
