/*
 * Fills the help panel's text fields with localized descriptions once at Start, then wires the
 * close button to hide the panel. Each tool entry joins one shared localized prefix, a bold tool
 * name and that tool's help text.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class uGUI_Help : MonoBehaviour {
	public Text tx_Title;
	public Text tx_Emitter;
	public Text tx_Receiver;
	public Text tx_Reflector;
	public Text tx_Mixer;
	public Text tx_Mixer3Way;
	public Text tx_Splitter;
	public Text tx_Splitter3Way;
	public Button b_Close;
	public GameObject p_Help;

	private LanguageManager langManager;

	// Use this for initialization
	void Start () {
		langManager = LanguageManager.Instance;
		// This one prefix is read once and reused at the start of every tool entry below.
		string inventory = langManager.GetTextValue("Tutorial.Part10_1");
		tx_Title.text = langManager.GetTextValue("Button.Help");
		// The bold tags only render if the Text component has rich text enabled.
		tx_Emitter.text = inventory + "<b> Emitter </b>" + langManager.GetTextValue("Help.Emitter");
		tx_Receiver.text = inventory + "<b> Receiver </b>" + langManager.GetTextValue("Help.Receiver");
		tx_Reflector.text = inventory + "<b> Reflector </b>" + langManager.GetTextValue("Help.Reflector");
		tx_Mixer.text = inventory + "<b> Mixer </b>" + langManager.GetTextValue("Help.Mixer");
		tx_Mixer3Way.text = inventory + "<b> 3 Way Mixer </b>" + langManager.GetTextValue("Help.Mixer3Way");
		tx_Splitter.text = inventory + "<b> Splitter </b>" + langManager.GetTextValue("Help.Splitter");
		tx_Splitter3Way.text = inventory + "<b> 3 Way Splitter </b>" + langManager.GetTextValue("Help.Splitter3Way");

		b_Close.onClick.AddListener(() => {
			// Only hides the panel; the sidebar's help button can show it again.
			p_Help.SetActive(false);
		});
	}
}
