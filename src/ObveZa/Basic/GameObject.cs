/*
 * Destroys a GameObject only when it is non-null; Unity's == also counts destroyed objects as
 * null.
 */
namespace ObveZa.Basic
{
	/// <summary>
	/// GameObjectの補助関数です。
	/// </summary>
	public static class GameObject
	{
		/// <summary>
		/// nullでなければ破棄します。
		/// </summary>
		public static void Destroy(UnityEngine.GameObject gameObject)
		{
			if (gameObject == null) {
				return;
			}
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
