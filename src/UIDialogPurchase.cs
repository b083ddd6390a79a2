using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handle dialog purchase for island
/// </summary>
public class UIDialogPurchase : MonoBehaviour {
    public Text txtPrice;       // Reference to the Buy button price text
    public Button btnBuy;       // Reference to the Buy button
    public Button btnClose;     // Reference to the Close button

    private Animator m_anim;
    /// <summary>
    /// Null when the product for the requested type is not found; a buy press then just closes the
    /// dialog.
    /// </summary>
    private InAppManager.IAP m_iap;
    private UISectionScript m_sectionScript;
    /// <summary>
    /// Blocks repeated buy presses while a purchase is in progress; it is cleared in every path
    /// that ends the attempt.
    /// </summary>
    private bool m_waitIslandPurchase;


    void Start() {
        // Listeners are added once here, not in Show, so reopening the dialog does not add them
        // again.
        btnBuy.onClick.AddListener(OnClickBuy);
        btnClose.onClick.AddListener(OnClickClose);
    }

    /// <summary>
    /// Show the buy dialog with the filled buy buttons prices text (product info)
    /// </summary>
    public void Show(UISectionScript sscript, eInAppType type, string price) {
        m_sectionScript = sscript;
        // The raw price string stays in place when no product is found; otherwise it is used as a
        // format with the product price at {0}.
        txtPrice.text = price;
        m_iap = Singleton<InAppManager>.Instance.GetInApp(type);
        if(m_iap != null) {
            txtPrice.text = string.Format(price, m_iap.Price);
        }

        // The Animator is fetched lazily because Show can run before anything else has set it.
        if (m_anim == null) {
            m_anim = GetComponent<Animator>();
        }
        m_anim.Play("Show");
    }


    /// <summary>
    /// When pressing the buy button
    /// </summary>
    private void OnClickBuy() {
        Singleton<SoundManager>.Instance.PlayClickSound();
        if (m_waitIslandPurchase) {
            return;
        }
        m_waitIslandPurchase = true;
        if(m_iap == null) {
            m_waitIslandPurchase = false;
            OnClickClose();
            return;
        }
        Singleton<InAppManager>.Instance.BuyProductID(m_iap.Type, (success) => {
            m_waitIslandPurchase = false;
            OnClickClose();
            if (success) {// check if purchase success
                // Only Island03 and Island04 get a name; any other type leaves the toast with an
                // empty island name.
                string islandName = string.Empty;
                if(m_iap.Type == eInAppType.Island03) {
                    islandName = Localizator.Get("island_3_name");
                } else if(m_iap.Type == eInAppType.Island04) {
                    islandName = Localizator.Get("island_4_name");
                }
                m_sectionScript.ShowToast( string.Format(Localizator.Get("toast_msg_island_purchase_success"), islandName));
            } else {
                m_sectionScript.ShowToast( Localizator.Get("toast_purchase_error"));
            }
        });
    }

    private void OnClickClose() {
        Singleton<SoundManager>.Instance.PlayClickSound();
        m_anim.Play("Hide");
    }

}
