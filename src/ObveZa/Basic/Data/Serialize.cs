/*
 * Owns the one lazily opened SQLite connection that ORMAccess uses. The first access opens save.db
 * and runs the embedded schema script. Commit closes the connection and forgets it, so the next
 * access reopens it and runs the script again.
 */
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace ObveZa.Basic.Data
{
	/// <summary>
	/// 保存用データベースへの接続を持ちます。初回接続時に同梱のスキーマでテーブルを作ります。
	/// </summary>
	public static class Serialize
	{
		public const string FileName = "save.db";

		private static SqliteConnection connection;

		/// <summary>
		/// 開いている接続。無ければ Application.persistentDataPath のデータベースを開きます。
		/// </summary>
		public static SqliteConnection Connection
		{
			get
			{
				if (connection == null) {
					string path = Path.Combine(UnityEngine.Application.persistentDataPath, FileName);
					connection = new SqliteConnection("Data Source=" + path);
					connection.Open();
					using (SqliteCommand command = connection.CreateCommand()) {
						// The script runs on every open, so it has to tolerate tables that already
						// exist.
						command.CommandText = Schema();
						command.ExecuteNonQuery();
					}
				}
				return connection;
			}
		}

		private static string Schema()
		{
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ObveZa.Basic.Data.schema.sql"))
			using (StreamReader reader = new StreamReader(stream)) {
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// 書き込みをファイルに確定して接続を閉じます。次の読み書きで開き直します。
		/// </summary>
		public static void Commit()
		{
			if (connection == null) {
				return;
			}
			connection.Close();
			connection.Dispose();
			connection = null;
			// Clearing the pools releases file handles that pooled connections may still hold.
			SqliteConnection.ClearAllPools();
		}
	}
}
