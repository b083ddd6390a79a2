/*
 * Shows one toast at a time: it plays Show, waits five seconds, plays Hide, then accepts the next
 * message one second later. Calls made while a toast is open are dropped, not queued.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIToastMessage : MonoBehaviour
{
    public Text msg;
    private Animator m_anim;
    private bool m_isOpened;

    public void Show(string text)
    {
        if (m_isOpened) return;
        msg.text = text;
        if (m_anim == null) m_anim = GetComponent<Animator>();
        m_anim.Play("Show");
        m_isOpened = true;

        StartCoroutine(WaitAndDo());
    }

    IEnumerator WaitAndDo()
    {
        yield return new WaitForSeconds(5);
        m_anim.Play("Hide");
        yield return new WaitForSeconds(1);
        m_isOpened = false;
    }
}
