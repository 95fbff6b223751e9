using UnityEngine;

/// <summary>
/// Colours the menu's main camera with the selected theme. uGUI_Settings sets themeSelected and calls
/// UpdateTheme; the saved choice is applied again at start.
/// </summary>
public class ThemeController : MonoBehaviour {

	// "Greyscale", "Red", "Green" or "Blue", as the settings buttons name them.
	public string themeSelected = "Greyscale";

	void Start () {
		themeSelected = PlayerPrefs.GetString("s_ThemeSelected", themeSelected);
		UpdateTheme();
	}

	public void UpdateTheme () {
		switch (themeSelected) {
		case "Red":
			Camera.main.backgroundColor = new Color(0.35f, 0.08f, 0.08f);
			break;
		case "Green":
			Camera.main.backgroundColor = new Color(0.08f, 0.3f, 0.1f);
			break;
		case "Blue":
			Camera.main.backgroundColor = new Color(0.08f, 0.15f, 0.4f);
			break;
		default:
			Camera.main.backgroundColor = new Color(0.2f, 0.2f, 0.2f);
			break;
		}
	}
}
