/*
 * Holds a device schedule of two programs, each with seven days of six segments, where every
 * segment is a start-time byte followed by a mode byte. ReadFromDevice unpacks parameter 549 into
 * ZeitprogrammDaten. The views pick days through ParameterStatesSelection, and
 * ZeitprogrammAktuellerTag and the AktuellesSegment properties read the first picked day of the
 * program that Identifier chooses. WriteToDevice reads parameter 549 again, replaces only the days
 * flagged in StoreZp for that program, and writes the whole block back.
 * CreateGraphDataFromSchedule turns one day into six four-point outlines, each with its own
 * display style, for a plot.
 */
using HERMES.Editor.Framework.Data.Value;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZD.Common;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// These are None, six values matching the six segments of a day, and the whole day, then
    /// the start time and the mode of each segment as the edit views select them.
    /// </summary>
    public enum ZpNewSelectedElementType
    {
        /// <summary>
        /// The numbering is implicit. Segments 1 to 6 are 1 to 6, ZpNewDay is 7, StartZeitSeg1 to 6
        /// are 8 to 13 and ZpModusSeg1 to 6 are 14 to 19, so inserting a member shifts every later
        /// value.
        /// </summary>
        ZpNewNone = 0,
        ZpNewSegment1,
        ZpNewSegment2,
        ZpNewSegment3,
        ZpNewSegment4,
        ZpNewSegment5,
        ZpNewSegment6,
        ZpNewDay,
        StartZeitSeg1,
        StartZeitSeg2,
        StartZeitSeg3,
        StartZeitSeg4,
        StartZeitSeg5,
        StartZeitSeg6,
        ZpModusSeg1,
        ZpModusSeg2,
        ZpModusSeg3,
        ZpModusSeg4,
        ZpModusSeg5,
        ZpModusSeg6
    }

    /// <summary>
    /// Values run 0 to 7 in declaration order. ViewState starts at ZP_VIEW_STATE_DAY_SELECTION, and
    /// ClearSelection sets it back to that value.
    /// </summary>
    public enum ZpViewState_e
    {
        // Day selection screen
        ZP_VIEW_STATE_DAY_SELECTION = 0,

        // Segment list screen
        ZP_VIEW_STATE_SEGMENT_LIST,

        // Segment View Screen
        ZP_VIEW_STATE_SEGMENT_DETAIL,

        // Values of the selected day(s)
        ZP_VIEW_STATE_EDIT_VALUES,

        // One value of a segment
        ZP_VIEW_STATE_EDIT_SINGLE_VALUE,

        // Plot of a day
        ZP_VIEW_STATE_SHOW_PLOT,

        // Day to copy from
        ZP_VIEW_STATE_SOURCE_DAY_SELECTION,

        // Days to copy to
        ZP_VIEW_STATE_TARGET_DAY_SELECTION
    }

    /// <summary>
    /// CreateGraphDataFromSchedule picks a style from a segment's ZpModus. Modes 5 to 11 map in
    /// order onto Zone1 to Bewegungsmelder, so the style value is the mode minus 4 (mode 8 gives
    /// ZpDisplayStyleNachtkuehlung = 4). Mode 0 and every other mode give Normal.
    /// </summary>
    public enum ZpNewDisplayStyle
    {
        ZpDisplayStyleNormal = 0,
        ZpDisplayStyleZone1,
        ZpDisplayStyleZone2,
        ZpDisplayStyleZoneSensor,
        ZpDisplayStyleNachtkuehlung,
        ZpDisplayStyleSpuelbetrieb,
        ZpDisplayStyleSensor,
        ZpDisplayStyleBewegungsmelder,
    }

    /// <summary>
    /// Each instance keeps one full schedule (ZeitprogrammDaten), the day selection, and the edited
    /// day (StoreZp) together with the plot data derived from one day.
    /// </summary>
    [Serializable]
    public class ParameterScheduleNewEdit : EditableParameterBase
    {
        /// <summary>
        /// Both fields start at the first value of their enum.
        /// </summary>
        public ZpNewSelectedElementType ZpElemtenType = ZpNewSelectedElementType.ZpNewNone;
        public ZpViewState_e ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;

        /// <summary>
        /// Holds four points per segment and is allocated in the constructor. Every
        /// CreateGraphDataFromSchedule call replaces these arrays with new ones rather than editing
        /// the old ones.
        /// </summary>
        public MultiDataValue[] ZpGraphDataSeg1 { get; set; }

        public MultiDataValue[] ZpGraphDataSeg2 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg3 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg4 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg5 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg6 { get; set; }

        /// <summary>
        /// Each style is set from its segment's ZpModus by CreateGraphDataFromSchedule, using the
        /// mapping described at ZpNewDisplayStyle.
        /// </summary>
        public ZpNewDisplayStyle ZpGraphDataSeg1Style { get; set; }
        public ZpNewDisplayStyle ZpGraphDataSeg2Style { get; set; }
        public ZpNewDisplayStyle ZpGraphDataSeg3Style { get; set; }
        public ZpNewDisplayStyle ZpGraphDataSeg4Style { get; set; }
        public ZpNewDisplayStyle ZpGraphDataSeg5Style { get; set; }
        public ZpNewDisplayStyle ZpGraphDataSeg6Style { get; set; }

        /// <summary>
        /// Indexed as ZpType[program].Tag[day].Segment[0..5]. Program 0 fills from the first half
        /// of parameter 549 and program 1 from the second half. The constructor creates it, and
        /// ReadFromDevice writes into it without replacing it.
        /// </summary>
        public ZeitprogrammNew ZeitprogrammDaten;

        /// <summary>
        /// Supplies the data for WriteToDevice: its AuswahlTage flags choose the target days, and
        /// its Tag gives the six segments copied into each of those days.
        /// </summary>
        public ZeitprogrammNewEdit StoreZp { get; set; }

        /// <summary>
        /// Each entry's Key is read as a day number in text form ("0" to "6"), and its Selected
        /// flag marks that day as picked. The day properties below all filter this list on every
        /// read.
        /// </summary>
        public List<ParameterValueStateSelection> ParameterStatesSelection { get; set; }
        private bool[] _auswahlTageBoolean;

        /// <summary>
        /// Returns the entry whose Key equals RawValue, or the default value when no Key matches.
        /// </summary>
        public ParameterValueStateSelection ActualState() => ParameterStatesSelection.FirstOrDefault(x => x.Key == RawValue);

        /// <summary>
        /// "Regelzeitprogramm" selects program 0 in both ZeitprogrammAktuellerTag and
        /// WriteToDevice; any other value selects program 1.
        /// </summary>
        public string Identifier { get; set; }

        public ZeitprogrammNewTag ZeitprogrammAktuellerTag
        {
            get
            {
                // Only the first selected entry counts. At least one entry must be selected,
                // because selected.Key is read without a check.
                ParameterValueStateSelection selected = ParameterStatesSelection.FirstOrDefault(x => x.Selected);
                uint index;
                // A Key that does not parse leaves index at 0, so such an entry reads day 0.
                uint.TryParse(selected.Key, out index);
                if (Identifier == "Regelzeitprogramm")
                    return ZeitprogrammDaten.ZpType[0].Tag[index];
                return ZeitprogrammDaten.ZpType[1].Tag[index];
            }
        }

        /// <summary>
        /// The result is rebuilt from the selected entries on each get. A Key "k" sets index k when
        /// k is 0 to 6, and keys outside that range are dropped.
        /// </summary>
        public bool[] AuswahlTageBoolean
        {
            get
            {
                bool[] selectedDays = new bool[7];
                List<ParameterValueStateSelection> selections = new List<ParameterValueStateSelection>();
                selections.AddRange(ParameterStatesSelection.Where(x => x.Selected));
                foreach (ParameterValueStateSelection selection in selections)
                {
                    int tag;
                    // A Key that fails to parse yields 0 and so marks day 0. Example: keys "1",
                    // "3" and "9" give true at positions 1 and 3 only.
                    int.TryParse(selection.Key, out tag);
                    if(tag < selectedDays.Length)
                        if(tag >= 0)
                        {
                            selectedDays[tag] = true;
                        }
                }
                return selectedDays;
            }
            set {
                _auswahlTageBoolean = value;
            }
        }

        /// <summary>
        /// Joins the selected days with commas, in list order rather than day order.
        /// </summary>
        public string AuswahlTage
        {
            get
            {
                string days = "";
                List<ParameterValueStateSelection> selections = new List<ParameterValueStateSelection>();
                selections.AddRange(ParameterStatesSelection.Where(x => x.Selected));
                // With more than three days selected, each day is written as its short resource
                // name. Three or fewer selected days are written as each entry's Value.
                if (selections.Count > 3)
                {
                    for (int i = 0; i < selections.Count; i++)
                    {
                        if (i != 0)
                            days += ",";
                        // Keys "0" to "6" map to "SonntagKurz" through "SamstagKurz". Any other
                        // key adds only its comma. A missing resource adds nothing, because the
                        // null string concatenates as empty.
                        switch (selections[i].Key)
                        {
                            case "0": days += App.Instance.TryFindResource("SonntagKurz") as string; break;
                            case "1": days += App.Instance.TryFindResource("MontagKurz") as string; break;
                            case "2": days += App.Instance.TryFindResource("DienstagKurz") as string; break;
                            case "3": days += App.Instance.TryFindResource("MittwochKurz") as string; break;
                            case "4": days += App.Instance.TryFindResource("DonnerstagKurz") as string; break;
                            case "5": days += App.Instance.TryFindResource("FreitagKurz") as string; break;
                            case "6": days += App.Instance.TryFindResource("SamstagKurz") as string; break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < selections.Count; i++)
                    {
                        if (i != 0)
                            days += ",";
                        days += selections[i].Value;
                    }
                }
                return days;
            }
        }
        /// <summary>
        /// Each get looks the key up in the application resources, and the result is null when the
        /// key is absent.
        /// </summary>
        public string Zone1Text { get => App.Instance.TryFindResource("Zone1") as string; }
        public string Zone2Text { get => App.Instance.TryFindResource("Zone2") as string; }
        public string LuftstufeText { get => App.Instance.TryFindResource("Lueftungsstufe") as string; }
        public string ZoneSensorText { get => App.Instance.TryFindResource("ZoneSensor") as string; }
        public string NachtkuehlungText { get => App.Instance.TryFindResource("Nachtkuehlung") as string; }
        public string SpuelbetriebText { get => App.Instance.TryFindResource("Spuelbetrieb") as string; }
        public string SensorbetriebText { get => App.Instance.TryFindResource("Sensorbetrieb") as string; }
        public string BewegungsmelderText { get => App.Instance.TryFindResource("Bewegungsmelder") as string; }
        public bool IsZonenbetrieb { get; set; }

        /// <summary>
        /// Every read goes through ZeitprogrammAktuellerTag, so it repeats the day lookup and needs
        /// at least one selected day.
        /// </summary>
        public ZeitProgrammNewSegment AktuellesSegment1 { get => ZeitprogrammAktuellerTag.Segment[0]; }
        public ZeitProgrammNewSegment AktuellesSegment2 { get => ZeitprogrammAktuellerTag.Segment[1]; }
        public ZeitProgrammNewSegment AktuellesSegment3 { get => ZeitprogrammAktuellerTag.Segment[2]; }
        public ZeitProgrammNewSegment AktuellesSegment4 { get => ZeitprogrammAktuellerTag.Segment[3]; }
        public ZeitProgrammNewSegment AktuellesSegment5 { get => ZeitprogrammAktuellerTag.Segment[4]; }
        public ZeitProgrammNewSegment AktuellesSegment6 { get => ZeitprogrammAktuellerTag.Segment[5]; }

        /// <summary>
        /// Fills both programs of ZeitprogrammDaten at once, whatever Identifier holds.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null)
                return;

            // The words come from the crawler; dev is only checked for null above.
            uint[] scheduleWords = crawler.ReadFromDevice<uint>(549);
            // Gives four bytes per word. BlockCopy lays the bytes out in the platform's memory
            // order, and WriteToDevice packs them back the same way.
            Byte[] scheduleBytes = new Byte[scheduleWords.Length * 4];
            Buffer.BlockCopy(scheduleWords, 0, scheduleBytes, 0, scheduleBytes.Length);
            // Each pass handles one segment as two bytes, start then mode, and the i++ at the end
            // skips the mode byte. With 168 bytes there are 12 bytes per day and 84 per program.
            // Byte 86 then gives segIndex 43 % 6 = 1, day (86 / 12) % 7 = 0 and zpIndex 86 / 84 =
            // 1: the second segment of day 0 in program 1.
            for (uint i = 0; i < scheduleBytes.Length; i++)
            {
                uint segIndex = (i / 2) % 6;
                uint index = (i / 12) % 7;
                uint zpIndex = (uint)((i) / (scheduleBytes.Length / 2));
                ZeitprogrammDaten.ZpType[zpIndex].Tag[index].Segment[segIndex].StartZeit = scheduleBytes[i];
                ZeitprogrammDaten.ZpType[zpIndex].Tag[index].Segment[segIndex].ZpModus = scheduleBytes[i + 1];
                i++;
            }
        }

        /// <summary>
        /// Writes by read-modify-write. Parameter 549 is reread, only the selected days of one
        /// program are changed, and the whole block is written back.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            // stage the data into the file format;
            ZeitprogrammNew writeFile = new ZeitprogrammNew();

            // Uses the same program choice as ZeitprogrammAktuellerTag.
            int index = 0;
            if (Identifier == "Regelzeitprogramm")
                index = 0;
            else
                index = 1;

            // Any exception, whether from this read, the indexing or the write, goes to the
            // caller.
            uint[] scheduleWords = dev.Parameters[549].ReadFromDevice<uint>();
            // Splits the words into bytes the same way ReadFromDevice does.
            Byte[] scheduleBytes = new Byte[scheduleWords.Length * 4];
            Buffer.BlockCopy(scheduleWords, 0, scheduleBytes, 0, scheduleBytes.Length);

            // fill the write file struct with the original data
            for (uint i = 0; i < scheduleBytes.Length; i++)
            {
                // Uses the layout of ReadFromDevice, so writeFile starts as a copy of what the
                // device currently holds, including the other program and all unselected days.
                uint segIndex = (i / 2) % 6;
                uint tagIndex = (i / 12) % 7;
                uint zpIndex = (uint)((i) / (scheduleBytes.Length / 2));
                writeFile.ZpType[zpIndex].Tag[tagIndex].Segment[segIndex].StartZeit = scheduleBytes[i];
                writeFile.ZpType[zpIndex].Tag[tagIndex].Segment[segIndex].ZpModus = scheduleBytes[i + 1];
                i++;
            }

            // The position in StoreZp.AuswahlTage is used directly as the day index, so flag 0
            // writes day 0. All six segments of every flagged day receive StoreZp.Tag's values, so
            // one edited day is copied to every selected day of program index.
            for (int i = 0; i < StoreZp.AuswahlTage.Length; i++)
            {
                if (StoreZp.AuswahlTage[i])
                {
                    for (int j = 0; j < 6; j++)
                    {
                        writeFile.ZpType[index].Tag[i].Segment[j].StartZeit = StoreZp.Tag.Segment[j].StartZeit;
                        writeFile.ZpType[index].Tag[i].Segment[j].ZpModus = StoreZp.Tag.Segment[j].ZpModus;
                    }
                }
            }

            // apply the modified values
            for (uint i = 0; i < scheduleBytes.Length; i++)
            {
                // Packs writeFile back using the layout it was unpacked with, so bytes for days
                // that were not flagged return unchanged.
                uint segIndex = (i / 2) % 6;
                uint tagIndex = (i / 12) % 7;
                uint zpIndex = (uint)((i) / (scheduleBytes.Length / 2));
                scheduleBytes[i] = writeFile.ZpType[zpIndex].Tag[tagIndex].Segment[segIndex].StartZeit;
                scheduleBytes[i + 1] = writeFile.ZpType[zpIndex].Tag[tagIndex].Segment[segIndex].ZpModus;
                i++;
            }
            // Copies the bytes over the words just read, so the device receives the full parameter
            // and not only the changed days.
            Buffer.BlockCopy(scheduleBytes, 0, scheduleWords, 0, scheduleBytes.Length);
            // Write the thing to the device
            dev.Parameters[549].WriteToDevice(scheduleWords);
        }

        /// <summary>
        /// Builds six outlines for the given day. Each outline has the points (start,0),
        /// (start,level), (end,level) and (end,0), where x is StartZeit*15 and 1440 (96 × 15)
        /// closes the day. After segment 1, a segment is drawn only when HasMore is true and its
        /// own StartZeit is nonzero. Hidden segments get eight zero values.
        /// </summary>
        public void CreateGraphDataFromSchedule(ZeitprogrammNewTag Tag)
        {
            // Example: StartZeit {0,24,0,68,0,0}, with ZpModus 1 for segment 1 and 6 for segment
            // 2. Segment 1 spans 0 to 360 at level 1. Segment 2 spans 360 to 1020 at level 3 with
            // style Zone2, skipping segment 3's zero start. Segment 3 stays zeroed, but HasMore is
            // still true, so segment 4 spans 1020 to 1440. Segments 5 and 6 stay zeroed.
            bool HasMore = false;

            ZpGraphDataSeg1 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg1.Length; i++)
                ZpGraphDataSeg1[i] = new MultiDataValue();

            // Mode 0 and the default share one case, so any mode outside 5 to 11 gives Normal.
            switch (Tag.Segment[0].ZpModus)
            {
                case 0:
                default:        ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleNormal; break;
                case 5:         ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleZone1; break;
                case 6:         ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleZone2; break;
                case 7:         ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleZoneSensor; break;
                case 8:         ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleNachtkuehlung; break;
                case 9:         ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleSpuelbetrieb; break;
                case 10:        ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleSensor; break;
                case 11:        ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleBewegungsmelder; break;
            }

            // Modes 5 to 11 all plot at a fixed height of 3. Any other mode uses its own number as
            // the height, so mode 2 plots at 2.
            if (Tag.Segment[0].ZpModus >= 5 && Tag.Segment[0].ZpModus <= 11)
            {
                ZpGraphDataSeg1[1].DependentValue = 3;
                ZpGraphDataSeg1[2].DependentValue = 3;
                
            }
            else
            {
                ZpGraphDataSeg1[1].DependentValue = Tag.Segment[0].ZpModus;
                ZpGraphDataSeg1[2].DependentValue = Tag.Segment[0].ZpModus;
            }

            // Points 0 and 3 sit on the axis, which closes the outline as a bar.
            ZpGraphDataSeg1[0].DependentValue = 0;
            ZpGraphDataSeg1[3].DependentValue = 0;

            // Segment 1 is always drawn; a StartZeit of 0 starts it at x = 0.
            ZpGraphDataSeg1[0].IndependentValue = Tag.Segment[0].StartZeit * 15;
            ZpGraphDataSeg1[1].IndependentValue = Tag.Segment[0].StartZeit * 15;

            // The end is the start of the first later segment whose StartZeit is nonzero. If all
            // later starts are zero, the loop leaves 1440 and HasMore stays false, so no further
            // segment is drawn.
            for (int i = 1; i < 6; i++)
            {
                if (Tag.Segment[i].StartZeit != 0)
                {
                    ZpGraphDataSeg1[2].IndependentValue = Tag.Segment[i].StartZeit * 15;
                    ZpGraphDataSeg1[3].IndependentValue = Tag.Segment[i].StartZeit * 15;
                    HasMore = true;
                    break;
                }
                else
                {
                    ZpGraphDataSeg1[2].IndependentValue = 1440;
                    ZpGraphDataSeg1[3].IndependentValue = 1440;
                }
            }

            ZpGraphDataSeg2 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg2.Length; i++)
                ZpGraphDataSeg2[i] = new MultiDataValue();
            // When this check fails, all eight values are zero, HasMore keeps its value and this
            // segment's style keeps whatever it held before.
            if (HasMore && Tag.Segment[1].StartZeit != 0)
            {
                // Cleared before the search, so it becomes true again only if a later nonzero
                // start exists.
                HasMore = false;
                switch (Tag.Segment[1].ZpModus)
                {
                    case 0:
                    default: ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleNormal; break;
                    case 5: ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleZone1; break;
                    case 6: ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleZone2; break;
                    case 7: ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleZoneSensor; break;
                    case 8: ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleNachtkuehlung; break;
                    case 9: ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleSpuelbetrieb; break;
                    case 10: ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleSensor; break;
                    case 11: ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleBewegungsmelder; break;
                }
                if (Tag.Segment[1].ZpModus >= 5 && Tag.Segment[1].ZpModus <= 11)
                {
                    ZpGraphDataSeg2[1].DependentValue = 3;
                    ZpGraphDataSeg2[2].DependentValue = 3;
                }
                else
                {
                    ZpGraphDataSeg2[1].DependentValue = Tag.Segment[1].ZpModus;
                    ZpGraphDataSeg2[2].DependentValue = Tag.Segment[1].ZpModus;
                }

                ZpGraphDataSeg2[0].DependentValue = 0;
                ZpGraphDataSeg2[3].DependentValue = 0;

                ZpGraphDataSeg2[0].IndependentValue = Tag.Segment[1].StartZeit * 15;
                ZpGraphDataSeg2[1].IndependentValue = Tag.Segment[1].StartZeit * 15;

                // The search starts at segment 3, so a zero-start segment 3 is bridged and segment
                // 2 ends at the next nonzero start.
                for (int i = 2; i < 6; i++)
                {
                    if (Tag.Segment[i].StartZeit != 0)
                    {
                        ZpGraphDataSeg2[2].IndependentValue = Tag.Segment[i].StartZeit * 15;
                        ZpGraphDataSeg2[3].IndependentValue = Tag.Segment[i].StartZeit * 15;
                        HasMore = true;
                        break;
                    }
                    else
                    {
                        ZpGraphDataSeg2[2].IndependentValue = 1440;
                        ZpGraphDataSeg2[3].IndependentValue = 1440;
                    }
                }
            }
            else
            {
                ZpGraphDataSeg2[0].DependentValue = 0;
                ZpGraphDataSeg2[1].DependentValue = 0;
                ZpGraphDataSeg2[2].DependentValue = 0;
                ZpGraphDataSeg2[3].DependentValue = 0;
                ZpGraphDataSeg2[0].IndependentValue = 0;
                ZpGraphDataSeg2[1].IndependentValue = 0;
                ZpGraphDataSeg2[2].IndependentValue = 0;
                ZpGraphDataSeg2[3].IndependentValue = 0;
            }

            ZpGraphDataSeg3 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg3.Length; i++)
                ZpGraphDataSeg3[i] = new MultiDataValue();

            // Follows the same rule as segment 2, one position later. The search below starts at
            // segment 4.
            if (HasMore && Tag.Segment[2].StartZeit != 0)
            {
                HasMore = false;
                switch (Tag.Segment[2].ZpModus)
                {
                    case 0:
                    default: ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleNormal; break;
                    case 5: ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleZone1; break;
                    case 6: ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleZone2; break;
                    case 7: ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleZoneSensor; break;
                    case 8: ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleNachtkuehlung; break;
                    case 9: ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleSpuelbetrieb; break;
                    case 10: ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleSensor; break;
                    case 11: ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleBewegungsmelder; break;
                }
                if (Tag.Segment[2].ZpModus >= 5 && Tag.Segment[2].ZpModus <= 11)
                {
                    ZpGraphDataSeg3[1].DependentValue = 3;
                    ZpGraphDataSeg3[2].DependentValue = 3;
                }
                else
                {
                    ZpGraphDataSeg3[1].DependentValue = Tag.Segment[2].ZpModus;
                    ZpGraphDataSeg3[2].DependentValue = Tag.Segment[2].ZpModus;
                }

                ZpGraphDataSeg3[0].DependentValue = 0;
                ZpGraphDataSeg3[3].DependentValue = 0;

                ZpGraphDataSeg3[0].IndependentValue = Tag.Segment[2].StartZeit * 15;
                ZpGraphDataSeg3[1].IndependentValue = Tag.Segment[2].StartZeit * 15;

                for (int i = 3; i < 6; i++)
                {
                    if (Tag.Segment[i].StartZeit != 0)
                    {
                        ZpGraphDataSeg3[2].IndependentValue = Tag.Segment[i].StartZeit * 15;
                        ZpGraphDataSeg3[3].IndependentValue = Tag.Segment[i].StartZeit * 15;
                        HasMore = true;
                        break;
                    }
                    else
                    {
                        ZpGraphDataSeg3[2].IndependentValue = 1440;
                        ZpGraphDataSeg3[3].IndependentValue = 1440;
                    }
                }
            }
            else
            {
                ZpGraphDataSeg3[0].DependentValue = 0;
                ZpGraphDataSeg3[1].DependentValue = 0;
                ZpGraphDataSeg3[2].DependentValue = 0;
                ZpGraphDataSeg3[3].DependentValue = 0;
                ZpGraphDataSeg3[0].IndependentValue = 0;
                ZpGraphDataSeg3[1].IndependentValue = 0;
                ZpGraphDataSeg3[2].IndependentValue = 0;
                ZpGraphDataSeg3[3].IndependentValue = 0;
            }

            ZpGraphDataSeg4 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg4.Length; i++)
                ZpGraphDataSeg4[i] = new MultiDataValue();

            // Reset before the check, so a hidden fourth segment reports Normal, while the other
            // hidden segments keep their earlier style.
            ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;

            if (HasMore && Tag.Segment[3].StartZeit != 0)
            {
                HasMore = false;
                switch (Tag.Segment[3].ZpModus)
                {
                    case 0:
                    default: ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleNormal; break;
                    case 5: ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleZone1; break;
                    case 6: ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleZone2; break;
                    case 7: ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleZoneSensor; break;
                    case 8: ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleNachtkuehlung; break;
                    case 9: ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleSpuelbetrieb; break;
                    case 10: ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleSensor; break;
                    case 11: ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleBewegungsmelder; break;
                }
                if (Tag.Segment[3].ZpModus >= 5 && Tag.Segment[3].ZpModus <= 11)
                {
                    ZpGraphDataSeg4[1].DependentValue = 3;
                    ZpGraphDataSeg4[2].DependentValue = 3;
                }
                else
                {
                    ZpGraphDataSeg4[1].DependentValue = Tag.Segment[3].ZpModus;
                    ZpGraphDataSeg4[2].DependentValue = Tag.Segment[3].ZpModus;
                }

                ZpGraphDataSeg4[0].DependentValue = 0;
                ZpGraphDataSeg4[3].DependentValue = 0;

                ZpGraphDataSeg4[0].IndependentValue = Tag.Segment[3].StartZeit * 15;
                ZpGraphDataSeg4[1].IndependentValue = Tag.Segment[3].StartZeit * 15;
                
                for (int i = 4; i < 6; i++)
                {
                    if (Tag.Segment[i].StartZeit != 0)
                    {
                        ZpGraphDataSeg4[2].IndependentValue = Tag.Segment[i].StartZeit * 15;
                        ZpGraphDataSeg4[3].IndependentValue = Tag.Segment[i].StartZeit * 15;
                        HasMore = true;
                        break;
                    }
                    else
                    {
                        ZpGraphDataSeg4[2].IndependentValue = 1440;
                        ZpGraphDataSeg4[3].IndependentValue = 1440;
                    }
                }
            }
            else
            {
                ZpGraphDataSeg4[0].DependentValue = 0;
                ZpGraphDataSeg4[1].DependentValue = 0;
                ZpGraphDataSeg4[2].DependentValue = 0;
                ZpGraphDataSeg4[3].DependentValue = 0;
                ZpGraphDataSeg4[0].IndependentValue = 0;
                ZpGraphDataSeg4[1].IndependentValue = 0;
                ZpGraphDataSeg4[2].IndependentValue = 0;
                ZpGraphDataSeg4[3].IndependentValue = 0;
            }
            ZpGraphDataSeg5 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg5.Length; i++)
                ZpGraphDataSeg5[i] = new MultiDataValue();

            // HasMore is not cleared in this branch, so segment 6 is decided by its own StartZeit
            // whenever this segment is drawn.
            if (HasMore && Tag.Segment[4].StartZeit != 0)
            {
                switch (Tag.Segment[4].ZpModus)
                {
                    case 0:
                    default: ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleNormal; break;
                    case 5: ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleZone1; break;
                    case 6: ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleZone2; break;
                    case 7: ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleZoneSensor; break;
                    case 8: ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleNachtkuehlung; break;
                    case 9: ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleSpuelbetrieb; break;
                    case 10: ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleSensor; break;
                    case 11: ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleBewegungsmelder; break;
                }
                if (Tag.Segment[4].ZpModus >= 5 && Tag.Segment[4].ZpModus <= 11)
                {
                    ZpGraphDataSeg5[1].DependentValue = 3;
                    ZpGraphDataSeg5[2].DependentValue = 3;
                }
                else
                {
                    ZpGraphDataSeg5[1].DependentValue = Tag.Segment[4].ZpModus;
                    ZpGraphDataSeg5[2].DependentValue = Tag.Segment[4].ZpModus;
                }

                ZpGraphDataSeg5[0].DependentValue = 0;
                ZpGraphDataSeg5[3].DependentValue = 0;

                ZpGraphDataSeg5[0].IndependentValue = Tag.Segment[4].StartZeit * 15;
                ZpGraphDataSeg5[1].IndependentValue = Tag.Segment[4].StartZeit * 15;

                // A single pass over segment 6: its nonzero start ends this segment, and otherwise
                // the segment runs to 1440.
                for (int i = 5; i < 6; i++)
                {
                    if (Tag.Segment[i].StartZeit != 0)
                    {
                        ZpGraphDataSeg5[2].IndependentValue = Tag.Segment[5].StartZeit * 15;
                        ZpGraphDataSeg5[3].IndependentValue = Tag.Segment[5].StartZeit * 15;
                        HasMore = true;
                        break;
                    }
                    else
                    {
                        ZpGraphDataSeg5[2].IndependentValue = 1440;
                        ZpGraphDataSeg5[3].IndependentValue = 1440;
                    }
                }
            }
            else
            {
                ZpGraphDataSeg5[0].DependentValue = 0;
                ZpGraphDataSeg5[1].DependentValue = 0;
                ZpGraphDataSeg5[2].DependentValue = 0;
                ZpGraphDataSeg5[3].DependentValue = 0;
                ZpGraphDataSeg5[0].IndependentValue = 0;
                ZpGraphDataSeg5[1].IndependentValue = 0;
                ZpGraphDataSeg5[2].IndependentValue = 0;
                ZpGraphDataSeg5[3].IndependentValue = 0;
            }

            ZpGraphDataSeg6 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg6.Length; i++)
                ZpGraphDataSeg6[i] = new MultiDataValue();
            // Segment 6 has no later segment, so when drawn it always runs to 1440 with HasMore
            // left unchanged.
            if (HasMore && Tag.Segment[5].StartZeit != 0)
            {
                switch (Tag.Segment[5].ZpModus)
                {
                    case 0:
                    default: ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleNormal; break;
                    case 5: ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleZone1; break;
                    case 6: ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleZone2; break;
                    case 7: ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleZoneSensor; break;
                    case 8: ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleNachtkuehlung; break;
                    case 9: ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleSpuelbetrieb; break;
                    case 10: ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleSensor; break;
                    case 11: ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleBewegungsmelder; break;
                }
                if (Tag.Segment[5].ZpModus >= 5 && Tag.Segment[5].ZpModus <= 11)
                {
                    ZpGraphDataSeg6[1].DependentValue = 3;
                    ZpGraphDataSeg6[2].DependentValue = 3;
                }
                else
                {
                    ZpGraphDataSeg6[1].DependentValue = Tag.Segment[5].ZpModus;
                    ZpGraphDataSeg6[2].DependentValue = Tag.Segment[5].ZpModus;
                }

                ZpGraphDataSeg6[0].DependentValue = 0;
                ZpGraphDataSeg6[3].DependentValue = 0;

                ZpGraphDataSeg6[0].IndependentValue = Tag.Segment[5].StartZeit * 15;
                ZpGraphDataSeg6[1].IndependentValue = Tag.Segment[5].StartZeit * 15;
                ZpGraphDataSeg6[2].IndependentValue = 1440;
                ZpGraphDataSeg6[3].IndependentValue = 1440;

            }
            else
            {
                ZpGraphDataSeg6[0].DependentValue = 0;
                ZpGraphDataSeg6[1].DependentValue = 0;
                ZpGraphDataSeg6[2].DependentValue = 0;
                ZpGraphDataSeg6[3].DependentValue = 0;
                ZpGraphDataSeg6[0].IndependentValue = 0;
                ZpGraphDataSeg6[1].IndependentValue = 0;
                ZpGraphDataSeg6[2].IndependentValue = 0;
                ZpGraphDataSeg6[3].IndependentValue = 0;
            }
        }

        /// <summary>
        /// Always returns an empty string, whatever the schedule holds.
        /// </summary>
        public override string Value
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Deselects every day and returns the view to day selection. After this,
        /// ZeitprogrammAktuellerTag has no selected day to read until one is picked again.
        /// </summary>
        public void ClearSelection()
        {
            foreach (ParameterValueStateSelection tempState in ParameterStatesSelection)
            {
                tempState.Selected = false;
            }
            ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
        }

        /// <summary>
        /// Creates ZeitprogrammDaten, which ReadFromDevice indexes into without creating it. Each
        /// segment gets four empty points, so plot data exists before the first
        /// CreateGraphDataFromSchedule call.
        /// </summary>
        public ParameterScheduleNewEdit()
        {
            ZeitprogrammDaten = new ZeitprogrammNew();

            ZpGraphDataSeg1 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg1.Length; i++)
                ZpGraphDataSeg1[i] = new MultiDataValue();

            ZpGraphDataSeg2 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg2.Length; i++)
                ZpGraphDataSeg2[i] = new MultiDataValue();

            ZpGraphDataSeg3 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg3.Length; i++)
                ZpGraphDataSeg3[i] = new MultiDataValue();

            ZpGraphDataSeg4 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg4.Length; i++)
                ZpGraphDataSeg4[i] = new MultiDataValue();

            ZpGraphDataSeg5 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg5.Length; i++)
                ZpGraphDataSeg5[i] = new MultiDataValue();

            ZpGraphDataSeg6 = new MultiDataValue[4];
            for (int i = 0; i < ZpGraphDataSeg6.Length; i++)
                ZpGraphDataSeg6[i] = new MultiDataValue();

            // All six styles start at Normal, matching the style an empty segment gets from
            // CreateGraphDataFromSchedule.
            ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;

            ZpGraphDataSeg1Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg2Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg3Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg4Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg5Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg6Style = ZpNewDisplayStyle.ZpDisplayStyleNormal;
        }
    }
}
