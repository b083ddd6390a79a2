using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handle level button script on the level scene
/// </summary>
public class UILevelButton : MonoBehaviour {
    /// <summary>
    /// Keep the level reference ID
    /// </summary>
    public int Level;
    
    private UILevelScript m_lScript;    // Reference to the level scene script
    private Text m_txtLevel;            // Reference to the text component
    private Button m_btnLevel;          // Reference to the button component

    /// <summary>
    /// Init the level button with the reference informations
    /// </summary>
    /// <param name="lscript"> Level scene script reference </param>
    /// <param name="lvl"> Level value (shown on the text component) </param>
    /// <param name="opened"> If the level is already opened and not locked </param>
    public void Init(UILevelScript lscript, int lvl, bool opened) {
        m_lScript = lscript;
        Level = lvl;
        m_txtLevel = GetComponentInChildren<Text>();
        m_txtLevel.text = lvl.ToString();
        m_btnLevel = GetComponent<Button>();
        // Locked levels stay visible but cannot be pressed, and get no listener.
        if(opened) {
            m_btnLevel.onClick.AddListener(OnClickButtonLevel);
        } else {
            m_btnLevel.interactable = false;
        }
    }

    /// <summary>
    /// On pressing this level buttong
    /// </summary>
    private void OnClickButtonLevel() {
        if(m_lScript == null) {
            return;
        }
        m_lScript.OpenPlayScene(Level);
    }
}
