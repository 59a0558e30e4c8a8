/*
 * Reads and writes the save database's tables with parameterised SQL on the shared connection from
 * Serialize. Each method builds a command through Command, runs it, and disposes the command and
 * reader before returning, copying the rows into the Tbl_ classes. The Update methods use INSERT
 * OR REPLACE, which overwrites a row whose unique key matches, while scores are always appended as
 * new rows.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace ObveZa.Basic.Data
{
	/// <summary>
	/// 保存用データベースのテーブルを読み書きするメソッド群です。
	/// </summary>
	[Serializable]
	public class ORMAccess
	{
		/// <summary>
		/// Parameters are passed as alternating name and value, and an odd trailing name is
		/// dropped. A null value is bound as DBNull.Value so the column gets SQL NULL; for example
		/// ("$id", 3, "$data", null) binds $id=3 and $data=NULL.
		/// </summary>
		private static SqliteCommand Command(string sql, params object[] nameValue)
		{
			SqliteCommand command = Serialize.Connection.CreateCommand();
			command.CommandText = sql;
			for (int i = 0; i + 1 < nameValue.Length; i += 2) {
				command.Parameters.AddWithValue((string)nameValue[i], nameValue[i + 1] ?? DBNull.Value);
			}
			return command;
		}

		public List<Tbl_Data_Int> GetDataInt()
		{
			List<Tbl_Data_Int> list = new List<Tbl_Data_Int>();
			using (SqliteCommand command = Command("SELECT id, data FROM tbl_data_int ORDER BY id"))
			using (SqliteDataReader reader = command.ExecuteReader()) {
				while (reader.Read()) {
					list.Add(new Tbl_Data_Int { Id = reader.GetInt32(0), Data = reader.GetInt32(1) });
				}
			}
			return list;
		}

		public List<Tbl_Data_Str> GetDataStr()
		{
			List<Tbl_Data_Str> list = new List<Tbl_Data_Str>();
			using (SqliteCommand command = Command("SELECT id, data FROM tbl_data_str ORDER BY id"))
			using (SqliteDataReader reader = command.ExecuteReader()) {
				while (reader.Read()) {
					// Checking IsDBNull first makes a NULL text column arrive as a null string.
					list.Add(new Tbl_Data_Str { Id = reader.GetInt32(0), Data = reader.IsDBNull(1) ? null : reader.GetString(1) });
				}
			}
			return list;
		}

		public void UpdateDataInt(int id, int data)
		{
			// With INSERT OR REPLACE, this one call both creates the row for id and changes it.
			using (SqliteCommand command = Command("INSERT OR REPLACE INTO tbl_data_int (id, data) VALUES ($id, $data)", "$id", id, "$data", data)) {
				command.ExecuteNonQuery();
			}
		}

		public void UpdateDataStr(int id, string data)
		{
			using (SqliteCommand command = Command("INSERT OR REPLACE INTO tbl_data_str (id, data) VALUES ($id, $data)", "$id", id, "$data", data)) {
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// ゲームモードのステージ一覧をステージ番号順に返します。
		/// </summary>
		public List<Tbl_Stage> GetStageList(int gameMode)
		{
			List<Tbl_Stage> list = new List<Tbl_Stage>();
			// Gives an empty list when the mode has no stages.
			using (SqliteCommand command = Command("SELECT game_mode, stage, stage_data FROM tbl_stage WHERE game_mode = $mode ORDER BY stage", "$mode", gameMode))
			using (SqliteDataReader reader = command.ExecuteReader()) {
				while (reader.Read()) {
					list.Add(new Tbl_Stage { Game_Mode = reader.GetInt32(0), Stage = reader.GetInt32(1), Stage_Data = reader.GetInt32(2) });
				}
			}
			return list;
		}

		public void UpdateStage(int gameMode, int stage, int data)
		{
			using (SqliteCommand command = Command("INSERT OR REPLACE INTO tbl_stage (game_mode, stage, stage_data) VALUES ($mode, $stage, $data)",
				"$mode", gameMode, "$stage", stage, "$data", data)) {
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// ローカルランキングを点数の高い順に返します。
		/// </summary>
		public List<Tbl_Score> GetDataScore()
		{
			List<Tbl_Score> list = new List<Tbl_Score>();
			// Equal scores are ordered by lower id first, so ties keep a fixed order.
			using (SqliteCommand command = Command("SELECT id, score, name, country_code, insert_time FROM tbl_score ORDER BY score DESC, id"))
			using (SqliteDataReader reader = command.ExecuteReader()) {
				while (reader.Read()) {
					list.Add(new Tbl_Score {
						Id = reader.GetInt32(0), Score = reader.GetInt32(1),
						Name = reader.IsDBNull(2) ? null : reader.GetString(2),
						CountryCode = reader.IsDBNull(3) ? null : reader.GetString(3),
						InsertTime = reader.IsDBNull(4) ? null : reader.GetString(4)
					});
				}
			}
			return list;
		}

		/// <summary>
		/// 点数をいまのユーザー名、国、日時と共にローカルランキングへ加えます。
		/// </summary>
		public void UpdateDataScore(int score)
		{
			// The time is local time in yyyy/MM/dd HH:mm:ss form, which sorts chronologically as
			// text.
			using (SqliteCommand command = Command("INSERT INTO tbl_score (score, name, country_code, insert_time) VALUES ($score, $name, $country, $time)",
				"$score", score, "$name", SaveData.instance.data.userName, "$country", Global.country,
				"$time", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"))) {
				command.ExecuteNonQuery();
			}
		}
	}
}
