/*
 * Shared enums for instance mode, reordering, config versions, account actions, PIN state and PIN
 * length, plus the WebView2 navigation error delegate.
 */
using System;
using System.Windows;

namespace ElsaRa
{
    public enum SingleInstanceModes
    {
        NotInited,
        ForEveryUser
    }
         
    public enum ReorderPlacement
    {
        Before,
        After
    }

    public enum ReorderQuadrant
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }


    public enum VersionType
    {
        ConfigVersion1 = 1,
        ConfigVersion2 = 2,
        ConfigVersion3 = 3,
        /// <summary>
        /// Implicitly 4, one past the last numbered version.
        /// </summary>
        ConfigVersionLast,
    }

    public enum AccountAction
    {
        None,
        AddAccount,
        RemoveAccount,
        ReEnrollAccount
    }

    public enum PinRequireState
    {
        None,
        CreatePinState,
        ChangePinState,
        MigrationPinState,
        AppPinRequestState,
        UpdatePinRequestState
    }

    [Flags]
    public enum PinLength
    {
        /// <summary>
        /// Each named length equals its digit count; None is 0.
        /// </summary>
        None = 0,
        FourDigit = 4,
        SixDigit = 6,
        EightDigit = 8,
        TenDigit = 10
    }

    public delegate void WebView2NavigateErrorEventHandler(object sender, WebView2NavigateErrorEventArgs e);
}
