/*
 * Presents one of several device values, selected by the Identifier string, as a multi-state
 * parameter. CreateValueString reads the relevant device parameter through the crawler and returns
 * the raw value. CreateNameString returns the display name and, for the home mode and fan level,
 * also rewrites RawValue. Value and VirtualValue turn RawValue into text through ParameterStates,
 * and WriteToDevice uses Identifier to choose which parameters receive RawValue, often fixed ids
 * rather than ParaId. The fan level merges three device sources into one raw value: "6" when 485
 * is "1", "5" when 229 is "1", otherwise the level from 226.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using KwlInbetriebnahme.Generic;
using HERMES.Interface;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterVirtualMultiState : EditableParameterBase
    {
        public string IconPath { get; set; } 
        public string VirtualName { get; set; }
        /// <summary>
        /// Filter identifiers show the dirty or OK resource depending on RawValue "1"; action-like
        /// identifiers show an empty string; fan level and switch contact show Value only while
        /// enabled, otherwise a fixed resource; the setter discards assignments.
        /// </summary>
        public string VirtualValue {
            get
            {
                switch (Identifier)
                {
                    case "HomeBetriebsart": 
                        return Value;
                    case "HomeLuftstufe":
                        if (this.IsElementEnabled) return Value;
                        return App.Instance.TryFindResource("DruckkonstantBetrieb") as string;
                    case "Geraetefilter":
                        if (RawValue == "1") return App.Instance.TryFindResource("Verschmutzt") as string;
                        return App.Instance.TryFindResource("InOrdnung") as string;
                    case "Schaltkontakt":
                        if (this.IsElementEnabled) return Value;
                        return App.Instance.TryFindResource("Bypass") as string;
                    case "WebserverReset":
                        return "";
                    case "EnOceanDeleteAll":
                        return "";
                    case "Anleitung":
                        return "";
                    case "FilterRaum":
                        return "";
                    case "Raumfilter":
                        if (RawValue == "1") return App.Instance.TryFindResource("Verschmutzt") as string;
                        return App.Instance.TryFindResource("InOrdnung") as string;
                    case "FilterGeraet":
                        return "";
                    case "FilterAussen":
                        return "";
                    case "Aussenfilter":
                        if (RawValue == "1") return App.Instance.TryFindResource("Verschmutzt") as string;
                        return App.Instance.TryFindResource("InOrdnung") as string;
                    case "Werkseinstellung":
                        return "";
                    default:
                        return Value;
                }
            }
            set
            {

            }
        }
        public List<ParameterValueState> ParameterStates { get; set; }
        /// <summary>
        /// Compares keys as exact strings, unlike Value, which compares ints, so RawValue "05"
        /// finds nothing here but matches key "5" in Value; returns null when nothing matches.
        /// </summary>
        public ParameterValueState ActualState()
        {
            return ParameterStates.FirstOrDefault(x => x.Key == RawValue);
        }

        /// <summary>
        /// Name returned by CreateNameString for identifiers without their own case there.
        /// </summary>
        public string FallbackValue;
        /// <summary>
        /// Selects the branch taken in every switch of this class, so a new identifier needs cases
        /// in the read, write and display switches.
        /// </summary>
        public string Identifier;

        /// <summary>
        /// RawValue and keys are parsed as ints, an unparsable string becoming 0; with no match, a
        /// disabled fan level shows the constant-pressure resource, and everything else shows "-".
        /// </summary>
        public override string Value
        {
            get
            {
                int i = 0;
                int.TryParse(RawValue, out i);
                foreach (ParameterValueState state in ParameterStates)
                {
                    int j = 0;
                    int.TryParse(state.Key, out j);
                    if (i == j) return state.Value;
                }
                if (Identifier == "HomeLuftstufe")
                {
                    if (!IsElementEnabled) return App.Instance.TryFindResource("DruckkonstantBetrieb") as string;
                }
                return "-";
            }
        }
        public override void WriteToDevice(Device dev)
        {
            switch (Identifier)
            {
                // Writes 0 to 229 before sending the mode to 522, clearing the flag that
                // CreateValueString reads as fan level "5".
                case "HomeBetriebsart":
                    dev.Parameters[229].WriteToDevice((byte)0);
                    dev.Parameters[522].WriteToDevice(RawValue);
                    break;
                case "HomeLuftstufe":
                    // Level "5" is sent only as flag 1 on parameter 229; every other value, "6"
                    // included, clears 229 and goes to 225, while reads take the level from 226.
                    if (RawValue == "5")
                    {
                        dev.Parameters[229].WriteToDevice((byte)1);
                    }
                    else
                    {
                        dev.Parameters[229].WriteToDevice((byte)0);
                        dev.Parameters[225].WriteToDevice(RawValue);
                    }
                    break;
                case "HomeJahreszeit":
                    dev.Parameters[523].WriteToDevice(RawValue);
                    break;
                case "Geraetefilter":
                    // These identifiers write RawValue back to their own ParaId with SubId.
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Schaltkontakt":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "EnOceanDeleteAll":
                    // Only when RawValue is "1", parameters 987 to 995 are overwritten with
                    // eight-element zero arrays: uint for 987, float for 993 and 994, byte for the
                    // rest.
                    if (RawValue == "1")
                    {
                        dev.Parameters[987].WriteToDevice(new uint[] { 0, 0, 0, 0, 0, 0, 0, 0 });
                        dev.Parameters[988].WriteToDevice(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 });
                        dev.Parameters[989].WriteToDevice(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 });
                        dev.Parameters[990].WriteToDevice(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 });
                        dev.Parameters[991].WriteToDevice(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 });
                        dev.Parameters[992].WriteToDevice(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 });
                        dev.Parameters[993].WriteToDevice(new float[] { 0, 0, 0, 0, 0, 0, 0, 0 });
                        dev.Parameters[994].WriteToDevice(new float[] { 0, 0, 0, 0, 0, 0, 0, 0 });
                        dev.Parameters[995].WriteToDevice(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 });
                    }
                    break;
                case "FilterRaum":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Raumfilter":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "FilterGeraet":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "FilterAussen":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Aussenfilter":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Werkseinstellung":
                    // Unlike the neighbouring cases, this write passes no SubId.
                    dev.Parameters[ParaId].WriteToDevice(RawValue);
                    break;
                case "WebserverReset":
                    dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
                    break;
                case "Anleitung":
                    // An empty RawValue does nothing; otherwise a process is started with RawValue
                    // as its file name, and any failure shows a message box instead of
                    // propagating.
                    if(RawValue != "" )
                    {
                        try
                        {
                            Process p = new Process();
                            ProcessStartInfo s = new ProcessStartInfo(RawValue);
                            p.StartInfo = s;
                            p.Start();
                            p.Dispose();
                        }
                        catch
                        {
                            System.Windows.Forms.MessageBox.Show("Datei konnte nicht geöffnet werden");
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Reads the value and then the name; the name helper can change RawValue on a background
        /// thread for the home mode and fan level before the dispatcher assignment below, so the
        /// change is noted before it runs.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null) return;
            string val = CreateValueString(this.Identifier, dev, crawler);
            bool changed = RawValue != val;
            string name = CreateNameString(this.Identifier, dev, crawler);

            if (Application.Current != null)
            {
                try
                {
                    if (changed)
                    {
                        // RawValue is set on the dispatcher only when the value changed, then
                        // VirtualValue is notified from the calling thread; VirtualName is
                        // assigned on every read. With no Application.Current neither is set,
                        // though CreateNameString may already have changed RawValue.
                        Application.Current.Dispatcher.Invoke(new Action(() => RawValue = val));
                        OnPropertyChanged("VirtualValue");
                    }
                    Application.Current.Dispatcher.Invoke(new Action(() => VirtualName = name));
                }
                catch { }
            }
        }
        /// <summary>
        /// For the home mode, and for the fan level when 485 is not "1", it sets RawValue and
        /// returns Value, so the name is the text of the current state; when 485 is "1" it returns
        /// Name without touching RawValue.
        /// </summary>
        private string CreateNameString(string Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "HomeBetriebsart":
                    crawler.ReadFromDevice(522);
                    RawValue = crawler.RawValue(522);
                    return Value;
                case "HomeLuftstufe":
                    crawler.ReadFromDevice(485);
                    if (crawler.RawValue(485) == "1")
                    {
                        OnPropertyChanged("VirtualValue");
                        return Name;
                    }
                    else
                    {
                        crawler.ReadFromDevice(229);
                        if (crawler.RawValue(229) == "1")
                        {
                            // Mirrors CreateValueString, which also turns flag 229 = "1" into
                            // level "5".
                            RawValue = "5";
                        }
                        else
                        {
                            crawler.ReadFromDevice(226);
                            RawValue = crawler.RawValue(226);
                        }
                        return Value;
                    }
                case "Schaltkontakt":
                    return Name;
                case "WebserverReset":
                    return Name;
                case "EnOceanDeleteAll":
                    return Name;
                default:
                    return FallbackValue;
            }
        }
        /// <summary>
        /// Fan level example: 485 "0" and 229 "1" gives "5"; 485 "0", 229 "0" and 226 "2" gives
        /// "2". Several identifiers read fixed ids (243, 524, 242, 244), while others read ParaId
        /// with SubId.
        /// </summary>
        private string CreateValueString(string Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "HomeBetriebsart":
                    crawler.ReadFromDevice(522);
                    return crawler.RawValue(522);
                case "HomeLuftstufe":
                    crawler.ReadFromDevice(485);
                    if (crawler.RawValue(485) == "1") return "6";
                    else
                    {
                        crawler.ReadFromDevice(229);
                        if (crawler.RawValue(229) == "1") return "5";
                        crawler.ReadFromDevice(226);
                        return crawler.RawValue(226);
                    }
                case "HomeJahreszeit":
                    crawler.ReadFromDevice(523);
                    return crawler.RawValue(523);
                case "Geraetefilter":
                    crawler.ReadFromDevice(243);
                    return crawler.RawValue(243);
                case "Schaltkontakt":
                    crawler.ReadFromDevice(524);
                    return crawler.RawValue(524);
                case "WebserverReset":
                    crawler.ReadFromDevice(ParaId);
                    return crawler.RawValue(ParaId, SubId);
                case "FilterRaum":
                    crawler.ReadFromDevice(ParaId);
                    return crawler.RawValue(ParaId, SubId);
                case "Raumfilter":
                    crawler.ReadFromDevice(242);
                    return crawler.RawValue(242);
                case "FilterGeraet":
                    crawler.ReadFromDevice(ParaId);
                    return crawler.RawValue(ParaId, SubId);
                case "FilterAussen":
                    crawler.ReadFromDevice(ParaId);
                    return crawler.RawValue(ParaId, SubId);
                case "Aussenfilter":
                    crawler.ReadFromDevice(244);
                    return crawler.RawValue(244);
                // Returns "0" without reading the device, so after each read RawValue holds "0"
                // and WriteToDevice does not clear the EnOcean data.
                case "EnOceanDeleteAll":
                    return "0";
                // Identifiers such as Anleitung and Werkseinstellung land here, and their RawValue
                // becomes "" after a read.
                default:
                    return "";
            }
        }
    }
}
