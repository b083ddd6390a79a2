/*
 * Serializable enumeration of six target platforms, from Android to WinStore.
 */
using UnityEngine;
using System;

namespace DTDEditor
{
    [Serializable]
    public enum DTDPlatform
    {
        Android,
        iOS,
        MacOS,
        Windows,
        WebGL,
        WinStore
    }
}
