/*
 * Holds only compile-time constants for the client container, with no state, methods or required
 * call order. It gathers string field keys and their fixed string values, numeric message codes
 * grouped by sender and receiver, window message numbers built from a WM_APP base, a startup
 * bitmask, content identifiers, and default timeout, retry and log settings. Several different
 * constants share the same literal value, so a value read back does not by itself say which
 * constant it came from.
 */
namespace CALTETIX.Rtc.RtcClCntnrCS
{
	using System;using System.Diagnostics;using System.Collections;using System.IO;using System.Runtime.InteropServices;using System.Windows.Forms;
	using PELSALIA.Rtc.GenericTableCS;

	/// <summary>
	/// Every member is const, so the C# compiler copies each value into the code that uses it, and
	/// changing a value only takes effect where that code is rebuilt.
	/// </summary>
	internal class RTCPDUs_Define
	{
		/// <summary>
		/// These keys are plain strings, so matching is by exact text and is case-sensitive under
		/// ordinal comparison. The same text "SLAPID" also appears in the app-list, slap-start and
		/// data-request groups, and "ChannelID" appears in the app-list group.
		/// </summary>
		public const string FLD_CLINITDATA_MCUIP	="McuIPAddr";
		public const string FLD_CLINITDATA_MCUPORT	="McuPort";
		public const string FLD_CLINITDATA_SESSIONID	="McuSessionID";
		public const string FLD_CLINITDATA_MEETINGID	="MeetingID";
		public const string FLD_CLINITDATA_SERVERID	="ServerID";
		public const string FLD_CLINITDATA_USERID	="UserID";
		public const string FLD_CLINITDATA_MCUMEDIA	="McuMedia";
		public const string FLD_CLINITDATA_SLAPID	="SLAPID";
        public const string FLD_CLINITDATA_CHANNELID = "ChannelID";
		public const string FLD_CLINITDATA_PROTOCOL	="Protocol";
		public const string FLD_CLINITDATA_TIMEOUT	="Timeout";
		public const string FLD_CLINITDATA_LOCALADDRESS ="LocalAddress";
		public const string FLD_CLINITDATA_LOCALPORTMIN ="LocalPortMin";
		public const string FLD_CLINITDATA_LOCALPORTMAX ="LocalPortMax";

		/// <summary>
		/// FLD_APPLIST_SLAPID and FLD_CLINITDATA_SLAPID are both "SLAPID", so the two constants can
		/// be used interchangeably by value.
		/// </summary>
		public const string FLD_APPLIST_SLAPID		="SLAPID";
		public const string FLD_APPLIST_SLAPTYPE	="SLAPType";
		public const string FLD_APPLIST_CLSID		="CLSID";
		public const string FLD_APPLIST_CLIENTBOOT	="ClientBoot";
		public const string FLD_APPLIST_SERVERBOOTSTATE="ServerBootState";
		public const string FLD_APPLIST_SLAPOBJTAG	="SLAPObjTag";

		public const string FLD_APPLIST_CHANNELID   ="ChannelID";

		public const string FLD_MEETINGINFO_NAME	="Name";
		public const string FLD_MEETINGINFO_STIME	="STime";
		public const string FLD_MEETINGINFO_ETIME	="EndDateTime";
		public const string FLD_MEETINGINFO_CAST	="Cast";

		/// <summary>
		/// "UserID" and "Name" repeat keys from the init-data and meeting-info groups.
		/// </summary>
		public const string FLD_USERLIST_USERID	="UserID";
		public const string FLD_USERLIST_NAME		="Name";
		public const string FLD_USERLIST_STATE		="State";
		public const string FLD_USERLIST_ATTEND	="Attend";
		public const string FLD_USERLIST_CIRCUITID	="CircuitID";
        public const string FLD_USERLIST_ISMODERATOR = "IsModerator";
        public const string FLD_USERLIST_RIGHTTOSPEAK = "RightToSpeak";
        public const string FLD_USERLIST_ACCEPTTIME = "AcceptTime";

		public const string FLD_SLAPSTART_SLAPID	="SLAPID";
		public const string FLD_SLAPSTART_CLASSID	="ClassID";
		public const string FLD_SLAPSTART_OBJECTNAME ="ObjectName";

		public const string FLD_SOCKETINFO_IPADDRESS	= "IPAddress";  
		public const string FLD_SOCKETINFO_PORTNUMBER	= "PortNumber";

		/// <summary>
		/// A column count of 1 leaves 0 as the only valid column index, which is the value of
		/// TABLE_COL_POS.
		/// </summary>
		public const int TABLE_COLSIZE				= 1;
		public const int TABLE_COL_POS				= 0;

		/// <summary>
		/// Login state is stored as the text "1" or "0" rather than a number, so comparisons must
		/// be against these strings.
		/// </summary>
		public const string USERLIST_STATE_LOGIN	="1";
		public const string USERLIST_STATE_LOGOUT	="0";

		public const string MEETINGINFO_CAST_UNICAST	="0";
		public const string MEETINGINFO_CAST_MULTICAST	="1";

		/// <summary>
		/// A five-character zero-padded identifier, the same width as the CONTSID values below.
		/// </summary>
		public const string SLAPID_SYSTEM="00000";

		public const int DEF_CONTROL_CHANNEL_ID		=1;

		public const int TABLE_ROW_0 =0;

		/// <summary>
		/// Each flag is a separate bit. ORing the first four gives 0x01|0x02|0x04|0x08 = 0x0f,
		/// which equals STARTUPFLAG_STARTUP. With only MEETINGINFO and SLAPINFO set, the flags are
		/// 0x03, and 0x03 &amp; 0x0f is not 0x0f.
		/// </summary>
		public const uint STARTUPFLAG_MEETINGINFO	=0x01;
		public const uint STARTUPFLAG_SLAPINFO		=0x02;
		public const uint STARTUPFLAG_MODERATORINFO	=0x04;
		public const uint STARTUPFLAG_MCULOGIN		=0x08;
		public const uint STARTUPFLAG_STARTUP		=0x0f;
		/// <summary>
		/// 0x10 lies outside the 0x0f mask, so testing against STARTUPFLAG_STARTUP is unaffected by
		/// this bit.
		/// </summary>
		public const uint STARTUPFLAG_FINISHED		=0x10;

		/// <summary>
		/// 0x8000 is the Windows WM_APP base. Each message below adds an offset, for example
		/// WM_NEXTAPBOOT is 0x8002 and WM_SC_APPLISTRSP is 0x801C. Offsets not listed here are not
		/// assigned in this class.
		/// </summary>
		public const uint WM_APP			=(0x8000);
		public const uint WM_NEXTAPBOOT		=(WM_APP+2);
		public const uint WM_INITMCU		=(WM_APP+8);
		public const uint WM_SLAP_TERMINATE	=(WM_APP+9);
		public const uint WM_LOGOUT_PHASE1	=(WM_APP+10);
		public const uint WM_LOGOUT_PHASE2	=(WM_APP+11);
		public const uint WM_MCU_STATUS		=(WM_APP+12);
		public const uint WM_SC_MEETINGINFORSP=(WM_APP+13);
		public const uint WM_SC_MEETINGINFOIND=(WM_APP+14);
		public const uint WM_SC_STATUSRRSP	=(WM_APP+15);
		public const uint WM_SC_STATUSIND	=(WM_APP+16);
		public const uint WM_SC_USERLISTRSP	=(WM_APP+17);
		public const uint WM_SC_USERLOGININD=(WM_APP+19);
		public const uint WM_SC_USERLOGOUTIND=(WM_APP+20);
		public const uint WM_SC_STARTUPCLAPPREQ=(WM_APP+22);
		public const uint WM_LOGOUT_PHASE3	=(WM_APP+23);
		public const uint WM_SC_TERMINTATECLAPPREQ=(WM_APP+25);
		public const uint WM_SC_CLOSEMEETINGIND=(WM_APP+26);
		public const uint WM_SC_USERLOGOUTREQ=(WM_APP+27);
		public const uint WM_SC_APPLISTRSP   =(WM_APP+28);

		public const string APPLIST_SERVERBOOT_BOOT="1";
		public const string APPLIST_SERVERBOOT_NONBOOT="0";

		public const string APPLIST_CLIENTBOOT_BOOT="1";
		public const string APPLIST_CLIENTBOOT_NONBOOT="0";

		public const string STATUSIND_STATUS = "Status";
		public const string STATUSIND_TIME = "Time";
        
        /// <summary>
        /// The boot states run from 1 to 3, and 0 is not given a name.
        /// </summary>
        public const int	BOOT_STATE_BOOT = 1;
        public const int	BOOT_STATE_DURING_SUSPEND = 2;
        public const int	BOOT_STATE_SUSPEND = 3;

		//サーバ->クライアント
		public const int SC_APPLISTRSP				=4001;
		/// <summary>
		/// The server-to-client codes from 4001 to 4015 are ints, while the separate SC_ block
		/// starting at 1101 uses the same prefix with different values.
		/// </summary>
		public const int SC_MEETINGINFORSP			=4003;
		public const int SC_MEETINGINFOIND			=4004;
		public const int SC_STATUSRRSP				=4005;
		public const int SC_STATUSIND				=4006;
		public const int SC_USERLISTRSP				=4007;
		public const int SC_USERLISTIND				=4008;
		public const int SC_USERLOGININD			=4009;
		public const int SC_USERLOGOUTIND			=4010;
		public const int SC_WATCHAPPREQ				=4011;
		public const int SC_SVAPDOWNIND				=4012;
		public const int SC_CLOSEMEETINGIND			=4013;
		public const int SC_STARTUPCLAPPREQ			=4014;
		public const int SC_TERMINATECLAPPREQ		=4015;
		public const int SC_USERLOGOUTREQ			=4016;

		//クライアント->サーバ
		public const int CC_CLSLAPINITDATAREQ		=4101;
		/// <summary>
		/// The client-to-server codes sit in the 41xx range and are ints.
		/// </summary>
		public const int CC_STARTUPCLSLAPIND		=4107;
		public const int CC_WATCHAPPRSP				=4108;
		public const int CC_TERMINATECLSLAPRSP		=4111;

		//LLからのイベント
		public const int CL_CONTROLDATAIND			=3004;
		/// <summary>
		/// These two event codes use the 30xx range, apart from every other block.
		/// </summary>
		public const int CL_CONNECTIONSTATUSIND		=3005;

		//クライアントApからの要求
		public const uint CC_CLSLAPINITDATARSP		=5001;
		/// <summary>
		/// This block is declared uint, unlike the int blocks, so comparing it with an int code
		/// needs a cast. It reuses the CC_ prefix of the 41xx block with unrelated values.
		/// </summary>
		public const uint CC_MEETINGINFORSP			=5002;
		public const uint CC_MEETINGINFOIND			=5003;
		public const uint CC_STATUSRSP				=5004;
		public const uint CC_STATUSIND				=5005;
		public const uint CC_USERLISTRSP			=5006;
		public const uint CC_SLAPINFORSP			=5007;
		public const uint CC_USERLISTIND			=5008;
		public const uint CC_USERLOGININD			=5009;
		public const uint CC_USERLOGOUTIND			=5010;
		public const uint CC_WATCHAPPREQ			=5011;
		public const uint CC_TERMINATECLSLAPREQ		=5012;
		public const uint CC_SVAPDOWNIND			=5013;
		public const uint CC_APLISTIND				=5014;
		public const uint CC_APHANDLEIND			=5015;
		public const uint CC_SPECIFIEDAPSTARTREQ	=5016;
		public const uint CC_APSTARTTIMEOUT			=5017;

		//サーバ→SVAP
		public const int SS_QUECATCHUPREQ = 1001; 
		/// <summary>
		/// The SS_ codes from 1001 to 1012 share the prefix with the 20xx blocks below, so the
		/// number, not the prefix, tells the ranges apart.
		/// </summary>
		public const int SS_OVWCATCHUPREQ = 1002; 
		public const int SS_GETCATCHUPREQ = 1003; 

		public const int SS_PUTDATAREQ = 1004; 
		public const int SS_GETDATAREQ = 1005; 
		public const int SS_DELDATAREQ = 1006; 
		public const int SS_CLOSEMEETINGREQ = 1007; 

		public const int SS_SVSLAPINITDATAREQ = 1008; 
		public const int SS_STARTUPSVSLAPIND = 1009; 
		public const int SS_TERMINATESVSLAPRSP = 1010; 
		public const int SS_STARTUPSVAPREQ = 1011; 
		public const int SS_WATCHSTATUSRSP = 1012; 
		//サーバ→クライアント

		public const int SC_APPLISTREQ = 1101; 
		/// <summary>
		/// SC_CLOSEMEETINGREQ (1106) is distinct from SC_CLOSEMEETINGIND (4013) in the 40xx block.
		/// </summary>
		public const int SC_MEETINGINFOREQ = 1102; 
		public const int SC_USERLISTREQ = 1103; 
		public const int SC_STATUSREQ = 1104; 
		public const int SC_USERLEAVEIND = 1105; 
		public const int SC_CLOSEMEETINGREQ = 1106; 
		public const int SC_WATCHSTATUSRSP = 1107; 
		
		//クライアント→サーバ
		public const int SC_CLSLAPDOWNIND = 1108; 
		public const int SC_CLSLAPRESTARTIND = 1109; 
		public const int SC_MULTICASTIND = 1110;

		//ClSLAP・SVAP共通
		public const int SC_STARTUPSVAPREQ = 1111; 
		public const int SC_TERMINATESVAPREQ = 1112;
		public const int SC_APALLSTARTCOMPLETION = 1113;  
		
		//SVAP→サーバ
		public const int SS_SVSLAPINITDATARSP = 2000; 
		/// <summary>
		/// This block starts at 2000, while the blocks after it start at 2101 and 2201.
		/// </summary>
		public const int SS_TERMINATESVSLAPREQ = 2001; 
		public const int SS_WATCHSTATUSREQ = 2002; 
		public const int SS_USERLOGININD = 2003; 
		public const int SS_USERLOGOUTIND = 2004; 
		public const int SS_CLSLAPDOWNIND = 2005; 
		public const int SS_CLSLAPRESTARTIND = 2006;
		public const int SS_GETDATARSP=2007;
		
		//SVAP→クライアント
		public const int SS_ADDUSERIND = 2101; 
		public const int SS_CLOSEMEETINGIND = 2102; 
		public const int SS_APPDOWNIND = 2103;
		
		
		public const int SS_ADDCONTENTIND = 2201;
		public const int SS_GETCATCHUPRSP=2202;
	
		/// <summary>
		/// These are key names, and DATAREQ_MEMDB_MEMORY and DATAREQ_MEMDB_DB are the two values
		/// defined for the MemDB key.
		/// </summary>
		public const string FLD_DATAREQ_MEMDB	="MemDB";
		public const string FLD_DATAREQ_SLAPID	="SLAPID";
		public const string FLD_DATAREQ_CONTENTSID=	"ContentsID";
		public const string FLD_DATAREQ_DATAID	="DataID";
		public const string FLD_DATAREQ_DATA	="Data";
		public const string FLD_DATAREQ_SERVERCAPACITY = "ServerCapacity";		

		public const string DATAREQ_MEMDB_MEMORY	="Memory";
		public const string DATAREQ_MEMDB_DB		="DB";

		/// <summary>
		/// These content identifiers run from "00001" to "00008".
		/// </summary>
		public const string CONTSID_MEETINGINFO	="00001";
		public const string CONTSID_MEETINGSTATUS="00002";
		public const string CONTSID_MODERATOR		="00003";
		public const string CONTSID_USER			="00004";
		public const string CONTSID_SPEAKER		="00005";
		public const string CONTSID_PARTICIPATION	="00006";
		public const string CONTSID_SLAPINFO		="00007";
		public const string CONTSID_SKININFO		="00008";

		/// <summary>
		/// These reuse "00001" to "00003", which are also CONTSID_MEETINGINFO to CONTSID_MODERATOR,
		/// so the text alone does not identify which set is meant.
		/// </summary>
		public const string CONTSID_CATCHUPFLAG	="00001";
		public const string CONTSID_CATCHUPDATA = "00002";
		public const string CONTSID_CONTENTSDATA = "00003";

		public const uint MCU_CLOSECONNECTION_TIMEOUT = 5000;

		public const int RTCLOG_DEFAULT_LOGLEVEL	= 4;
		public const int RTCLOG_DEFAULT_LOGBACKHOUR	= 0;
		/// <summary>
		/// The size limit of 10000000 is a hundred times the line limit of 100000.
		/// </summary>
		public const int RTCLOG_DEFAULT_LOGSIZEMAX	= 10000000;
		public const int RTCLOG_DEFAULT_LOGLINEMAX	= 100000;
		public const bool RTCLOG_DEFAULT_LOGFILEMODE= true;
		
		//キューの最大サイズ
		public const int RTCLOG_DEFAULT_LOGQUEUESIZE=1000000;
		
		//コンソール出力文字列格納用キューの最大サイズ
		public const int RTCLOG_DEFAULT_LOGRETRYMAX = 1024 * 100;
	

		/// <summary>
		/// A retry count of 0 goes together with retries being switched off by default.
		/// </summary>
		public const int MCU_DEFAULT_RETRYCNT = 0;
		public const bool MCU_DEFAULT_ISRETRY = false;
		public const uint SLAP_DEFAULT_BOOTTIMEOUT = 60000;
        public const uint MCU_DEFAULT_TIMEOUT   = 50000;
        /// <summary>
        /// The protocol default is uint like the timeouts, 0x0001.
        /// </summary>
        public const uint MCU_DEFAULT_PROTOCOL  = 0x0001;
        


		public const int LOGIN_TIMEOUT = 1000;
    }
}
