/*
 * Drives one section-select button. Its tint shows whether the section is unlocked. A click either
 * opens the purchase flow on the parent UISectionScript or stores this section as current and
 * loads the level scene. Section 1 is always open and section 2 needs level 15 of section 1
 * passed. Any other section opens when all its own levels are passed or its in-app product is
 * purchased. Init must run before a click, because click handling calls into the stored script.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Product identifiers passed to InAppManager and the purchase dialog, stored as a byte.
/// </summary>
public enum eInAppType : byte
{
    None,
    Island03,
    Island04,
    RemoveAds
}

public class UISection : MonoBehaviour
{
    public int SectionID;
    /// <summary>
    /// Product checked as the fallback unlock for any SectionID other than 1 and 2.
    /// </summary>
    public eInAppType InAppType;

    Button m_btn;
    UISectionScript m_sectionScript;

    // Use this for initialization
    void Start()
    {
        // The button may already have been fetched by UpdateSection if Init ran before Start.
        if(m_btn == null)
        {
            m_btn = GetComponent<Button>();
        }
        m_btn.onClick.AddListener(OnClickButton);
    }

    public void Init(UISectionScript uiscript)
    {
        m_sectionScript = uiscript;
        UpdateSection();
    }

    void OnClickButton()
    {
        Singleton<SoundManager>.Instance.PlayClickSound();
        Debug.Log("UIsection OnClick Button!");
        if (!IsSectionOpened())
        {
            // need open Purchase dialog for this section
            m_sectionScript.OpenDialogPurchase(SectionID);
        }
        else 
        {
            LoadSection();
        }
    }

    public void UpdateSection()
    {
        if (m_btn == null)
        {
            m_btn = GetComponent<Button>();
        }

        // ColorBlock is a struct, so it is copied, edited and assigned back for the change to take
        // effect.
        ColorBlock tmpColor = m_btn.colors;
        if (IsSectionOpened())
        {
            Debug.LogFormat("UISection: Init {0}: opened={1}", SectionID, true);
            tmpColor.normalColor = Color.white;
        }
        else
        {
            Debug.LogFormat("UISection: Init {0}: opened={1}", SectionID, false);
            tmpColor.normalColor = Color.grey;
        }
        m_btn.colors = tmpColor;
    }

    void LoadSection()
    {
        // The current section is saved before the scene change starts.
        Singleton<DataLoader>.Instance.UserProgress.SectionIDCurrent = SectionID;
        Singleton<DataLoader>.Instance.SaveUserProgress(null);
        m_sectionScript.OpenLevelScene();
    }

    bool IsSectionOpened()
    {
        if (SectionID == 1)
        {
            return true;
        }

        if(SectionID == 2)
        {
            // check section 1, level15 state
            GameSection sectionsBefor = Singleton<DataLoader>.Instance.UserProgress.GameSections.Where(x => x.ID.Equals(SectionID - 1)).FirstOrDefault();

            if (sectionsBefor == null)
            {
                return false;
            }
            // Level ID 15 is the gate; if the previous section or that level is missing, section 2
            // stays locked.
            GameLevel lastLevelBefor = sectionsBefor.Levels.Where(x => x.ID.Equals(15)).FirstOrDefault();
            if (lastLevelBefor == null)
            {
                return false;
            }
            return lastLevelBefor.State;
        }

        GameSection sections = Singleton<DataLoader>.Instance.UserProgress.GameSections.Where(x => x.ID.Equals(SectionID)).FirstOrDefault();
        if(sections == null)
        {
            return false;
        }
        bool allLevelsDone = true;
        // An empty level list counts as all done, so that section opens.
        foreach(GameLevel itrLevel in sections.Levels)
        {
            if (itrLevel.State == false)
            {
                // first no passed level
                allLevelsDone = false;
                break;
            }
        }

        // check all levelstates
        if (allLevelsDone == true) return true;

        Debug.Log("UIsection Is Section Opened!");
        // Sections with unpassed levels open only if the matching product is purchased.
        return Singleton<InAppManager>.Instance.IsInAppPurchased(InAppType);
    }
}
