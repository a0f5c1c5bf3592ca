/*
 * One schedule segment, holding a start time as a count of 15-minute steps and a mode number, each
 * with a derived display string. Setting either byte raises PropertyChanged for the byte and for
 * its string, so bound labels update together. ZpModusString maps mode numbers 0 to 11 to text
 * looked up through App.Instance resources. It returns an empty string for any other number.
 */
using System;
using System.ComponentModel;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ZeitProgrammNewSegment : INotifyPropertyChanged
    {
        /// <summary>
        /// Count of 15-minute steps from midnight; 96 steps make 1440 minutes, a full 24 hours.
        /// </summary>
        protected byte _startZeit;

        protected byte _ZpModus;

        public byte StartZeit
        {
            get => _startZeit;
            set
            {
                _startZeit = value;
                InvokePropertyChanged("StartZeit");
                // Raised as well because StartZeitString is computed from StartZeit and has no
                // setter that could announce a change.
                InvokePropertyChanged("StartZeitString");
            }
        }

        public string StartZeitString
        {
            get
            {
                // Example: 34 steps give 510 minutes, shown as 08:30. Only 96 is remapped; 100
                // steps would show as 25:00.
                uint mins = (uint)(StartZeit * 15);
                // 1440 minutes would print as 24:00; it is shown as 23:59 instead, the same form
                // SelectedTime in the edit classes uses.
                if (mins == 1440)
                    mins = 1439;
                return string.Format("{0:00}:{1:00}", mins / 60, mins % 60);
            }
        }

        public byte ZpModus
        {
            get => _ZpModus;
            set
            {
                _ZpModus = value;
                InvokePropertyChanged("ZpModus");
                // ZpModusString is derived from ZpModus, so bindings to the text need this second
                // notification.
                InvokePropertyChanged("ZpModusString");
            }
        }

        public string ZpModusString
        {
            get
            {
                // TryFindResource yields null for a missing key, and the as cast yields null for a
                // resource that is not a string, so a known number can still return null. An
                // unknown number returns the empty string.
                switch (ZpModus)
                {
                    case 0:
                        return App.Instance.TryFindResource("Aus") as string;
                    case 1:
                        return App.Instance.TryFindResource("Feuchteschutz") as string;
                    case 2:
                        return App.Instance.TryFindResource("Reduziert") as string;
                    case 3:
                        return App.Instance.TryFindResource("Nenn") as string;
                    case 4:
                        return App.Instance.TryFindResource("Intensiv") as string;
                    case 5:
                        return App.Instance.TryFindResource("Zone1") as string;
                    case 6:
                        return App.Instance.TryFindResource("Zone2") as string;
                    case 7:
                        return App.Instance.TryFindResource("ZoneSensor") as string;
                    case 8:
                        return App.Instance.TryFindResource("Nachtkuehlung") as string;
                    case 9:
                        return App.Instance.TryFindResource("Spuelbetrieb") as string;
                    case 10:
                        return App.Instance.TryFindResource("Sensorbetrieb") as string;
                    case 11:
                        return App.Instance.TryFindResource("Bewegungsmelder") as string;
                    default:
                        return "";
                }
            }            
        }

        /// <summary>
        /// MemberwiseClone copies both bytes, so later edits to the copy leave the original
        /// unchanged. It also copies the PropertyChanged delegate, so the copy notifies the same
        /// subscribers.
        /// </summary>
        public ZeitProgrammNewSegment ShallowCopy()
        {
            return (ZeitProgrammNewSegment)this.MemberwiseClone();
        }

        /// <summary>
        /// The delegate is copied to a local so that a concurrent unsubscribe between the check and
        /// the call cannot cause a null reference.
        /// </summary>
        private void InvokePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
