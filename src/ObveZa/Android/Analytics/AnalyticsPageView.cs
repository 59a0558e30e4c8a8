namespace ObveZa.Android.Analytics
{
	/// <summary>
	/// Counts a view of the page when the scene starts.
	/// </summary>
	public class AnalyticsPageView : UnityEngine.MonoBehaviour
	{
		public string page;

		void Start()
		{
			UnityEngine.Debug.Log("Analytics page view: " + page);
		}
	}
}
