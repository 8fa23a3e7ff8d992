/*
 * Carries horizontal and vertical scrollbar visibility flags as event data, fixed at construction
 * and exposed read-only.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    internal class ScrollbarStyleChangedEventArgs : EventArgs
    {
        private bool _vScroll;

        public bool VScroll
        {
            get { return _vScroll; }
        }

        private bool _hScroll;

        public bool HScroll
        {
            get { return _hScroll; }
        }

        internal ScrollbarStyleChangedEventArgs(bool hScroll, bool vScroll)
        {
            // The constructor takes the horizontal flag first, then the vertical one.
            _hScroll = hScroll;
            _vScroll = vScroll;
        }
    }
}
