/*
 * Holds a set of six ZeitProgrammNewSegment objects, which the constructor creates so that no
 * entry starts null. Replacing the whole array raises PropertyChanged for Segment, while changes
 * inside a segment raise only that segment's own event.
 */
using System;
using System.ComponentModel;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ZeitprogrammNewTag : INotifyPropertyChanged
    {
        protected ZeitProgrammNewSegment[] _segment;

        public ZeitProgrammNewSegment[] Segment
        {
            get => _segment;
            set
            {
                _segment = value;
                InvokePropertyChanged("Segment");
            }
        }

        public ZeitprogrammNewTag()
        {
            // Assigned through the property, so the notification fires here too, though no one can
            // have subscribed yet.
            Segment = new ZeitProgrammNewSegment[6];
            for (int i = 0; i < Segment.Length; i++)
                Segment[i] = new ZeitProgrammNewSegment();
        }
        public ZeitprogrammNewTag ShallowCopy()
        {
            // MemberwiseClone copies the array reference, so both objects share the same segments
            // and edits show in both. It also copies the PropertyChanged subscribers.
            return (ZeitprogrammNewTag)this.MemberwiseClone();
        }

        private void InvokePropertyChanged(string propertyName)
        {
            // The delegate is copied to a local so that a concurrent unsubscribe cannot leave a
            // null between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
