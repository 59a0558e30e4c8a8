/*
 * Collection helpers: a null-or-empty test, and a builder that folds alternating key/value strings
 * into a dictionary, creating that dictionary when the ref argument is null.
 */
using System.Collections.Generic;

namespace ObveZa.Basic
{
	/// <summary>
	/// コレクションの補助関数です。
	/// </summary>
	public static class Collection
	{
		/// <summary>
		/// nullか要素が無いかどうか
		/// </summary>
		public static bool IsNullOrEmpty<T>(ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}

		/// <summary>
		/// キーと値を交互に並べたパラメーターを辞書に加えます。同じキーは後の値で上書きし、対の無い最後のキーは捨てます。
		/// </summary>
		public static Dictionary<string, string> CollectionToDictionary(ref Dictionary<string, string> dictionary, params string[] parameter)
		{
			if (dictionary == null) {
				dictionary = new Dictionary<string, string>();
			}
			for (int i = 0; i + 1 < parameter.Length; i += 2) {
				// A null or empty key is skipped together with its value, so the pairing stays
				// aligned.
				if (string.IsNullOrEmpty(parameter[i])) {
					continue;
				}
				dictionary[parameter[i]] = parameter[i + 1];
			}
			return dictionary;
		}
	}
}
