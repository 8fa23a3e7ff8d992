/*
 * Event arguments carrying a single byte array in the public field bySend.
 */
using System;
using PELSALIA.Rtc.GenericTableCS;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
	public class IMEndArgs : EventArgs
	{
		public IMEndArgs()
		{
		}
		public byte[]	bySend;
	}
}
