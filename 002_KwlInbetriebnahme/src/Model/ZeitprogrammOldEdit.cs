/*
 * Edits one ZeitprogrammOldTag through a single selected element, using entries 0 to 3 of its
 * Segment array. SelectedElementType picks a segment's start time, end time or Luftstufe, and
 * SelectedTime, SelectedTimeString and SelectedParameterState read that element live from Tag.
 * Setting SelectedTime or SelectedParameterState only parks a value in a backing field, which
 * SetzeZeitImZeitprogramm or SetzeLuftstufeImZeitprogramm then writes into the segment. Times are
 * counts of 15-minute steps shown as hh:mm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ZeitprogrammOldEdit : INotifyPropertyChanged
    {                
        /// <summary>
        /// Choice list for the Luftstufe picker; it stays null until one of the Fill methods
        /// assigns a new list. Keys are numbers as text, which SetzeLuftstufeImZeitprogramm parses
        /// back to a byte.
        /// </summary>
        public List<ParameterValueState> ParameterStates
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the picker's choice. Choosing an element starts it at the entry the picker shows.
        /// Only SetzeLuftstufeImZeitprogramm reads it.
        /// </summary>
        private ParameterValueState _selectedParameterState;                

        public ParameterValueState SelectedParameterState
        {
            // Recomputed on every read from the selected segment's Luftstufe, ignoring the value
            // last set. Start and end time elements match no case and return the fresh empty
            // state, whose Key is null.
            get
            {
                ParameterValueState state = new ParameterValueState();
                switch (SelectedElementType)
                {
                    case ZpOldSelectedElementType.LuftstufeSeg1:
                        // Reading ParameterStates here throws through FirstOrDefault if no Fill
                        // method has run yet. Fill the list before selecting a Luftstufe element.
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[0].Luftstufe.ToString());
                        break;
                    case ZpOldSelectedElementType.LuftstufeSeg2:
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[1].Luftstufe.ToString());
                        break;
                    case ZpOldSelectedElementType.LuftstufeSeg3:
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[2].Luftstufe.ToString());
                        break;
                    case ZpOldSelectedElementType.LuftstufeSeg4:
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[3].Luftstufe.ToString());
                        break;
                }
                return state;
            }
            // Only stores the choice; the getter keeps reporting the segment's current Luftstufe
            // until SetzeLuftstufeImZeitprogramm writes it.
            set => _selectedParameterState = value;
        }

        /// <summary>
        /// Writes the picker's choice into the selected segment, or the shown entry if nothing was
        /// chosen. If the stored mode has no entry in the list, that choice is null and reading its
        /// Key throws. A Key that is not a number leaves the segment unchanged, and so does a
        /// time element type.
        /// </summary>
        public void SetzeLuftstufeImZeitprogramm()
        {
            int stufe = 0;
            if (int.TryParse(_selectedParameterState.Key, out stufe))
            {
                switch (SelectedElementType)
                {
                    case ZpOldSelectedElementType.LuftstufeSeg1:
                        // The cast keeps the low byte; the keys built by the Fill methods run from
                        // 0 to 11 and pass unchanged.
                        Tag.Segment[0].Luftstufe = (byte)stufe;
                        break;
                    case ZpOldSelectedElementType.LuftstufeSeg2:
                        Tag.Segment[1].Luftstufe = (byte)stufe;
                        break;
                    case ZpOldSelectedElementType.LuftstufeSeg3:
                        Tag.Segment[2].Luftstufe = (byte)stufe;
                        break;
                    case ZpOldSelectedElementType.LuftstufeSeg4:
                        Tag.Segment[3].Luftstufe = (byte)stufe;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writing this field directly skips the Tag change notification that the property setter
        /// raises.
        /// </summary>
        protected ZeitprogrammOldTag _tag;

        public ZeitprogrammOldTag Tag
        {
            get => _tag;
            // Replacing Tag leaves _selectedTime and _selectedParameterState as they were. Set
            // SelectedElementType again so the editors start from the new segments.
            set
            {
                _tag = value;
                InvokePropertyChanged("Tag");
            }
        }

        /// <summary>
        /// Seven flags allocated by the constructor, all false at start.
        /// </summary>
        public bool[] AuswahlTage
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor does not allocate this array, so it is null until a caller assigns one.
        /// </summary>
        public bool[] AuswahlTargetTage
        {
            get;
            set;
        }

        private ZpOldSelectedElementType _selectedElementType;

        /// <summary>
        /// Choosing an element starts the time and mode editors at the value they show, so OK
        /// without a change keeps that value.
        /// </summary>
        public ZpOldSelectedElementType SelectedElementType
        {
            get => _selectedElementType;
            set
            {
                // The field must change before the getters run, because they switch on
                // SelectedElementType. Otherwise they would seed the caches from the previous
                // element.
                _selectedElementType = value;
                // For a Luftstufe element, SelectedTime falls to its default branch and caches
                // 00:00. For a time element, the parameter cache becomes an empty state with a
                // null Key.
                _selectedTime = SelectedTime;
                _selectedParameterState = SelectedParameterState;
            }
        }
        
        public string SelectedTimeString 
        { 
            get
            {
                // Start and end elements each have text from their segment, while a Luftstufe
                // element gets the empty string.
                switch (SelectedElementType)
                {
                    case ZpOldSelectedElementType.StartZeitSeg1:
                        return Tag.Segment[0].StartZeitString;
                    case ZpOldSelectedElementType.StartZeitSeg2:
                        return Tag.Segment[1].StartZeitString;
                    case ZpOldSelectedElementType.StartZeitSeg3:
                        return Tag.Segment[2].StartZeitString;
                    case ZpOldSelectedElementType.StartZeitSeg4:
                        return Tag.Segment[3].StartZeitString;
                    case ZpOldSelectedElementType.EndZeitSeg1:
                        return Tag.Segment[0].EndZeitString;
                    case ZpOldSelectedElementType.EndZeitSeg2:
                        return Tag.Segment[1].EndZeitString;
                    case ZpOldSelectedElementType.EndZeitSeg3:
                        return Tag.Segment[2].EndZeitString;
                    case ZpOldSelectedElementType.EndZeitSeg4:
                        return Tag.Segment[3].EndZeitString;
                    default:
                        return "";
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// Holds the time picked in the editor. Only SetzeZeitImZeitprogramm reads it, and the
        /// SelectedElementType setter reseeds it.
        /// </summary>
        protected TimeSpan _selectedTime;
        public TimeSpan SelectedTime 
        { 
            get
            {
                // A Luftstufe element leaves time at 0, so the result is 00:00.
                int time = 0;
                switch (SelectedElementType)
                {
                    case ZpOldSelectedElementType.StartZeitSeg1:
                        time = Tag.Segment[0].StartZeit;
                        break;
                    case ZpOldSelectedElementType.StartZeitSeg2:
                        time = Tag.Segment[1].StartZeit;
                        break;
                    case ZpOldSelectedElementType.StartZeitSeg3:
                        time = Tag.Segment[2].StartZeit;
                        break;
                    case ZpOldSelectedElementType.StartZeitSeg4:
                        time = Tag.Segment[3].StartZeit;
                        break;
                    // End times use the same 15-minute step count as start times and follow the
                    // same conversion below.
                    case ZpOldSelectedElementType.EndZeitSeg1:
                        time = Tag.Segment[0].EndZeit;
                        break;
                    case ZpOldSelectedElementType.EndZeitSeg2:
                        time = Tag.Segment[1].EndZeit;
                        break;
                    case ZpOldSelectedElementType.EndZeitSeg3:
                        time = Tag.Segment[2].EndZeit;
                        break;
                    case ZpOldSelectedElementType.EndZeitSeg4:
                        time = Tag.Segment[3].EndZeit;
                        break;                    
                    default:
                        break;
                }
                // Step count to minutes; for example, StartZeit 24 gives 360 minutes, 06:00, and
                // EndZeit 96 gives 1440.
                time *= 15;
                // 1440 minutes would form a one-day TimeSpan whose Hours is 0, and writing that
                // back would store step 0. 23:59 stays inside the day and maps back to 96.
                if(time == 1440)
                    time = 1439;
                int std = time / 60;
                int min = time % 60;
                // Step counts above 96 produce hours above 23; TimeSpan carries them into days.
                return new TimeSpan(std, min, 0);
            }
            set
            {
                // Only parks the edited time; the getter still shows the segment's stored value
                // until SetzeZeitImZeitprogramm runs.
                _selectedTime = value;
            }
        }

        /// <summary>
        /// Writes the parked time as a step count, minutes since midnight divided by 15 and
        /// truncated. For example, 17:50 gives 1070 minutes and then 71 steps, which reads back as
        /// 17:45. A Luftstufe element matches no case and changes nothing.
        /// </summary>
        public void SetzeZeitImZeitprogramm()
        {
            // Hours and Minutes drop whole days, so a span of a day or more wraps before
            // conversion.
            int stunden = _selectedTime.Hours;
            int minuten = _selectedTime.Minutes;
            minuten += stunden * 60;
            // 23:59 stands for step 96; without this, 1439 / 15 would store 95.
            if (minuten == 1439)
                minuten = 1440;
            minuten /= 15;
            // For a non-negative span the largest result is 96, so the cast keeps the value.
            byte timeblock = (byte)minuten;
            switch (SelectedElementType)
            {
                case ZpOldSelectedElementType.StartZeitSeg1:
                    Tag.Segment[0].StartZeit = timeblock;
                    break;
                case ZpOldSelectedElementType.StartZeitSeg2:
                    Tag.Segment[1].StartZeit = timeblock;
                    break;
                case ZpOldSelectedElementType.StartZeitSeg3:
                    Tag.Segment[2].StartZeit = timeblock;
                    break;
                case ZpOldSelectedElementType.StartZeitSeg4:
                    Tag.Segment[3].StartZeit = timeblock;
                    break;
                // The same converted step count goes to EndZeit, so start and end times round the
                // same way.
                case ZpOldSelectedElementType.EndZeitSeg1:
                    Tag.Segment[0].EndZeit = timeblock;
                    break;
                case ZpOldSelectedElementType.EndZeitSeg2:
                    Tag.Segment[1].EndZeit = timeblock;
                    break;
                case ZpOldSelectedElementType.EndZeitSeg3:
                    Tag.Segment[2].EndZeit = timeblock;
                    break;
                case ZpOldSelectedElementType.EndZeitSeg4:
                    Tag.Segment[3].EndZeit = timeblock;
                    break;
                default:
                    break;
            }
        }

        public ZeitprogrammOldEdit()
        {
            // Tag must exist first, because the SelectedElementType setter reads Tag.Segment
            // through SelectedTime.
            Tag = new ZeitprogrammOldTag();            
            AuswahlTage = new bool[7];
            // A start time element keeps the setter's Luftstufe lookup away from ParameterStates,
            // which is still null here.
            SelectedElementType = ZpOldSelectedElementType.StartZeitSeg1;
        }

        /// <summary>
        /// Builds a nine-entry list with keys 0 to 4 and 8 to 11, each shown with the text of the
        /// resource of the same name. A segment whose Luftstufe is 5, 6 or 7 finds no entry.
        /// </summary>
        public void FillVentStepSelectionWithoutZone()
        {
            // A new list replaces the old one, and a cached _selectedParameterState is not
            // refreshed, so select the element again after refilling.
            ParameterStates = new List<ParameterValueState>();

            ParameterValueState parameterStateAus = new ParameterValueState();
            // Value is null if the resource is missing or is not a string, because of
            // TryFindResource and the as cast.
            parameterStateAus.Value = App.Instance.TryFindResource("Aus") as string;
            parameterStateAus.Key = "0";
            ParameterStates.Add(parameterStateAus);

            ParameterValueState parameterStateFs = new ParameterValueState();
            parameterStateFs.Value = App.Instance.TryFindResource("Feuchteschutz") as string;
            parameterStateFs.Key = "1";
            ParameterStates.Add(parameterStateFs);


            ParameterValueState parameterStateReduziert = new ParameterValueState();
            parameterStateReduziert.Value = App.Instance.TryFindResource("Reduziert") as string;
            parameterStateReduziert.Key = "2";
            ParameterStates.Add(parameterStateReduziert);

            ParameterValueState parameterStateNenn = new ParameterValueState();
            parameterStateNenn.Value = App.Instance.TryFindResource("Nenn") as string;
            parameterStateNenn.Key = "3";
            ParameterStates.Add(parameterStateNenn);

            ParameterValueState parameterStateIntensiv = new ParameterValueState();
            parameterStateIntensiv.Value = App.Instance.TryFindResource("Intensiv") as string;
            parameterStateIntensiv.Key = "4";
            ParameterStates.Add(parameterStateIntensiv);

            // Keys 5 to 7 are left out, so the numbering jumps from 4 to 8.
            ParameterValueState parameterStateNachtkuehlung = new ParameterValueState();
            parameterStateNachtkuehlung.Value = App.Instance.TryFindResource("Nachtkuehlung") as string;
            parameterStateNachtkuehlung.Key = "8";
            ParameterStates.Add(parameterStateNachtkuehlung);

            ParameterValueState parameterStateSpuelbetrieb = new ParameterValueState();
            parameterStateSpuelbetrieb.Value = App.Instance.TryFindResource("Spuelbetrieb") as string;
            parameterStateSpuelbetrieb.Key = "9";
            ParameterStates.Add(parameterStateSpuelbetrieb);

            ParameterValueState parameterStateSensorbetrieb = new ParameterValueState();
            parameterStateSensorbetrieb.Value = App.Instance.TryFindResource("Sensorbetrieb") as string;
            parameterStateSensorbetrieb.Key = "10";
            ParameterStates.Add(parameterStateSensorbetrieb);

            ParameterValueState parameterStateBewegungsmelder = new ParameterValueState();
            parameterStateBewegungsmelder.Value = App.Instance.TryFindResource("Bewegungsmelder") as string;
            parameterStateBewegungsmelder.Key = "11";
            ParameterStates.Add(parameterStateBewegungsmelder);
        }

        /// <summary>
        /// Builds an eight-entry list with keys 0 to 7. Unlike the list built without zones, it has
        /// none of 8 to 11, so a segment whose Luftstufe is 8 to 11 finds no entry here.
        /// </summary>
        public void FillVentStepSelectionWithZone()
        {
            ParameterStates = new List<ParameterValueState>();

            ParameterValueState parameterStateAus = new ParameterValueState();
            parameterStateAus.Value = App.Instance.TryFindResource("Aus") as string;
            parameterStateAus.Key = "0";
            ParameterStates.Add(parameterStateAus);

            ParameterValueState parameterStateFs = new ParameterValueState();
            parameterStateFs.Value = App.Instance.TryFindResource("Feuchteschutz") as string;
            parameterStateFs.Key = "1";
            ParameterStates.Add(parameterStateFs);


            ParameterValueState parameterStateReduziert = new ParameterValueState();
            parameterStateReduziert.Value = App.Instance.TryFindResource("Reduziert") as string;
            parameterStateReduziert.Key = "2";
            ParameterStates.Add(parameterStateReduziert);

            ParameterValueState parameterStateNenn = new ParameterValueState();
            parameterStateNenn.Value = App.Instance.TryFindResource("Nenn") as string;
            parameterStateNenn.Key = "3";
            ParameterStates.Add(parameterStateNenn);

            ParameterValueState parameterStateIntensiv = new ParameterValueState();
            parameterStateIntensiv.Value = App.Instance.TryFindResource("Intensiv") as string;
            parameterStateIntensiv.Key = "4";
            ParameterStates.Add(parameterStateIntensiv);

            // Keys 5, 6 and 7 use the resources Zone1, Zone2 and ZoneSensor.
            ParameterValueState parameterStateZone1 = new ParameterValueState();
            parameterStateZone1.Value = App.Instance.TryFindResource("Zone1") as string;
            parameterStateZone1.Key = "5";
            ParameterStates.Add(parameterStateZone1);

            ParameterValueState parameterStateZone2 = new ParameterValueState();
            parameterStateZone2.Value = App.Instance.TryFindResource("Zone2") as string;
            parameterStateZone2.Key = "6";
            ParameterStates.Add(parameterStateZone2);

            ParameterValueState parameterStateZoneSensor = new ParameterValueState();
            parameterStateZoneSensor.Value = App.Instance.TryFindResource("ZoneSensor") as string;
            parameterStateZoneSensor.Key = "7";
            ParameterStates.Add(parameterStateZoneSensor);
        }

        private void InvokePropertyChanged (string propertyName)
        {
            // The delegate is copied to a local so that a concurrent unsubscribe cannot cause a
            // null reference between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler (this, new PropertyChangedEventArgs (propertyName));
            }
        }
        /// <summary>
        /// This class raises it only for Tag; segment edits raise the event on each segment object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
