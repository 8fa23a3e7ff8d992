/*
 * Adapts an IVideoClientSettings object to IVideoSettings, passing most properties straight
 * through. The listen port is held here as two separate ushort bounds and pushed to the wrapped
 * settings as one UshortRange, so the order in which the bounds are set decides when the wrapped
 * value changes.
 */
using System;
using System.Net;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// VideoClient.Settings のラッパークラス
    /// </summary>
    public class VideoClientWrapper : IVideoSettings
    {
        /// <summary>
        /// Every pass-through property reads and writes this object directly, keeping no value of
        /// its own.
        /// </summary>
        private IVideoClientSettings _iVideoClientSettings;

        /// <summary>
        /// Both bounds start at 0, and while the maximum is 0 no range is pushed.
        /// </summary>
        private ushort _listenPortMin;
        private ushort _listenPortMax;

        public VideoClientWrapper(IVideoClientSettings iVideoClientSettings)
        {
            _iVideoClientSettings = iVideoClientSettings;
        }

        #region IVideoSettings メンバ

        public byte Tos
        {
            get
            {
                return _iVideoClientSettings.Tos;
            }
            set
            {
                _iVideoClientSettings.Tos = value;
            }
        }

        public Guid CaptureDeviceGuid
        {
            get
            {
                return _iVideoClientSettings.CaptureDeviceGuid;
            }
            set
            {
                _iVideoClientSettings.CaptureDeviceGuid = value;
            }
        }

        public IPAddress SenderNetworkDevice
        {
            get
            {
                return _iVideoClientSettings.SenderNetworkDevice;
            }
            set
            {
                _iVideoClientSettings.SenderNetworkDevice = value;
            }
        }

        public UshortRange SourcePort
        {
            get
            {
                return _iVideoClientSettings.SourcePort;
            }
            set
            {
                _iVideoClientSettings.SourcePort = value;
            }
        }

        /// <summary>
        /// The getter returns the locally held bound, not a value read back from the wrapped
        /// settings' ListenPort.
        /// </summary>
        public ushort ListenPortMax
        {
            get
            {
                return _listenPortMax;
            }
            set
            {
                _listenPortMax = value;
                // Setting Min to 5000 and then Max to 5010 pushes (5000, 5010) only on the second
                // call. Setting Max back to 0 leaves the last pushed range in place.
                if (_listenPortMax != 0)
                {
                    _iVideoClientSettings.ListenPort = new UshortRange(_listenPortMin, _listenPortMax);
                }
            }
        }

        public ushort ListenPortMin
        {
            get
            {
                return _listenPortMin;
            }
            set
            {
                _listenPortMin = value;
                // The check is on the stored maximum, not the new minimum, so a minimum set first
                // is only stored until a nonzero maximum exists.
                if (_listenPortMax != 0)
                {
                    _iVideoClientSettings.ListenPort = new UshortRange(_listenPortMin, _listenPortMax);
                }
            }
        }
		#endregion
    }
}
