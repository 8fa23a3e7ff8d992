using System;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// A range of port numbers, both ends included.
    /// </summary>
    public class UshortRange
    {
        private ushort _min;
        private ushort _max;

        public UshortRange(ushort min, ushort max)
        {
            _min = min;
            _max = max;
        }

        public ushort Min
        {
            get { return _min; }
        }

        public ushort Max
        {
            get { return _max; }
        }
    }
}
