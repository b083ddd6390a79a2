/*
 * Controls the section-select screen. It initializes every child UISection and handles the sound
 * toggle, the remove-ads and iOS restore-purchase buttons, toasts, the purchase dialog and the
 * fade into the level scene. Both purchase buttons stay hidden until InAppManager reports
 * initialization, checked either right away in Start or later through a one-shot OnInitialize
 * subscription. Wait flags ignore repeated taps while a purchase or restore request is pending. A
 * finished restore refreshes every section's lock tint.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UISectionScript : MonoBehaviour
{

    public Animator AnimBlackScreen;
    public Sprite SpriteSoundOn;
    public Sprite SpriteSoundOff;
    public Button BtnSound;
    public Button BtnRemoveAds;
    public Button BtnRestorePurchase;
    public UIToastMessage Toast;
    public UIDialogPurchase dialogPurchase;
    public Text TxtVersion;

    // all sections
    private UISection[] m_sections;
    
    /// <summary>
    /// Set while a remove-ads purchase is pending and cleared first thing in its callback.
    /// </summary>
    private bool m_waitRemoveAdsResponse;
    /// <summary>
    /// Set while a restore is pending and cleared at the end of its callback.
    /// </summary>
    private bool m_waitRestorePurchaseReponse;

    void Start()
    {
        BtnSound.onClick.AddListener(OnClickSound);
        checkSoundState();

        // init sections
        m_sections = GetComponentsInChildren<UISection>();
        if (m_sections != null)
        {
            for (int i = 0; i < m_sections.Length; i++)
            {
                // Sections get their parent reference here, and their own Start adds their click
                // listener.
                m_sections[i].Init(this);
            }
        }
        
        // first init Removeads button
        if (Singleton<InAppManager>.Instance.IsInitialized() == false)
        {
            Debug.Log("UISection: InApp not Inited!");
            // The handler unsubscribes itself on its first call.
            Singleton<InAppManager>.Instance.OnInitialize += OnInAppInit;
            // set disable some buttons, wait for initalized
            BtnRemoveAds.gameObject.SetActive(false);
            BtnRestorePurchase.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("UISection: InApp Inited!");
            ShowButtonRemoveAds();
            ShowButtonRestorePurchase();
        }

        TxtVersion.text = DataLoader.Instance.Version;
    }

    void OnInAppInit()
    {
        Singleton<InAppManager>.Instance.OnInitialize -= OnInAppInit;
        Debug.Log("UISection: On InApp Init!");
        ShowButtonRemoveAds();
        ShowButtonRestorePurchase();
    }

    void ShowButtonRemoveAds()
    {
        // second: remove inapp
        if (Singleton<AdsManager>.Instance.NoAdsIsPurchased == false)
        {
            BtnRemoveAds.gameObject.SetActive(true);
            // This runs after init and after each restore, adding a listener each time; while a
            // purchase is pending, the extra listeners return early on m_waitRemoveAdsResponse.
            BtnRemoveAds.onClick.AddListener(OnClickRemoveAds);
        }
        else
        {
            BtnRemoveAds.gameObject.SetActive(false);
        }
    }

    void ShowButtonRestorePurchase()
    {
        // Restore is offered only on the iPhone player; on every other platform the button stays
        // hidden.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            BtnRestorePurchase.gameObject.SetActive(true);
            BtnRestorePurchase.onClick.AddListener(OnClickRestorePurchase);
        }
        else
        {
            BtnRestorePurchase.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// On Button Restore purchase click
    /// </summary>
    void OnClickRestorePurchase()
    {
        if (m_waitRestorePurchaseReponse) return;
        m_waitRestorePurchaseReponse = true;
        // restore purchase
        Singleton<InAppManager>.Instance.RestorePurchase(delegate (bool success)
        {
            if (success)
            {
                // After a successful restore the button is taken out for the rest of this scene.
                BtnRestorePurchase.onClick.RemoveAllListeners();
                BtnRestorePurchase.gameObject.SetActive(false);
                Toast.Show(Localizator.Get("toast_restore_purchase_success"));
            }
            // Runs whether or not the restore succeeded, so the remove-ads button and section
            // tints reflect the latest purchase state.
            ShowButtonRemoveAds();
            if (m_sections != null)
            {
                for (int i = 0; i < m_sections.Length; i++)
                {
                    m_sections[i].UpdateSection();
                }
            }
            m_waitRestorePurchaseReponse = false;
        });
    }

    /// <summary>
    /// On Click -> buy remove ads
    /// </summary>
    void OnClickRemoveAds()
    {
        if (m_waitRemoveAdsResponse) return;
        m_waitRemoveAdsResponse = true;
        // buy remove ads
        Singleton<InAppManager>.Instance.BuyProductID(eInAppType.RemoveAds, delegate (bool success)
        {
            // The flag is cleared before the result is handled, so the player can retry right
            // after a failure.
            m_waitRemoveAdsResponse = false;
            // remove ads complete 1 - success, hide button
            if (success)
            {
                BtnRemoveAds.gameObject.SetActive(false);
                // A successful purchase also hides any banner already on screen.
                Singleton<AdsManager>.Instance.HideBanner();
                Toast.Show(Localizator.Get("toast_ads_remove_success"));
            }
            else
            {
                Toast.Show(Localizator.Get("toast_purchase_error"));
            }
        });
    }


    public void OpenDialogPurchase(int sectionID)
    {
        // Section 2 only gets a toast asking to unlock the level; section IDs without a case do
        // nothing.
        switch (sectionID)
        {
            case 2:
                Toast.Show(Localizator.Get("toast_msg_need_unlock_level"));
                break;
            case 3:
                dialogPurchase.Show(this, eInAppType.Island03, Localizator.Get("dialog_msg_ice_island_price"));
                break;
            case 4:
                dialogPurchase.Show(this, eInAppType.Island04, Localizator.Get("dialog_msg_fire_island_price"));
                break;
        }
    }

    public void ShowToast(string message)
    {
        Toast.Show(message);
    }

    public void OpenLevelScene()
    {
        AnimBlackScreen.Play("Hide");
        // The scene loads only after the Hide animation has played through.
        StartCoroutine(WaitForEndAnimation(AnimBlackScreen, () =>
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("LevelScene");
        }));
    }

    #region end_animation
    IEnumerator WaitForEndAnimation(Animator anim, System.Action callback)
    {
        // Wait until we hit the next frame, otherwise Unity might still think we're still playing the old animation!
        yield return new WaitForEndOfFrame();
        // normalizedTime passes 1.0 once the current state on layer 0 has played fully once.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1.0f)
        {
            yield return null;
        }
        if (callback != null) callback();
    }

    #endregion

    #region sound_manager

    public void checkSoundState()
    {
        bool soundEnable = DataLoader.Instance.UserProgress.SoundOn;
        // Sound is switched through the global listener volume, 1 or 0.
        AudioListener.volume = soundEnable ? 1 : 0;

        BtnSound.GetComponent<Image>().sprite = soundEnable ? SpriteSoundOn : SpriteSoundOff;
    }

    private void OnClickSound()
    {
        // After SoundManager toggles, the state is read back from UserProgress to set the volume
        // and the icon.
        Singleton<SoundManager>.Instance.changeSoundState();
        checkSoundState();
    }
    #endregion
}
