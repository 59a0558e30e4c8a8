using UnityEngine;

/// <summary>
/// A window with a message: setting openFlag opens or closes it through its Window.
/// </summary>
public class MessageWindow : MonoBehaviour
{
	public Window window;
	public UILabel label;

	bool open;

	public bool openFlag
	{
		get { return open; }
		set
		{
			if (open == value)
			{
				return;
			}
			open = value;
			if (open)
			{
				window.Open();
			}
			else
			{
				window.Close();
			}
		}
	}

	/// <summary>
	/// Opens the window, as openFlag = true does.
	/// </summary>
	public void Open()
	{
		openFlag = true;
	}

	/// <summary>
	/// Closes the window, as openFlag = false does.
	/// </summary>
	public void Close()
	{
		openFlag = false;
	}

	public string text
	{
		get { return label.text; }
		set { label.text = value; }
	}
}
