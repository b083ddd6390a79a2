/*
 * Serializable set of three editor window modes, stored as enum values.
 */
using UnityEngine;
using System;

namespace DTDEditor
{
    [Serializable]
    public enum DTDEditorWindow
    {
        Choise,
        Analytics,
        Notifications
    }
}
