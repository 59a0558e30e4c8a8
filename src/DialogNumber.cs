/// <summary>
/// The information dialogs that MainManager.OpenInformationDialog shows.
/// </summary>
public enum DialogNumber
{
	/// <summary>
	/// No lives left: shown at the stage's start and with its result.
	/// </summary>
	NoChanceMessage = 3,
}
