namespace ObveZa.Basic.Data
{
	/// <summary>
	/// tbl_data_int の一行
	/// </summary>
	public class Tbl_Data_Int
	{
		public int Id;
		public int Data;
	}

	/// <summary>
	/// tbl_data_str の一行
	/// </summary>
	public class Tbl_Data_Str
	{
		public int Id;
		public string Data;
	}

	/// <summary>
	/// tbl_stage の一行。Stage は1から始まるステージ番号、Stage_Data は星の数。
	/// </summary>
	public class Tbl_Stage
	{
		public int Game_Mode;
		public int Stage;
		public int Stage_Data;
	}

	/// <summary>
	/// tbl_score の一行（ローカルランキング）
	/// </summary>
	public class Tbl_Score
	{
		public int Id;
		public int Score;
		public string Name;
		public string CountryCode;
		public string InsertTime;
	}
}
