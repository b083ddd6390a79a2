/*
 * Shows the localized text for key on a Text or TextMesh component on the same object each time
 * the object is enabled. Set writes to whichever of the two components exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocale : MonoBehaviour 
{
	private Text label;
	private TextMesh textMesh;

	public string key;

	public string text;

	void Awake()
	{
	    GetTargets();
	}

    public void GetTargets()
    {
        label = GetComponent<Text>();
        textMesh = GetComponent<TextMesh>();
    }

	public void Set(string text)
	{
		if(label)
			label.text = text;
		
		if(textMesh)
			textMesh.text = text;
	}

	void OnEnable()
	{
		UpdateLabel();
	}

	private void UpdateLabel()
	{
		var newText = GetText();
		Set(newText);
	}

	public string GetText()
	{
		// A key with no translation is shown as-is.
		return Localizator.Get(key);
	}
}
