/*
 * Edits the schedule held in device parameter 549. The schedule is two seasons of seven days, each
 * day has four segments, and each segment is three bytes: start, end and Luftstufe. ReadFromDevice
 * unpacks the whole parameter into ZeitprogrammDaten. WriteToDevice reads the parameter again,
 * overlays the day in StoreZp onto every selected day of the season chosen by Identifier, and
 * writes everything back. The day selection in ParameterStatesSelection, keyed "0" to "6", drives
 * the current-day and current-segment properties and the day-list text, while
 * CreateGraphDataFromSchedule turns one day into four four-point series plus styles for drawing.
 */
using KwlInbetriebnahme.Generic;
using HERMES.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace KwlInbetriebnahme.Model
{
    [Serializable()]
    public class ParameterScheduleOldEdit : EditableParameterBase
    {
        public ZpOldSelectedElementType ZpElemtenType;
        public ZpViewState_e ViewState;
        public ZeitprogrammOld ZeitprogrammDaten;
        private bool[] _auswahlTageBoolean;

        //store the data used to create the graph
        public MultiDataValue[] ZpGraphDataSeg1 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg2 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg3 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg4 { get; set; }

        /// <summary>
        /// Each segment's style comes from its Luftstufe: 5, 6 and 7 select the Zone1, Zone2 and
        /// ZoneSensor styles, and any other value selects Normal.
        /// </summary>
        public ZpOldDisplayStyle ZpGraphDataSeg1Style { get; set; }
        public ZpOldDisplayStyle ZpGraphDataSeg2Style { get; set; }
        public ZpOldDisplayStyle ZpGraphDataSeg3Style { get; set; }
        public ZpOldDisplayStyle ZpGraphDataSeg4Style { get; set; }

        /// <summary>
        /// Holds the edited day and the days it applies to. WriteToDevice copies StoreZp.Tag into
        /// every day whose AuswahlTage flag is true, and writes nothing when StoreZp is null.
        /// </summary>
        public ZeitprogrammOldEdit StoreZp { get; set; }

        /// <summary>
        /// Day entries keyed "0" to "6", each with a Selected flag. This list must be set before
        /// any selection-based member below is used.
        /// </summary>
        public List<ParameterValueStateSelection> ParameterStatesSelection { get; set; }

        /// <summary>
        /// Returns the first entry whose Key equals RawValue, or null when none matches.
        /// </summary>
        public ParameterValueStateSelection ActualState()
        {
            return (from x in ParameterStatesSelection
                    where x.Key == RawValue
                    select x).FirstOrDefault();
        }

        /// <summary>
        /// Exactly "Winter" selects season 0; any other text, null included, selects season 1.
        /// </summary>
        public string Identifier { get; set; } //needed to determine whether summer or winter data should be handled


        /// <summary>
        /// Uses the first selected entry's Key as the day index into the season chosen by
        /// Identifier. At least one entry must be selected, and an unparsable key gives day 0.
        /// Example: Identifier "Winter" with selected key "3" returns Jahreszeit[0].Tag[3].
        /// </summary>
        public ZeitprogrammOldTag ZeitprogrammAktuellerTag
        {
            get
            {
                var ParameterState = (from x in ParameterStatesSelection
                                      where x.Selected == true
                                      select x).FirstOrDefault();

                uint Day = 0;
                uint.TryParse(ParameterState.Key, out Day);
                if (Identifier == "Winter")
                    return ZeitprogrammDaten.Jahreszeit[0].Tag[(int)Day];
                else
                    return ZeitprogrammDaten.Jahreszeit[1].Tag[(int)Day];
            }
        }

        /// <summary>
        /// Builds a new seven-flag array from the selected keys on every read. Keys outside 0 to 6
        /// are skipped, and a key that does not parse counts as 0. Example: selected keys "1" and
        /// "5" set the flags at indexes 1 and 5.
        /// </summary>
        public bool[] AuswahlTageBoolean
        {
            get
            {
                bool[] tmpAuswahl = new bool[7];
                var selection = new List<ParameterValueStateSelection>();
                selection.AddRange((from x in ParameterStatesSelection
                                    where x.Selected == true
                                    select x).ToList());
                int tmp;
                foreach (var s in selection)
                {
                    int.TryParse(s.Key, out tmp);
                    if (tmp < tmpAuswahl.Length && tmp >= 0)
                        tmpAuswahl[tmp] = true;
                }
                return tmpAuswahl;
            }
            set { _auswahlTageBoolean = value; }
        }

        /// <summary>
        /// Joins the selected entries with commas. More than three entries use short day names from
        /// application resources; three or fewer use each entry's Value. Example: keys 1, 2, 3 and
        /// 4 give the MontagKurz, DienstagKurz, MittwochKurz and DonnerstagKurz resources. Key "0"
        /// maps to the Sunday resource, and an unknown key adds nothing but still gets its comma.
        /// </summary>
        public string AuswahlTage
        {
            get
            {
                string retVal = "";
                var selection = new List<ParameterValueStateSelection>();
                selection.AddRange((from x in ParameterStatesSelection
                                    where x.Selected == true
                                    select x).ToList());
                if (selection.Count > 3)
                {
                    for (int i = 0; i < selection.Count; i++)
                    {
                        if (i != 0)
                            retVal += ",";
                        switch (selection[i].Key)
                        {
                            case "0":
                                retVal += (App.Instance.TryFindResource("SonntagKurz") as string);
                                break;

                            case "1":
                                retVal += (App.Instance.TryFindResource("MontagKurz") as string);
                                break;

                            case "2":
                                retVal += (App.Instance.TryFindResource("DienstagKurz") as string);
                                break;

                            case "3":
                                retVal += (App.Instance.TryFindResource("MittwochKurz") as string);
                                break;

                            case "4":
                                retVal += (App.Instance.TryFindResource("DonnerstagKurz") as string);
                                break;

                            case "5":
                                retVal += (App.Instance.TryFindResource("FreitagKurz") as string);
                                break;

                            case "6":
                                retVal += (App.Instance.TryFindResource("SamstagKurz") as string);
                                break;

                            default:
                                break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < selection.Count; i++)
                    {
                        if (i != 0)
                            retVal += ",";
                        retVal += selection[i].Value;
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// These are resource lookups. TryFindResource returns null for a missing key, and the cast
        /// returns null for a resource that is not a string.
        /// </summary>
        public string Zone1Text
        {
            get { return App.Instance.TryFindResource("Zone1") as string; }
        }

        public string Zone2Text
        {
            get { return App.Instance.TryFindResource("Zone2") as string; }
        }

        public string ZoneSensorText
        {
            get { return App.Instance.TryFindResource("ZoneSensor") as string; }
        }

        public bool IsZonenbetrieb { get; set; }

        /// <summary>
        /// The four AktuellesSegment properties return segments 0 to 3 of ZeitprogrammAktuellerTag,
        /// so they also need a selected day.
        /// </summary>
        public ZeitProgrammOldSegment AktuellesSegment1
        {
            get
            {
                return ZeitprogrammAktuellerTag.Segment[0];
            }
        }

        public ZeitProgrammOldSegment AktuellesSegment2
        {
            get { return ZeitprogrammAktuellerTag.Segment[1]; }
        }

        public ZeitProgrammOldSegment AktuellesSegment3
        {
            get { return ZeitprogrammAktuellerTag.Segment[2]; }
        }

        public ZeitProgrammOldSegment AktuellesSegment4
        {
            get { return ZeitprogrammAktuellerTag.Segment[3]; }
        }

        /// <summary>
        /// Does nothing without a device. Any exception while reading or unpacking is swallowed,
        /// leaving ZeitprogrammDaten as filled up to the failing step.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null)
                return;

            uint[] data; // data to parse for most recent zeitprogramme
            try
            {
                data = dev.Parameters[549].ReadFromDevice<uint>();
                // Buffer.BlockCopy copies the raw bytes of the uint words in machine byte order,
                // four bytes per word.
                byte[] ZPdata = new byte[data.Length * 4];
                Buffer.BlockCopy(data, 0, ZPdata, 0, ZPdata.Length);

                // Each pass handles one three-byte segment, because the body adds 2 and the loop
                // adds 1. Index i maps to segment (i/3)%4, day (i/12)%7 and season i/(length/2).
                // Example: with 168 bytes, i = 99 is segment 1 of day 1 of season 1 (bytes 99 to
                // 101), since 99/84 = 1.
                for (uint i = 0; i < ZPdata.Length; i++)
                {
                    uint Segment = (i / 3) % 4;
                    uint Tag = (i / 12) % 7;
                    // A length that is not a multiple of 3 makes the last pass index past the
                    // buffer, which ends in the catch.
                    uint Season = (i / (((uint)ZPdata.Length) / 2));
                    ZeitprogrammDaten.Jahreszeit[Season].Tag[Tag].Segment[Segment].StartZeit = ZPdata[i];
                    ZeitprogrammDaten.Jahreszeit[Season].Tag[Tag].Segment[Segment].EndZeit = ZPdata[i + 1];
                    ZeitprogrammDaten.Jahreszeit[Season].Tag[Tag].Segment[Segment].Luftstufe = ZPdata[i + 2];
                    i = i + 2;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Works on a fresh copy read from the device rather than on ZeitprogrammDaten. As a
        /// result, only the selected days of one season change, and all other bytes go back as
        /// read. Identifier "Winter" edits season 0; any other value edits season 1.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            ZeitprogrammOld tmpZp = new ZeitprogrammOld();
            int editedSeason=0;
            uint[] data;
            if (Identifier == "Winter")
                editedSeason = 0;
            else
                editedSeason = 1;
           


            
            // The device is read before the StoreZp check, so the read happens even when nothing
            // is written. Exceptions from reading or writing parameter 549 are not caught in this
            // method.
            data = dev.Parameters[549].ReadFromDevice<uint>();
            byte[] readData = new byte[data.Length * 4];
            Buffer.BlockCopy(data, 0, readData, 0, readData.Length);
            // Fewer than three bytes means no complete segment, so nothing is written.
            if (readData.Length<3) return;

            // Uses the same three-bytes-per-segment unpacking as ReadFromDevice.
            for (uint i = 0; i < readData.Length; i++)
            {
                uint Segment = (i / 3) % 4;
                uint Tag = (i / 12) % 7;
                uint Season = (i / (((uint)readData.Length) / 2));
                tmpZp.Jahreszeit[Season].Tag[Tag].Segment[Segment].StartZeit = readData[i];
                tmpZp.Jahreszeit[Season].Tag[Tag].Segment[Segment].EndZeit = readData[i + 1];
                tmpZp.Jahreszeit[Season].Tag[Tag].Segment[Segment].Luftstufe = readData[i + 2];
                i = i + 2;
            }
            if (StoreZp == null)
                return;
            // For each day flagged in StoreZp.AuswahlTage, all four segments of StoreZp.Tag
            // overwrite that day in the edited season. Example: flags at indexes 1 and 2 copy the
            // one edited day onto days 1 and 2.
            for (int n = 0; n < StoreZp.AuswahlTage.Length; n++)
            {
                if (StoreZp.AuswahlTage[n] == true)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        tmpZp.Jahreszeit[editedSeason].Tag[n].Segment[j].StartZeit = StoreZp.Tag.Segment[j].StartZeit;
                        tmpZp.Jahreszeit[editedSeason].Tag[n].Segment[j].EndZeit = StoreZp.Tag.Segment[j].EndZeit;
                        tmpZp.Jahreszeit[editedSeason].Tag[n].Segment[j].Luftstufe = StoreZp.Tag.Segment[j].Luftstufe;
                    }
                }
            }

            // Packs tmpZp back with the same index mapping, copies the bytes into the uint words,
            // and writes the whole parameter.
            for (uint i = 0; i < readData.Length; i++)
            {
                uint Segment = (i / 3) % 4;
                uint Tag = (i / 12) % 7;
                uint Season = (i / (((uint)readData.Length) / 2));
                readData[i] = tmpZp.Jahreszeit[Season].Tag[Tag].Segment[Segment].StartZeit;
                readData[i + 1]= tmpZp.Jahreszeit[Season].Tag[Tag].Segment[Segment].EndZeit;
                readData[i + 2] = tmpZp.Jahreszeit[Season].Tag[Tag].Segment[Segment].Luftstufe;
                i = i + 2;
            }
            Buffer.BlockCopy(readData, 0, data, 0, readData.Length);
            dev.Parameters[549].WriteToDevice<uint>(data);

        }

        /// <summary>
        /// Builds one four-point series per segment, forming a block. Points 0 and 3 sit at level 0
        /// and points 1 and 2 at the segment's height, at x positions 15 times its start and end.
        /// Example: a segment from 28 to 40 with Luftstufe 2 gives (420,0), (420,2), (600,2),
        /// (600,0). The four segment blocks differ only in their index.
        /// </summary>
        public void CreateGraphDataFromSchedule(ZeitprogrammOldTag Tag)
        {
            ZpGraphDataSeg1 = new MultiDataValue[4];

            for (int i = 0; i < ZpGraphDataSeg1.Length; i++)
                ZpGraphDataSeg1[i] = new MultiDataValue();
            // Luftstufe 5, 6 and 7 pick a zone style with a fixed height of 3. Every other value,
            // whether 0 to 4 or above 7, uses the Normal style with its own value as the height.
            switch (Tag.Segment[0].Luftstufe)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                default:
                    ZpGraphDataSeg1Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
                    ZpGraphDataSeg1[1].DependentValue = Tag.Segment[0].Luftstufe;
                    ZpGraphDataSeg1[2].DependentValue = Tag.Segment[0].Luftstufe;
                    break;
                case 5:
                    ZpGraphDataSeg1Style = ZpOldDisplayStyle.ZpDisplayStyleZone1;
                    ZpGraphDataSeg1[1].DependentValue = 3;
                    ZpGraphDataSeg1[2].DependentValue = 3;
                    break;
                case 6:
                    ZpGraphDataSeg1Style = ZpOldDisplayStyle.ZpDisplayStyleZone2;
                    ZpGraphDataSeg1[1].DependentValue = 3;
                    ZpGraphDataSeg1[2].DependentValue = 3;
                    break;

                case 7:
                    ZpGraphDataSeg1Style = ZpOldDisplayStyle.ZpDisplayStyleZoneSensor;
                    ZpGraphDataSeg1[1].DependentValue = 3;
                    ZpGraphDataSeg1[2].DependentValue = 3;
                    break;
            }

            //Invisible elements have 0 level
            ZpGraphDataSeg1[0].DependentValue = 0;
            ZpGraphDataSeg1[3].DependentValue = 0;

            //Display positions are generated by multiplying 15*time
            ZpGraphDataSeg1[0].IndependentValue = Tag.Segment[0].StartZeit * 15; ;
            ZpGraphDataSeg1[1].IndependentValue = Tag.Segment[0].StartZeit * 15;
            ZpGraphDataSeg1[2].IndependentValue = Tag.Segment[0].EndZeit * 15;
            ZpGraphDataSeg1[3].IndependentValue = Tag.Segment[0].EndZeit * 15;

            ZpGraphDataSeg2 = new MultiDataValue[4];

            for (int i = 0; i < ZpGraphDataSeg2.Length; i++)
                ZpGraphDataSeg2[i] = new MultiDataValue();

            switch (Tag.Segment[1].Luftstufe)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                default:
                    ZpGraphDataSeg2Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
                    ZpGraphDataSeg2[1].DependentValue = Tag.Segment[1].Luftstufe;
                    ZpGraphDataSeg2[2].DependentValue = Tag.Segment[1].Luftstufe;
                    break;
                case 5:
                    ZpGraphDataSeg2Style = ZpOldDisplayStyle.ZpDisplayStyleZone1;
                    ZpGraphDataSeg2[1].DependentValue = 3;
                    ZpGraphDataSeg2[2].DependentValue = 3;
                    break;
                case 6:
                    ZpGraphDataSeg2Style = ZpOldDisplayStyle.ZpDisplayStyleZone2;
                    ZpGraphDataSeg2[1].DependentValue = 3;
                    ZpGraphDataSeg2[2].DependentValue = 3;
                    break;

                case 7:
                    ZpGraphDataSeg2Style = ZpOldDisplayStyle.ZpDisplayStyleZoneSensor;
                    ZpGraphDataSeg2[1].DependentValue = 3;
                    ZpGraphDataSeg2[2].DependentValue = 3;
                    break;
            }

            //Invisible elements have 0 level
            ZpGraphDataSeg2[0].DependentValue = 0;
            ZpGraphDataSeg2[3].DependentValue = 0;

            //Display positions are generated by multiplying 15*time
            ZpGraphDataSeg2[0].IndependentValue = Tag.Segment[1].StartZeit * 15; ;
            ZpGraphDataSeg2[1].IndependentValue = Tag.Segment[1].StartZeit * 15;
            ZpGraphDataSeg2[2].IndependentValue = Tag.Segment[1].EndZeit * 15;
            ZpGraphDataSeg2[3].IndependentValue = Tag.Segment[1].EndZeit * 15;


            ZpGraphDataSeg3 = new MultiDataValue[4];

            for (int i = 0; i < ZpGraphDataSeg3.Length; i++)
                ZpGraphDataSeg3[i] = new MultiDataValue();

            switch (Tag.Segment[2].Luftstufe)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                default:
                    ZpGraphDataSeg3Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
                    ZpGraphDataSeg3[1].DependentValue = Tag.Segment[2].Luftstufe;
                    ZpGraphDataSeg3[2].DependentValue = Tag.Segment[2].Luftstufe;
                    break;
                case 5:
                    ZpGraphDataSeg3Style = ZpOldDisplayStyle.ZpDisplayStyleZone1;
                    ZpGraphDataSeg3[1].DependentValue = 3;
                    ZpGraphDataSeg3[2].DependentValue = 3;
                    break;
                case 6:
                    ZpGraphDataSeg3Style = ZpOldDisplayStyle.ZpDisplayStyleZone2;
                    ZpGraphDataSeg3[1].DependentValue = 3;
                    ZpGraphDataSeg3[2].DependentValue = 3;
                    break;

                case 7:
                    ZpGraphDataSeg3Style = ZpOldDisplayStyle.ZpDisplayStyleZoneSensor;
                    ZpGraphDataSeg3[1].DependentValue = 3;
                    ZpGraphDataSeg3[2].DependentValue = 3;
                    break;
            }

            //Invisible elements have 0 level
            ZpGraphDataSeg3[0].DependentValue = 0;
            ZpGraphDataSeg3[3].DependentValue = 0;

            //Display positions are generated by multiplying 15*time
            ZpGraphDataSeg3[0].IndependentValue = Tag.Segment[2].StartZeit * 15; ;
            ZpGraphDataSeg3[1].IndependentValue = Tag.Segment[2].StartZeit * 15;
            ZpGraphDataSeg3[2].IndependentValue = Tag.Segment[2].EndZeit * 15;
            ZpGraphDataSeg3[3].IndependentValue = Tag.Segment[2].EndZeit * 15;

            ZpGraphDataSeg4 = new MultiDataValue[4];

            for (int i = 0; i < ZpGraphDataSeg4.Length; i++)
                ZpGraphDataSeg4[i] = new MultiDataValue();

            switch (Tag.Segment[3].Luftstufe)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                default:
                    ZpGraphDataSeg4Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
                    ZpGraphDataSeg4[1].DependentValue = Tag.Segment[3].Luftstufe;
                    ZpGraphDataSeg4[2].DependentValue = Tag.Segment[3].Luftstufe;
                    break;
                case 5:
                    ZpGraphDataSeg4Style = ZpOldDisplayStyle.ZpDisplayStyleZone1;
                    ZpGraphDataSeg4[1].DependentValue = 3;
                    ZpGraphDataSeg4[2].DependentValue = 3;
                    break;
                case 6:
                    ZpGraphDataSeg4Style = ZpOldDisplayStyle.ZpDisplayStyleZone2;
                    ZpGraphDataSeg4[1].DependentValue = 3;
                    ZpGraphDataSeg4[2].DependentValue = 3;
                    break;

                case 7:
                    ZpGraphDataSeg4Style = ZpOldDisplayStyle.ZpDisplayStyleZoneSensor;
                    ZpGraphDataSeg4[1].DependentValue = 3;
                    ZpGraphDataSeg4[2].DependentValue = 3;
                    break;
            }

            //Invisible elements have 0 level
            ZpGraphDataSeg4[0].DependentValue = 0;
            ZpGraphDataSeg4[3].DependentValue = 0;

            //Display positions are generated by multiplying 15*time
            ZpGraphDataSeg4[0].IndependentValue = Tag.Segment[3].StartZeit * 15; ;
            ZpGraphDataSeg4[1].IndependentValue = Tag.Segment[3].StartZeit * 15;
            ZpGraphDataSeg4[2].IndependentValue = Tag.Segment[3].EndZeit * 15;
            ZpGraphDataSeg4[3].IndependentValue = Tag.Segment[3].EndZeit * 15;

        }

        public override string Value
        {
            get { return ""; }
        }

        /// <summary>
        /// After this, ZeitprogrammAktuellerTag and the segment properties cannot be read until a
        /// day is selected again.
        /// </summary>
        public void ClearSelection()
        {
            foreach (ParameterValueStateSelection selection in ParameterStatesSelection)
            {
                selection.Selected = false;
            }
            ViewState = ZpViewState_e.ZP_VIEW_STATE_DAY_SELECTION;
        }

        /// <summary>
        /// Starts with an empty ZeitprogrammDaten, four empty points in each graph series, and the
        /// Normal style for every segment. ParameterStatesSelection, StoreZp and Identifier are
        /// left unset.
        /// </summary>
        public ParameterScheduleOldEdit()
        {
            ZeitprogrammDaten = new ZeitprogrammOld();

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


            ZpGraphDataSeg1Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg2Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg3Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg4Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;


            ZpGraphDataSeg1Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg2Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg3Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
            ZpGraphDataSeg4Style = ZpOldDisplayStyle.ZpDisplayStyleNormal;
        }
    }
}
