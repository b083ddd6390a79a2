/*
 * Base for animated dialogs. Awake caches the Animator, and Show and Hide play its states of those
 * names. A subclass that overrides Awake must call base.Awake, or AnimDialog stays null.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class  UIDialogBase: MonoBehaviour {

    protected Animator AnimDialog;

    #region Методы, унаследованные от Mono

    protected virtual void Awake()
    {
        // инициализация ссылок на скрипты
        AnimDialog = this.GetComponent<Animator>();
    }

    protected virtual void Start()
    {
       
    }

    #endregion

    #region Публичные методы

    /// <summary>
    /// Метод показа диалогового окна
    /// </summary>
    public virtual void Show()
    {
        // The Animator controller needs a state named exactly "Show"; Hide likewise needs "Hide".
        AnimDialog.Play("Show");
    }

    /// <summary>
    /// Метод скрытия диалогового окна
    /// </summary>
    public virtual void Hide()
    {


        AnimDialog.Play("Hide");
    }

    #endregion

    #region Приватные методы

    IEnumerator WaitForEndAnimation(Animator anim, Action callback)
    {
        // Waiting one frame lets the Animator enter its new state before it is read.
        yield return new WaitForEndOfFrame();
        // Normalized time above 1 means the current state on layer 0 has played through once.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1f)
        {
            yield return null;
        }

        if (callback != null)
            callback();
    }

    #endregion
}
