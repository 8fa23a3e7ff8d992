using System;

namespace CALTETIX.Rtc.RtcFoundationNet
{
    /// <summary>
    /// Protocol descriptors and the statuses the MCU library reports to its callbacks.
    /// </summary>
    public enum MCUConstants
    {
        RTC_MCU_PROTOCOL        = 0x0001,   // TCP/IP
        RTC_MCU_PROTOCOL_HTTP   = 1024,     // HTTP TUNNELING

        RTC_MCU_STATUS_OK       = 0,        // OnMcuCreateConnection, OnMcuReconnectStatus

        MCU_LOGIN_OK            = 1,        // OnMcuLogin: accepted
        MCU_LOGIN               = 2,        // OnMcuLogin: accepted (already logged in)
        MCU_LOGIN_REJECT        = 3,        // OnMcuLogin: rejected
        MCU_LOGIN_OUT           = 4,        // OnMcuLogin: no answer in time
        MCU_LOGIN_BUSY          = 5,        // OnMcuLogin: busy

        MCU_LOGOUT_OK           = 0,        // OnMcuLogout: logged out
        MCU_LOGOUT_ERROR        = 1,        // OnMcuLogout: the listener aborted
    }

    /// <summary>
    /// Connection statuses of OnMcuReconnectStatus / OnMcuCloseConnection.
    /// </summary>
    public enum McuStatus
    {
        Pingfail = 1,
    }

    /// <summary>
    /// Error details of the client container.
    /// </summary>
    public enum ClError
    {
        RTC_ERR_CLIENTCONTAINER_NEW = 1,
        RTC_ERR_CLIENTCONTAINER_MCU_CREATE_CONNECT_FAIL = 2,
        RTC_ERR_CLIENTCONTAINER_MCU_MESSAGE_RECEIVE_FAIL = 3,
    }

    /// <summary>
    /// Values shared by the client container and the APs.
    /// </summary>
    public class PublicConstants
    {
        public const string RTC_SLAPID_BROADCAST = "00000";
        public const int RTC_BOOT_FLAG_ON = 1;
    }

    /// <summary>
    /// Messages the client container posts to itself (RtcClCntnr.ReceiveMassage; RTCPDUs_Define.WM_*).
    /// </summary>
    public enum ClCntnrPostMessage : uint
    {
        LAPLIST_SEND_POSTMESSAGE                = 0x8002,   // WM_NEXTAPBOOT
        TERMINATE_SLAP_POSTMESSAGE              = 0x8009,   // WM_SLAP_TERMINATE
        CLOSE_MEETING_IND_POSTMESSAGE           = 0x800A,   // WM_LOGOUT_PHASE1
        BC_CLOSE_CONNECTION_POSTMESSAGE         = 0x800B,   // WM_LOGOUT_PHASE2
        STATUS_NOTIFY_POSTMESSAGE               = 0x800C,   // WM_MCU_STATUS
        MEETINGINFO_RSP_POSTMESSAGE             = 0x800D,   // WM_SC_MEETINGINFORSP
        MEETINGINFO_IND_POSTMESSAGE             = 0x800E,   // WM_SC_MEETINGINFOIND
        STATUS_IND_POSTMESSAGE                  = 0x8010,   // WM_SC_STATUSIND
        USERLIST_RSP_POSTMESSAGE                = 0x8011,   // WM_SC_USERLISTRSP
        USERLOGIN_IND_POSTMESSAGE               = 0x8013,   // WM_SC_USERLOGININD
        USERLOGOUT_IND_POSTMESSAGE              = 0x8014,   // WM_SC_USERLOGOUTIND
        STARTUP_CLAPP_POSTMESSAGE               = 0x8016,   // WM_SC_STARTUPCLAPPREQ
        BC_CLOSE_CONECTION_FAIL_POSTMESSTAGE    = 0x8017,   // WM_LOGOUT_PHASE3
        TERMINATE_CLAPP_POSTMESSAGE             = 0x8019,   // WM_SC_TERMINTATECLAPPREQ
        CLOSE_MEETING_POSTMESSAGE               = 0x801A,   // WM_SC_CLOSEMEETINGIND
        USERLOGOUT_POSTMESSAGE                  = 0x801B,   // WM_SC_USERLOGOUTREQ
        APLIST_RSP_POSTMESSAGE                  = 0x801C,   // WM_SC_APPLISTRSP
    }

    /// <summary>
    /// The client container's logout phases, posted like ClCntnrPostMessage.
    /// </summary>
    public enum LauncherEvents3 : uint
    {
        RtcClCntnrLogoutPhase2 = ClCntnrPostMessage.BC_CLOSE_CONNECTION_POSTMESSAGE,
        RtcClCntnrLogoutPhase3 = ClCntnrPostMessage.BC_CLOSE_CONECTION_FAIL_POSTMESSTAGE,
    }
}
