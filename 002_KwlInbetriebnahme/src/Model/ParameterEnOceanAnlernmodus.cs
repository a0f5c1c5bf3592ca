/*
 * Models an EnOcean teach-in session as a multi-state parameter. ReadFromDevice pulls the learn
 * state from parameter 981 and the last received device data through the crawler: the device id,
 * the three EEP bytes and the sensor name. The display properties derive from those values.
 * Setters raise change notifications for their dependent display properties, so bound views
 * refresh after a read. WriteToDevice runs the command named by ParameterCommand, and the toggle
 * command relies on IsLearnmodeActive, which ReadFromDevice sets from the learn state.
 */
using System;
using System.Windows;
using KwlInbetriebnahme.Generic;
using HERMES.Interface;
using System.Collections.Generic;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterEnOceanAnlernmodus : ParameterMultiState
    {
        public string IconPath { get; set; }
        public string VirtualName { get; set; }
        public string FallbackValue;
        public string Identifier;
        private bool _isLearnmodeActive;
        /// <summary>
        /// The setter raises ButtonState and InfoState notifications on every assignment, even when
        /// the value is unchanged, unlike the other setters here, which compare first.
        /// </summary>
        public bool IsLearnmodeActive
        {
            get
            {
                return _isLearnmodeActive;
            }
            set
            {
                _isLearnmodeActive = value;
                OnPropertyChanged("ButtonState");
                OnPropertyChanged("InfoState");
            }
        }

        //Lernmodus - Wie definiert bei EnOcean; knx_main_p_981
        // 0 = "Lernmodus AUS",
        // 1 = "Lernmodus EIN, Reed-Kontakt gelesen",
        // 2 = "Lernmodus EIN, neues Gerät gelesen (2. Button drücken!)",
        // 3 = "Lernmodus AUS, neues EEP-Profil wird im EnOcean-Modul angelernt",
        // 4 = "Lernmodus EIN, Gerät/Bereits vorhandenes EEP nicht unterstützt ==> siehe EEPs freischalten oder Reset gemacht",
        // 5 = "Lernmodus EIN, neues Gerät gelesen,Gerät bereits in Datenbank vorhanden (überschreibt Daten neu)" 
        // 6 = "Lernmodus EIN, neues Gerät gelesen, Datenbank voll"
        private byte _learnState = 0;   //Parameter knx_main_p_981
        /// <summary>
        /// Notifies only on a real change, and also for LearnStateString, InfoText and
        /// ButtonSaveEnabled, which are computed from this byte.
        /// </summary>
        private byte LearnState
        {
            get { return _learnState; }
            set
            {
                if (_learnState != value)
                {
                    _learnState = value;
                    OnPropertyChanged("LearnState");
                    OnPropertyChanged("LearnStateString");
                    OnPropertyChanged("InfoText");
                    OnPropertyChanged("ButtonSaveEnabled");
                }
            }
        }

        /// <summary>
        /// State 0 maps to the off resource, states 1 to 3 to the on resource, and any other byte
        /// (4 to 6 in the table above, or larger) to the error resource; TryFindResource yields
        /// null for a missing key.
        /// </summary>
        public string LearnStateString
        {
            get
            {
                switch (LearnState)
                {
                    case 0: return App.Instance.TryFindResource("AUS") as string;
                    case 1:
                    case 2:
                    case 3: return App.Instance.TryFindResource("EIN") as string;
                    default: return App.Instance.TryFindResource("Fehler") as string;
                }
            }
        }
        /// <summary>
        /// Same grouping of states as LearnStateString but looked up under differently cased
        /// resource keys.
        /// </summary>
        public string VirtualValue
        {
            get
            {
                switch (LearnState)
                {
                    case 0: return App.Instance.TryFindResource("Aus") as string;
                    case 1:
                    case 2:
                    case 3: return App.Instance.TryFindResource("Ein") as string;
                    default: return App.Instance.TryFindResource("Fehler") as string;
                }
            }
        }

        /// <summary>
        /// True only in state 2, the state where a new device was read; this is the same condition
        /// as IsTeachInOkVisible.
        /// </summary>
        public bool ButtonSaveEnabled
        {
            get
            {
                if (LearnState == 2) return true;
                return false;
            }
        }
        public string ButtonState
        {
            get
            {
                if (IsLearnmodeActive) return App.Instance.TryFindResource("deaktivieren") as string;
                return App.Instance.TryFindResource("aktivieren") as string;
            }
        }
        /// <summary>
        /// Formats as eight zero-padded uppercase hex digits, e.g. 0x1A2B gives "00001A2B".
        /// </summary>
        public string DeviceIdString
        {
            get
            {
                return DeviceId.ToString("X8");
            }
        }
        private uint _deviceId = 0;     //knx_main_p_982
        /// <summary>
        /// Set only by ReadFromDevice; its notifications drive DeviceIdString.
        /// </summary>
        private uint DeviceId
        {
            get { return _deviceId; }
            set
            {
                if (_deviceId != value)
                {
                    _deviceId = value;
                    OnPropertyChanged("DeviceId");
                    OnPropertyChanged("DeviceIdString");
                }
            }
        }

        /// <summary>
        /// Its Key is what the SubmitSensorName command writes, so it must be non-null before that
        /// command runs.
        /// </summary>
        public ParameterValueState SelectedSensorValue { get; set; }
        /// <summary>
        /// Lookup table for SensorNameString; it must be assigned before that property is read,
        /// since foreach over null throws.
        /// </summary>
        public List<ParameterValueState> SensorTypesListed { get; set; }
        //knx_main_p_986
        private byte _sensorName = 0;
        public byte SensorName
        {
            get { return _sensorName; }
            set
            {
                if(_sensorName != value)
                {
                    _sensorName = value;
                    OnPropertyChanged("SensorName");
                    OnPropertyChanged("SensorNameString");
                }
            }
        }
        /// <summary>
        /// Each key is parsed as an int and an unparsable key becomes 0, so it matches SensorName
        /// 0; e.g. SensorName 3 with keys "1","3" returns the value of "3", and no match gives "-".
        /// </summary>
        public string SensorNameString
        {
            get
            {
                foreach (ParameterValueState state in SensorTypesListed)
                {
                    int i = 0;
                    int.TryParse(state.Key, out i);
                    if (SensorName == i) return state.Value;
                }
                return "-";
            }
        }

        //eep
        private byte _eepRORG = 0;
        public byte eepRORG 
        {
            get { return _eepRORG; }
            set
            {
                if (_eepRORG != value)
                {
                    _eepRORG = value;
                    OnPropertyChanged("eepRORG");
                    OnPropertyChanged("EEPstring");
                }
            }
        }
        private byte _eepFUNC = 0;
        public byte eepFUNC
        {
            get { return _eepFUNC; }
            set
            {
                if (_eepFUNC != value)
                {
                    _eepFUNC = value;
                    OnPropertyChanged("eepFUNC");
                    OnPropertyChanged("EEPstring");
                }
            }
        }
        private byte _eepTYP = 0;
        public byte eepTYP
        {
            get { return _eepTYP; }
            set
            {
                if (_eepTYP != value)
                {
                    _eepTYP = value;
                    OnPropertyChanged("eepTYP");
                    OnPropertyChanged("EEPstring");
                }
            }
        }
        /// <summary>
        /// Each byte becomes two hex digits separated by four spaces, e.g. RORG 0xA5, FUNC 0x02,
        /// TYP 0x05 gives "A5    02    05".
        /// </summary>
        public string EEPstring
        {
            get { return $"{eepRORG:X2}    {eepFUNC:X2}    {eepTYP:X2}"; }
        }

        /// <summary>
        /// User-entered EEP bytes written by SubmitEEpData, kept apart from the read-back
        /// eepRORG/eepFUNC/eepTYP so a device read does not overwrite the input.
        /// </summary>
        public byte SelectedEEpRORG { get; set; }
        public byte SelectedEEpFUNC { get; set; }
        public byte SelectedEEpTYP { get; set; }

        /// <summary>
        /// Exposed to callers through GetProperty("IsOkButtonVisible").
        /// </summary>
        public bool IsTeachInOkVisible()
        {
            if (this.LearnState == 2) return true; // OK button wird im Status 2 angezeigt
            return false;
        }

        // Status-Nachricht basierend auf dem Lernstatus (knx_main_p_981)
        public string InfoText
        {
            // State 0 and any byte above 6 give an empty string; states 1 to 6 each map to a hint
            // resource.
            get
            {
                switch (LearnState)
                {
                    case 0: return ""; // Lernmodus AUS,
                    case 1: return App.Instance.TryFindResource("EinlerntasteDruecken") as string; // Lernmodus EIN, Reed-Kontakt gelesen
                    case 2: return App.Instance.TryFindResource("EEpUeberpruefen") as string; // Lernmodus EIN, neues Gerät gelesen (2. Button drücken!)
                    case 3: return App.Instance.TryFindResource("EEpEingeben") as string; // Lernmodus AUS, neues EEP-Profil wird im EnOcean-Modul angelernt
                    case 4: return App.Instance.TryFindResource("GeraetNichtUnterstuetzt") as string; // Lernmodus EIN, Gerät/Bereits vorhandenes EEP nicht unterstützt ==> siehe EEPs freischalten oder Reset gemacht
                    case 5: return App.Instance.TryFindResource("GeraetBereitsVorhanden") as string; // Lernmodus EIN, neues Gerät gelesen (überschreibt Daten neu)"
                    case 6: return App.Instance.TryFindResource("GeraeteListeVoll") as string; // Lernmodus EIN, neues Gerät gelesen, Datenbank voll"

                    default: return "";
                }
            }
        }

        public string ParameterCommand { get; set; }

        /// <summary>
        /// Returns "-" while the element is disabled; otherwise RawValue and each state key are
        /// compared as ints, an unparsable string counting as 0, so a non-numeric RawValue matches
        /// the key "0".
        /// </summary>
        public override string Value
        {
            get
            {
                if (!this.isElementEnabled) return "-";
                int i = 0;
                int.TryParse(RawValue, out i);
                foreach (ParameterValueState state in this.ParameterStates)
                {
                    int j = 0;
                    int.TryParse(state.Key, out j);
                    if (i == j) return state.Value;
                }
                return "-";
            }
        }

        /// <summary>
        /// Does nothing when the command or device is null; an unknown command string is ignored.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            if (this.ParameterCommand == null) return;
            if (dev == null) return;
            switch (this.ParameterCommand)
            {
                // Writes the inverse of the cached flag as a string: active sends "0" (off),
                // inactive sends "1" (on).
                case "SwitchLearnMode":
                    if (this.IsLearnmodeActive)
                        dev.Parameters[981].WriteToDevice("0");
                    else
                        dev.Parameters[981].WriteToDevice("1");
                    break;
                // Sets learn state 1 and zeroes the device id, the EEP bytes and the sensor name
                // on the device; the local copies keep their values until the next ReadFromDevice.
                case "DropLastReceivedData":
                    dev.Parameters[981].WriteToDevice((byte)1); //preview
                    dev.Parameters[982].WriteToDevice((UInt32)(0)); //deviceID
                    dev.Parameters[983].WriteToDevice((byte)0); //RORG
                    dev.Parameters[984].WriteToDevice((byte)0); //FUNC
                    dev.Parameters[985].WriteToDevice((byte)0); //TYP
                    dev.Parameters[986].WriteToDevice((byte)0); //sensorname
                    break;
                // Writes 1 to parameter 1006; no local property changes here.
                case "SaveDeviceData":
                    dev.Parameters[1006].WriteToDevice((byte)1);
                    break;
                case "SubmitEEpData":
                    dev.Parameters[983].WriteToDevice(this.SelectedEEpRORG); //RORG
                    dev.Parameters[984].WriteToDevice(this.SelectedEEpFUNC); //FUNC
                    dev.Parameters[985].WriteToDevice(this.SelectedEEpTYP); //TYP
                    break;
                // Throws if SelectedSensorValue is null, because its Key is read directly.
                case "SubmitSensorName":
                    dev.Parameters[986].WriteToDevice(this.SelectedSensorValue.Key); //sensorname
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only "IsOkButtonVisible" is recognised; any other name yields null.
        /// </summary>
        public override object GetProperty(string Property)
        {
            if (Property == "IsOkButtonVisible")
                return this.IsTeachInOkVisible();

            return null;
        }

        /// <summary>
        /// Reads ParaId first but takes the learn state from the crawler's cached value of
        /// parameter 981; val is also what RawValue finally receives.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null) return;
            crawler.ReadFromDevice(this.ParaId);
            string val = crawler.RawValue(981); //LearnState
            try
            {
                byte parsedState = 0;
                // A failed parse, e.g. "abc" or "300" (above a byte), leaves parsedState at 0, so
                // the state falls back to learn mode off.
                byte.TryParse(val, out parsedState);
                this.LearnState = parsedState;
            }
            catch { }

            // Any nonzero state, including 3 and the error states 4 to 6, counts as active, which
            // makes SwitchLearnMode send "0" next.
            if (LearnState == 0) IsLearnmodeActive = false;
            else IsLearnmodeActive = true;

            crawler.ReadFromDevice(982); //DeviceID
            // Each id is fetched with ReadFromDevice before its typed value is taken, with 0 as
            // the default.
            this.DeviceId = crawler.ReadFromDevice<UInt32>(982, 0);
            crawler.ReadFromDevice(983); //RORG
            crawler.ReadFromDevice(984); //FUNC
            crawler.ReadFromDevice(985); //TYP
            this.eepRORG = crawler.ReadFromDevice<byte>(983, 0);
            this.eepFUNC = crawler.ReadFromDevice<byte>(984, 0);
            this.eepTYP = crawler.ReadFromDevice<byte>(985, 0);

            crawler.ReadFromDevice(986); //Sensor Name
            this.SensorName = crawler.ReadFromDevice<byte>(986, 0);

            // RawValue is assigned on the UI dispatcher only when a WPF application exists; Invoke
            // waits for it, and any exception is swallowed.
            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => RawValue = val));
                }
                catch { }
            }
        }
    }
}
