/*
 * String helpers: concatenation, and left or right truncation that returns null for null input and
 * the whole string when it is no longer than length.
 */
namespace ObveZa.Basic
{
	/// <summary>
	/// 文字列の補助関数です。
	/// </summary>
	public static class String
	{
		/// <summary>
		/// 文字列を連結します。
		/// </summary>
		public static string Append(params string[] values)
		{
			return System.String.Concat(values);
		}

		/// <summary>
		/// 左からlength文字を取り出します。足りない場合は全体を返します。
		/// </summary>
		public static string SubstringLeft(string value, int length)
		{
			if (value == null) {
				return null;
			}
			return value.Length <= length ? value : value.Substring(0, length);
		}

		/// <summary>
		/// 右からlength文字を取り出します。足りない場合は全体を返します。
		/// </summary>
		public static string SubstringRight(string value, int length)
		{
			if (value == null) {
				return null;
			}
			// For example, "abcdef" with length 2 gives Substring(4, 2), which is "ef"; a negative
			// length throws.
			return value.Length <= length ? value : value.Substring(value.Length - length, length);
		}
	}
}
