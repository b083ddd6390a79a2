/*
 * A rating star button: a click passes its ID to a callback, and Light swaps its sprite and plays
 * a Scale animation. Image and Animator are optional, and Light needs Init to have run first to
 * fetch them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIRateMeStars : MonoBehaviour
{
    [System.NonSerialized]
    public int ID;

    private Button m_btn;
    private Image m_image;
    private Animator m_anim;

    public void Init(UnityAction<int> callback, int id)
    {
        m_btn = GetComponent<Button>();
        m_anim = GetComponent<Animator>();

        m_image = GetComponent<Image>();

        ID = id;
        if (m_btn != null)
            m_btn.onClick.AddListener(delegate {
                // ID is read at click time rather than captured, so a later change to ID changes
                // the value reported.
                if (callback != null) callback(ID);
            });
    }

    public void Light(Sprite sprite)
    {
        if (m_image != null)
        {
            m_image.sprite = sprite;
        }
        if (m_anim != null)
            m_anim.Play("Scale");
    }

}
