/*
 * Schedule parameter models plus a switch-test model. The Copy variants read the whole schedule
 * parameter 549 as uints, view it as bytes and decode it into a local schedule object. They
 * overwrite every day flagged in StoreZp.AuswahlTargetTage with the segments of StoreZp.Tag,
 * re-encode in the same layout and write the array back, so unflagged days keep their device
 * values. In ReadFromDevice, ParameterSchalttest derives an enabled flag for each
 * ParameterDependency entry from device parameters. Its WriteToDevice toggles the outputs named by
 * its own Identifier, while IsEnabled and CanSwitchState treat any other enabled entry as
 * blocking.
 */
using HERMES.Connect;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// Adds no members; this and the following empty classes behave exactly like their Old or New
    /// edit base.
    /// </summary>
    [Serializable]
    public class ParameterScheduleOldZoneEdit : ParameterScheduleOldEdit
    {
    }

    [Serializable]
    public class ParameterScheduleNewZoneEdit : ParameterScheduleNewEdit
    {
    }

    [Serializable]
    public class ParameterScheduleOldZoneShow : ParameterScheduleOldEdit
    {
    }

    [Serializable]
    public class ParameterScheduleNewZoneShow : ParameterScheduleNewEdit
    {
    }

    [Serializable]
    public class ParameterScheduleOldShow : ParameterScheduleOldEdit
    {
    }

    [Serializable]
    public class ParameterScheduleNewShow : ParameterScheduleNewEdit
    {
    }

    /// <summary>
    /// Old-format schedule copy: each day has four segments of three bytes each (start, end,
    /// Luftstufe), so 12 bytes per day.
    /// </summary>
    [Serializable]
    public class ParameterScheduleOldCopy : ParameterScheduleOldEdit
    {
        #region public - Properties

        private bool[] _auswahlZielTageBoolean;

        public bool[] AuswahlZielTageBoolean
        {
            get
            {
                // Builds a 14-slot selection from the selected entries of
                // ParameterTargetSelection, whose keys are day indices. Slots 0 to 6 address the
                // first half of the schedule and 7 to 13 the second, matching the z / 7 and z % 7
                // split in WriteToDevice. Keys outside 0..13 are skipped, and a key that does not
                // parse as int becomes 0 and marks slot 0. Example: selected keys "2" and "9" set
                // slots 2 and 9.
                bool[] selection = new bool[14];
                List<ParameterValueStateSelection> target = new List<ParameterValueStateSelection>();
                target.AddRange(this.ParameterTargetSelection.Where(x => x.Selected == true));
                foreach (ParameterValueStateSelection slct in target)
                {
                    int day = 0;
                    int.TryParse(slct.Key, out day);
                    if ((day < selection.Length) && (day >= 0))
                        selection[day] = true;
                }  
                return selection;
            }
            set { _auswahlZielTageBoolean = value; }
        }

        public List<ParameterValueStateSelection> ParameterTargetSelection { get; set; }

        #endregion public - Properties

        public override void WriteToDevice(Device dev)
        {
            ZeitprogrammOld storeZP = new ZeitprogrammOld();

            // Read-modify-write: the full parameter is read first so that days not flagged are
            // written back unchanged. Buffer.BlockCopy copies raw memory, so the bytes of each
            // uint come in the machine's byte order.
            uint[] readValue = dev.Parameters[549].ReadFromDevice<uint>();
            byte[] storageBytes = new byte[readValue.Length * sizeof(uint)];
            Buffer.BlockCopy(readValue, 0, storageBytes, 0, storageBytes.Length);
            // Each pass handles one three-byte segment, since u advances by 3 with the u += 2
            // below. Twelve bytes make a day, and the second half of the buffer is the second
            // season. Example for a 168-byte buffer (42 uints): u = 87 gives time 29 % 4 = 1, day
            // 7 % 7 = 0 and season 87 / 84 = 1.
            for (uint u = 0; u < storageBytes.Length; u++)
            {
                uint time = ((u / 3) % 4);
                uint day = ((u / 12) % 7);
                uint season = (u / (((uint)storageBytes.Length) / 2));

                storeZP.Jahreszeit[season].Tag[day].Segment[time].StartZeit = storageBytes[u];
                storeZP.Jahreszeit[season].Tag[day].Segment[time].EndZeit = storageBytes[u + 1];
                storeZP.Jahreszeit[season].Tag[day].Segment[time].Luftstufe = storageBytes[u + 2];
                u += 2;
            }

            // StoreZp, which is inherited, holds the edited source day and the target-day flags;
            // storeZP is the local decoded copy of the device data. Each flagged index z receives
            // all four segments in half z / 7, day z % 7; for example, z = 9 goes to season 1, day
            // 2.
            for (int z = 0; z < StoreZp.AuswahlTargetTage.Length; z++)
            {
                if (StoreZp.AuswahlTargetTage[z])
                {
                    for (int q = 0; q < 4; q++)
                    {
                        storeZP.Jahreszeit[z / 7].Tag[z % 7].Segment[q].StartZeit = StoreZp.Tag.Segment[q].StartZeit;
                        storeZP.Jahreszeit[z / 7].Tag[z % 7].Segment[q].EndZeit = StoreZp.Tag.Segment[q].EndZeit;
                        storeZP.Jahreszeit[z / 7].Tag[z % 7].Segment[q].Luftstufe = StoreZp.Tag.Segment[q].Luftstufe;
                    }
                }
            }

            // Re-encodes with exactly the same index arithmetic as the decode loop, so every byte
            // lands back where it was read from.
            for (uint u = 0; u < storageBytes.Length; u++)
            {
                uint time = ((u / 3) % 4);
                uint day = ((u / 12) % 7);
                uint season = (u / (((uint)storageBytes.Length) / 2));

                storageBytes[u] = storeZP.Jahreszeit[season].Tag[day].Segment[time].StartZeit;
                storageBytes[u + 1] = storeZP.Jahreszeit[season].Tag[day].Segment[time].EndZeit;
                storageBytes[u + 2] = storeZP.Jahreszeit[season].Tag[day].Segment[time].Luftstufe;
                u += 2;
            }

            Buffer.BlockCopy(storageBytes, 0, readValue, 0, storageBytes.Length);
            // Writes the whole array back in one call, unchanged days included.
            dev.Parameters[549].WriteToDevice(readValue);
        }
    }

    [Serializable]
    public class ParameterScheduleNewCopy : ParameterScheduleNewEdit
    {
        #region public - Properties

        private bool[] _auswahlZielTageBoolean;

        public bool[] AuswahlZielTageBoolean
        {
            get
            {
                // Same selection rule as the old-format copy.
                bool[] selection = new bool[14];
                List<ParameterValueStateSelection> target = new List<ParameterValueStateSelection>();
                target.AddRange(this.ParameterTargetSelection.Where(x => x.Selected == true));
                foreach (ParameterValueStateSelection slct in target)
                {
                    int day = 0;
                    int.TryParse(slct.Key, out day);
                    if ((day < selection.Length) && (day >= 0))
                        selection[day] = true;
                }
                return selection;
            }
            set { _auswahlZielTageBoolean = value; }
        }

        public List<ParameterValueStateSelection> ParameterTargetSelection { get; set; }

        #endregion public - Properties

        /// <summary>
        /// New-format copy: each day has six segments of two bytes each (start time, ZpModus),
        /// again 12 bytes per day.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            ZeitprogrammNew storeZP = new ZeitprogrammNew();

            uint[] readValue = dev.Parameters[549].ReadFromDevice<uint>();
            // An empty read ends here, with nothing written to the device.
            if (readValue.Length == 0)
                return;

            byte[] storageBytes = new byte[readValue.Length * sizeof(uint)];
            Buffer.BlockCopy(readValue, 0, storageBytes, 0, storageBytes.Length);

            // u advances by 2 per pass. Example for a 168-byte buffer: u = 100 gives time 50 % 6 =
            // 2, day 8 % 7 = 1 and season 100 / 84 = 1.
            for (uint u = 0; u < storageBytes.Length; u++)
            {
                uint time = (u / 2) % 6;
                uint day = ((u / 12) % 7);
                uint season = (u / (((uint)storageBytes.Length) / 2));

                storeZP.ZpType[season].Tag[day].Segment[time].StartZeit = storageBytes[u];
                storeZP.ZpType[season].Tag[day].Segment[time].ZpModus = storageBytes[u + 1];

                u++;
            }

            for (int z = 0; z < StoreZp.AuswahlTargetTage.Length; z++)
            {
                if (StoreZp.AuswahlTargetTage[z])
                {
                    // All six segments of StoreZp.Tag are copied into every flagged target day,
                    // addressed as in the old format.
                    for (int q = 0; q < 6; q++)
                    {
                        storeZP.ZpType[z / 7].Tag[z % 7].Segment[q].StartZeit = StoreZp.Tag.Segment[q].StartZeit;
                        storeZP.ZpType[z / 7].Tag[z % 7].Segment[q].ZpModus = StoreZp.Tag.Segment[q].ZpModus;
                    }
                }
            }

            for (uint u = 0; u < storageBytes.Length; u++)
            {
                uint time = (u / 2)%6;
                uint day = ((u / 12) % 7);
                uint season = (u / (((uint)storageBytes.Length) / 2));

                storageBytes[u] = storeZP.ZpType[season].Tag[day].Segment[time].StartZeit;
                storageBytes[u + 1] = storeZP.ZpType[season].Tag[day].Segment[time].ZpModus;

                u++;
            }

            Buffer.BlockCopy(storageBytes, 0, readValue, 0, storageBytes.Length);
            dev.Parameters[549].WriteToDevice(readValue);

        }
    }

    #region Schalttest

    /// <summary>
    /// Switch-test entry for one device output, chosen by Identifier. RawValue holds "1" or "0" as
    /// set by ReadFromDevice, and Value maps it through ParameterStates.
    /// </summary>
    [Serializable]
    public class ParameterSchalttest : ParameterMultiState
    {
        protected bool _isEnabled = false;

        #region Properties

        public string Identifier { get; set; }

        public List<ParameterDependencyElement> ParameterDependency { get; set; }

        /// <summary>
        /// Recomputed on every read from ParameterDependency. It is false while any other entry is
        /// enabled, and otherwise takes the flag of the entry whose Identifier matches this one, or
        /// false if there is none. A value assigned through the setter is therefore overwritten by
        /// the next read; the setter's lasting effect is the change notification.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (CheckDependencyEnabled())
                    _isEnabled = false;
                else
                    _isEnabled = CheckEnabled(Identifier);

                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                this.OnPropertyChanged("IsEnabled");
            }
        }
        #endregion Properties

        /// <summary>
        /// Uses the first entry with the given identifier; no match yields false.
        /// </summary>
        public bool CheckEnabled(string Ident)
        {
            bool tmp = false;
            ParameterDependencyElement pde = ParameterDependency.FirstOrDefault(x => x.Identifier == Ident);
            if (pde != null)
                tmp = pde.IsEnabled;
            return tmp;
        }

        /// <summary>
        /// ORs the flags of all entries except those sharing this model's Identifier, via
        /// CheckEnabled, so each other identifier counts through its first entry.
        /// </summary>
        public bool CheckDependencyEnabled()
        {
            bool tmp = false;
            foreach (ParameterDependencyElement pde in ParameterDependency)
            {
                if (Identifier != pde.Identifier)
                    tmp = tmp || CheckEnabled(pde.Identifier);
            }
            return tmp;
        }

        #region Value

        /// <summary>
        /// Parses RawValue and each state key as int, with failures becoming 0, and returns the
        /// text of the first matching state, or "-" if none matches.
        /// </summary>
        public override string Value
        {
            get
            {
                int i = 0;
                int.TryParse(RawValue, out i);

                foreach (ParameterValueState item in ParameterStates)
                {
                    int b = 0;
                    int.TryParse(item.Key, out b);
                    if (i == b)
                        return item.Value;
                }
                return "-";
            }
        }

        #endregion Value

        #region CanSwitchState

        /// <summary>
        /// True exactly when CheckDependencyEnabled finds no other enabled entry; this model's own
        /// state does not matter.
        /// </summary>
        public bool CanSwitchState()
        {
            if (!CheckDependencyEnabled())
                return true;

            return false;
        }

        #endregion CanSwitchState

        #region ReadFromDevice

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null)
                return;

            // 515 LowBrightness
            // 517 Vent_Zuluft
            // 518 Vent_Abluft
            // 508 Enable_Vent
            // 527 LuftEwt
            // 528 SoleEwt
            // 512 BypassHardwired
            // 530 AlarmkontaktAktivateDigOut0Var2
            // 531 PtcBlockiert
            // 952 Nachheizung
            // 977 Zone

            uint low_brightness = 0;
            // A value that is missing or does not parse, including anything above 255 for the byte
            // values, leaves its variable at 0.
            byte vent_zu = 0, vent_ab = 0, enable_vent = 0, bypass = 0, soleewt = 0, luftewt = 0, alarmkontakt = 0, blockiert = 0, nachheizung = 0, zone = 0;

            // All eleven parameters are fetched through the crawler before their raw strings are
            // parsed below.
            crawler.ReadFromDevice(508);
            crawler.ReadFromDevice(515);
            crawler.ReadFromDevice(517);
            crawler.ReadFromDevice(518);
            crawler.ReadFromDevice(512);
            crawler.ReadFromDevice(527);
            crawler.ReadFromDevice(528);
            crawler.ReadFromDevice(530);
            crawler.ReadFromDevice(531);
            crawler.ReadFromDevice(952);
            crawler.ReadFromDevice(977);

            uint.TryParse(crawler.RawValue(515), out low_brightness);
            byte.TryParse(crawler.RawValue(517), out vent_zu);
            byte.TryParse(crawler.RawValue(518), out vent_ab);
            byte.TryParse(crawler.RawValue(508), out enable_vent);
            byte.TryParse(crawler.RawValue(512), out bypass);
            byte.TryParse(crawler.RawValue(528), out soleewt);
            byte.TryParse(crawler.RawValue(527), out luftewt);
            byte.TryParse(crawler.RawValue(530), out alarmkontakt);
            byte.TryParse(crawler.RawValue(531), out blockiert);
            byte.TryParse(crawler.RawValue(952), out nachheizung);
            byte.TryParse(crawler.RawValue(977), out zone);

            // Sets every dependency entry from the values read. Each fan test needs its own output
            // non-zero, the other fan output zero and parameter 508 equal to 2. Zone1 and Zone2
            // both come from parameter 977 (value 1 or 2). The remaining known identifiers are
            // enabled by any non-zero value, and an unknown identifier is disabled.
            for (int i = 0; i < this.ParameterDependency.Count; i++)
            {
                switch (ParameterDependency[i].Identifier)
                {
                    case "VentZuluft":
                        if (((vent_zu != 0) && (vent_ab == 0) && (enable_vent == 2)))
                            this.ParameterDependency[i].IsEnabled = true;
                        else
                            this.ParameterDependency[i].IsEnabled = false;
                        break;

                    case "VentAbluft":
                        if (((vent_ab != 0) && (vent_zu == 0) && (enable_vent == 2)))
                            this.ParameterDependency[i].IsEnabled = true;
                        else
                            this.ParameterDependency[i].IsEnabled = false;
                        break;

                    case "Bypass":
                        if (bypass != 0)
                            this.ParameterDependency[i].IsEnabled = true;
                        else
                            this.ParameterDependency[i].IsEnabled = false;
                        break;

                    case "PtcRegister":
                        if (blockiert == 0)
                            this.ParameterDependency[i].IsEnabled = false;
                        else
                            this.ParameterDependency[i].IsEnabled = true;
                        break;

                    case "Alarmkontakt":
                        if (alarmkontakt != 0)
                            this.ParameterDependency[i].IsEnabled = true;
                        else
                            this.ParameterDependency[i].IsEnabled = false;
                        break;

                    case "SoleEwt":
                        if (soleewt == 0)
                            this.ParameterDependency[i].IsEnabled = false;
                        else
                            this.ParameterDependency[i].IsEnabled = true;
                        break;

                    case "LuftEwt":
                        if (luftewt == 0)
                            this.ParameterDependency[i].IsEnabled = false;
                        else
                            this.ParameterDependency[i].IsEnabled = true;
                        break;

                    case "Zone1":
                        if (zone == 1)
                            this.ParameterDependency[i].IsEnabled = true;
                        else
                            this.ParameterDependency[i].IsEnabled = false;
                        break;

                    case "Zone2":
                        if (zone == 2)
                            this.ParameterDependency[i].IsEnabled = true;
                        else
                            this.ParameterDependency[i].IsEnabled = false;
                        break;

                    case "Nachheizung":
                        if (nachheizung == 0)
                            this.ParameterDependency[i].IsEnabled = false;
                        else
                            this.ParameterDependency[i].IsEnabled = true;
                        break;

                    default:
                        this.ParameterDependency[i].IsEnabled = false;
                        break;
                }
                // For this model's own entry, IsEnabled is assigned and RawValue is set to "1" or
                // "0", which Value then maps through ParameterStates.
                if (this.ParameterDependency[i].Identifier == Identifier)
                    if (this.ParameterDependency[i].IsEnabled)
                    {
                        this.IsEnabled = true;
                        this.RawValue = "1";
                    }
                    else
                    {
                        this.IsEnabled = false;
                        this.RawValue = "0";
                    }
            }
        }

        #endregion ReadFromDevice

        #region WriteToDevice

        /// <summary>
        /// Toggles the output named by Identifier, based on IsEnabled as its getter recomputes it.
        /// When enabled it writes the off values; otherwise it writes the values that
        /// ReadFromDevice recognises as enabled. Example for VentZuluft: switching on writes 1 to
        /// 517, 0 to 518 and 2 to 508, meeting the read-side test vent_zu != 0, vent_ab == 0,
        /// enable_vent == 2. While another dependency entry is enabled the getter reads false, so
        /// the switch-on branch is taken.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            //Hier nun alle möglichen Schalttest-Kandidaten durchgehen und Toggle und anderen notwendigen Kram erledigen

            switch (Identifier)
            {
                case "VentZuluft":
                    if (IsEnabled)
                    {
                        dev.Parameters[517].WriteToDevice((byte)0);
                        dev.Parameters[518].WriteToDevice((byte)0);
                        dev.Parameters[508].WriteToDevice((byte)0);
                    }
                    else
                    {
                        dev.Parameters[517].WriteToDevice((byte)1);
                        dev.Parameters[518].WriteToDevice((byte)0);
                        dev.Parameters[508].WriteToDevice((byte)2);
                    }
                    break;

                case "VentAbluft":
                    if (IsEnabled)
                    {
                        dev.Parameters[517].WriteToDevice((byte)0);
                        dev.Parameters[518].WriteToDevice((byte)0);
                        dev.Parameters[508].WriteToDevice((byte)0);
                    }
                    else
                    {
                        dev.Parameters[517].WriteToDevice((byte)0);
                        dev.Parameters[518].WriteToDevice((byte)1);
                        dev.Parameters[508].WriteToDevice((byte)2);
                    }
                    break;

                case "Bypass":

                    if (IsEnabled)
                        dev.Parameters[512].WriteToDevice((byte)0);
                    else
                        dev.Parameters[512].WriteToDevice((byte)1);

                    break;

                case "PtcRegister":
                    if (IsEnabled)
                        dev.Parameters[531].WriteToDevice((byte)0);
                    else
                        dev.Parameters[531].WriteToDevice((byte)1);
                    break;

                case "Alarmkontakt":
                    if (IsEnabled)
                        dev.Parameters[530].WriteToDevice((byte)0);
                    else
                        dev.Parameters[530].WriteToDevice((byte)1);
                    break;

                case "SoleEwt":
                    if (IsEnabled)
                        dev.Parameters[528].WriteToDevice((byte)0);
                    else
                        dev.Parameters[528].WriteToDevice((byte)1);
                    break;

                case "LuftEwt":
                    if (IsEnabled)
                        dev.Parameters[527].WriteToDevice((byte)0);
                    else
                        dev.Parameters[527].WriteToDevice((byte)1);
                    break;

                // Zone1 and Zone2 share parameter 977: switching on writes 1 or 2 respectively,
                // and switching off writes 0 for either.
                case "Zone1":
                    if (IsEnabled)
                        dev.Parameters[977].WriteToDevice((byte)0);
                    else
                        dev.Parameters[977].WriteToDevice((byte)1);
                    break;

                case "Zone2":
                    if (IsEnabled)
                        dev.Parameters[977].WriteToDevice((byte)0);
                    else
                        dev.Parameters[977].WriteToDevice((byte)2);
                    break;

                case "Nachheizung":
                    if (IsEnabled)
                        dev.Parameters[952].WriteToDevice((byte)0);
                    else
                        dev.Parameters[952].WriteToDevice((byte)1);
                    break;

                default:
                    break;
            }
            // Flips the backing field and raises the change notification. The next read of
            // IsEnabled still recomputes from ParameterDependency, which only ReadFromDevice
            // updates.
            if (IsEnabled)
                IsEnabled = false;
            else
                IsEnabled = true;
        }

        #endregion WriteToDevice
    }

    #endregion Schalttest
}
