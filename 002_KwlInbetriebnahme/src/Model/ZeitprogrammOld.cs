/*
 * Models a nested schedule: a ZeitprogrammOld holds two ZeitprogrammOldJahreszeit entries of seven
 * ZeitprogrammOldTag entries each, and each of those holds six segments. A segment stores a start
 * slot, an end slot and a level number. The string properties turn the slots, which count quarter
 * hours, into HH:mm text, and turn the level into a localized resource string. Each segment setter
 * raises PropertyChanged for both the raw value and its dependent string property, so bound views
 * refresh the formatted text too.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace KwlInbetriebnahme.Model
{
    [Serializable()]
    public class ZeitProgrammOldSegment : INotifyPropertyChanged
    {
        protected byte _startZeit;
        protected byte _endZeit;
        protected byte _luftstufe;

        public byte StartZeit
        {
            get
            {
                return _startZeit;
            }
            set
            {
                _startZeit = value;
                InvokePropertyChanged("StartZeit");
                InvokePropertyChanged("StartZeitString");
            }
        }

        /// <summary>
        /// A slot counts 15 minutes: slot 34 gives 510 min, "08:30"; slot 96 gives 1440, shown as
        /// "23:59" instead of "24:00"; slot 100 gives 1500, "25:00".
        /// </summary>
        public string StartZeitString
        {
            get
            {
                uint t1_in_min = (uint)StartZeit * 15;
                if (t1_in_min == 1440) t1_in_min = 1439;
                return string.Format("{0:00}:{1:00}", t1_in_min / 60, t1_in_min % 60);
            }
        }

        public byte EndZeit
        {
            get
            {
                return _endZeit;
            }
            set
            {
                _endZeit = value;
                InvokePropertyChanged("EndZeit");
                InvokePropertyChanged("EndZeitString");
            }
        }

        public string EndZeitString
        {
            get
            {
                // Same quarter-hour conversion as StartZeitString.
                uint t1_in_min = (uint)EndZeit * 15;
                if (t1_in_min == 1440) t1_in_min = 1439;
                return string.Format("{0:00}:{1:00}", t1_in_min / 60, t1_in_min % 60);
            }
        }

        public byte Luftstufe
        {
            get
            {
                return _luftstufe;
            }
            set
            {
                _luftstufe = value;
                InvokePropertyChanged("Luftstufe");
                InvokePropertyChanged("LuftstufeString");
            }
        }

        public string LuftstufeString
        {
            get
            {
                // Values 0 to 7 map to resource keys; other values yield an empty string, and a
                // missing resource yields null.
                switch (Luftstufe)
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
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// MemberwiseClone copies the three byte fields, and the clone also keeps the same
        /// PropertyChanged subscribers.
        /// </summary>
        public ZeitProgrammOldSegment ShallowCopy()
        {
            return (ZeitProgrammOldSegment)this.MemberwiseClone();
        }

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

    [Serializable()]
    public class ZeitprogrammOldTag : INotifyPropertyChanged
    {
        protected ZeitProgrammOldSegment[] _segment;

        public ZeitProgrammOldSegment[] Segment
        {
            get
            {
                return _segment;
            }
            set
            {
                _segment = value;
                InvokePropertyChanged("Segment");
            }
        }

        public ZeitprogrammOldTag()
        {
            // Each day starts with six new segments whose fields are all zero.
            Segment = new ZeitProgrammOldSegment[6];
            for (int i = 0; i < Segment.Length; i++)
                Segment[i] = new ZeitProgrammOldSegment();
        }

        /// <summary>
        /// The clone shares the same Segment array, so editing a segment through either copy
        /// changes both.
        /// </summary>
        public ZeitprogrammOldTag ShallowCopy()
        {
            return (ZeitprogrammOldTag)this.MemberwiseClone();
        }

        private void InvokePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }


    public class ZeitprogrammOldJahreszeit
    {
        public ZeitprogrammOldTag[] Tag;

        public ZeitprogrammOldJahreszeit()
        {
            Tag = new ZeitprogrammOldTag[7];
            for (int i = 0; i < Tag.Length; i++)
                Tag[i] = new ZeitprogrammOldTag();
        }
    }
    
    public class ZeitprogrammOld
    {
        public ZeitprogrammOldJahreszeit[] Jahreszeit;

        public ZeitprogrammOld()
        {
            // Two entries of seven days with six segments each, so a new instance holds 84
            // segments.
            Jahreszeit = new ZeitprogrammOldJahreszeit[2];
            for (int i = 0; i < Jahreszeit.Length; i++)
                Jahreszeit[i] = new ZeitprogrammOldJahreszeit();
        }
    }
}
