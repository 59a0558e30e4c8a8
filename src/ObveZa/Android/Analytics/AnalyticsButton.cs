namespace ObveZa.Android.Analytics
{
	/// <summary>
	/// Counts each click of the button as an event.
	/// </summary>
	public class AnalyticsButton : UnityEngine.MonoBehaviour
	{
		public string category;
		public string action;
		public string label;

		void OnClick()
		{
			UnityEngine.Debug.Log("Analytics event: " + category + " / " + action + " / " + label);
		}
	}
}
