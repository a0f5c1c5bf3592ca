/*
 * Editable parameter models that move values between a device's numbered parameters and text shown
 * in a WPF interface. ReadFromDevice pulls values through a ParameterCrawler, builds a RawValue
 * string (for the date, time and IP models, '|'-separated parts), and assigns it on the
 * application dispatcher. The date, time and IP models' Value getters turn that string back into
 * formatted text. WriteToDevice sends the edited selection to the Device's parameters, in some
 * models with fixed pauses between writes. The EnOcean model also keeps typed per-field properties
 * whose setters notify their derived strings, and the dataset model copies writable parameters
 * from an XML file to the device while reporting progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using HERMES.Interface;
using System.Windows.Forms;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.Steuerelemente.DataCatcher;
using KwlInbetriebnahme.Steuerelemente.Picker;
using Application = System.Windows.Application;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// Shows one EnOcean device slot. ReadFromDevice fills the typed fields from parameters 987 to
    /// 995 at SubId and builds a summary RawValue and Name chosen by Identifier; WriteToDevice
    /// carries out the action named in ParameterCommand.
    /// </summary>
    [Serializable]
    public class ParameterEnOceanDeviceEdit : EditableParameterBase
    {
        #region properties

        public string DisplayName { get; set; }
        public string DisplayValue { get; set; }
        public string Identifier { get; set; }
        public string FallbackValue { get; set; }

        /// <summary>
        /// These only mirror RawValue and FallbackValue, so bindings to them see whatever
        /// ReadFromDevice last stored or the configured fallback text.
        /// </summary>
        public string VirtualValue { get { return RawValue; } }
        public string VirtualName { get { return FallbackValue; } }

        /// <summary>
        /// SelectedSensorValue's Key is what the SubmitSensorName command writes to parameter 991;
        /// SensorTypesListed supplies the key/label pairs used to turn SensorName into text.
        /// </summary>
        public ParameterValueState SelectedSensorValue { get; set; }
        public List<ParameterValueState> SensorTypesListed { get; set; }

        private byte _sensorName;
        public byte SensorName
        {
            get { return _sensorName; }
            // Setters in this class notify only when the value changes, and also raise the derived
            // string property so bound labels refresh; setting SensorName from 2 to 5 raises both
            // SensorName and SensorNameString.
            set { if (_sensorName != value) { _sensorName = value; OnPropertyChanged("SensorName"); OnPropertyChanged("SensorNameString"); } }
        }
        public string SensorNameString
        {
            get 
            {
                // Linear search where the first match wins. A key that does not parse as an int
                // counts as 0 and so matches SensorName 0. With keys "1" and "2", SensorName 7
                // gives "-".
                foreach (ParameterValueState V in SensorTypesListed)
                {
                    int intVal = 0;
                    int.TryParse(V.Key, out intVal);
                    if (SensorName == intVal) return V.Value;
                }
                return "-";
            }
        }

        private UInt32 _deviceId;
        public string DeviceIdString
        {
            // Eight upper-case, zero-padded hex digits: DeviceId 0x1A2B gives "00001A2B".
            get { return DeviceId.ToString("X8"); }
        }
        /// <summary>
        /// Private, set only by ReadFromDevice and exposed to bindings through DeviceIdString,
        /// which its setter also notifies.
        /// </summary>
        private UInt32 DeviceId
        {
            get { return _deviceId; }
            set { if (_deviceId != value) { _deviceId = value; OnPropertyChanged("DeviceId"); OnPropertyChanged("DeviceIdString"); } }
        }
        private byte _eepRORG;
        public byte eepRORG
        {
            get { return _eepRORG; }
            set { if (_eepRORG != value) { _eepRORG = value; OnPropertyChanged("eepRORG"); OnPropertyChanged("EEPstring"); } }
        }
        private byte _eepFUNC;
        public byte eepFUNC
        {
            get { return _eepFUNC; }
            set { if (_eepFUNC != value) { _eepFUNC = value; OnPropertyChanged("eepFUNC"); OnPropertyChanged("EEPstring"); } }
        }
        private byte _eepTYP;
        public byte eepTYP
        {
            get { return _eepTYP; }
            set { if (_eepTYP != value) { _eepTYP = value; OnPropertyChanged("eepTYP"); OnPropertyChanged("EEPstring"); } }
        }
        public string EEPstring
        {
            // Three two-digit hex bytes separated by four spaces: RORG 0xA5, FUNC 0x02, TYP 0x05
            // gives "A5    02    05".
            get { return eepRORG.ToString("X2") + "    " + eepFUNC.ToString("X2") + "    " + eepTYP.ToString("X2"); }
        }

        private uint _measurement1Type;
        public uint Measurement1Type
        {
            get { return _measurement1Type; }
            set { if (_measurement1Type != value) { _measurement1Type = value; OnPropertyChanged("Measurement1Type"); OnPropertyChanged("Measurement1String"); } }
        }
        public string Measurement1String 
        {
            get
            {
                // Codes 0 to 6 map to localized resource texts, and any higher code gives an empty
                // string. If a resource key is missing, TryFindResource with "as string" yields
                // null.
                switch (Measurement1Type)
                {
                    case 0: return App.Instance.TryFindResource("EnOceanKeinMesswert") as string;
                    case 1: return App.Instance.TryFindResource("EnOceanTasterTCode") as string;
                    case 2: return App.Instance.TryFindResource("EnOceanTemperatur") as string;
                    case 3: return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as string;
                    case 4: return App.Instance.TryFindResource("EnOceanCo2ppm") as string;
                    case 5: return App.Instance.TryFindResource("EnOceanVocppm") as string;
                    case 6: return App.Instance.TryFindResource("EnOceanVocId") as string;
                    default: return "";
                }
            }
        }

        private uint _measurement2Type;
        public uint Measurement2Type
        {
            get { return _measurement2Type; }
            set { if (_measurement2Type != value) { _measurement2Type = value; OnPropertyChanged("Measurement2Type"); OnPropertyChanged("Measurement2String"); } }
        }
        public string Measurement2String
        {
            get
            {
                // Same table as Measurement1String except code 1, which uses the
                // EnOceanTasterDauer text instead of EnOceanTasterTCode.
                switch (Measurement2Type)
                {
                    case 0: return App.Instance.TryFindResource("EnOceanKeinMesswert") as string;
                    case 1: return App.Instance.TryFindResource("EnOceanTasterDauer") as string;
                    case 2: return App.Instance.TryFindResource("EnOceanTemperatur") as string;
                    case 3: return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as string;
                    case 4: return App.Instance.TryFindResource("EnOceanCo2ppm") as string;
                    case 5: return App.Instance.TryFindResource("EnOceanVocppm") as string;
                    case 6: return App.Instance.TryFindResource("EnOceanVocId") as string;
                    default: return "";
                }
            }
        }

        private float _measurement1Value;
        public float Measurement1Value
        {
            get { return _measurement1Value; }
            set { if (_measurement1Value != value) { _measurement1Value = value; OnPropertyChanged("Measurement1Value"); OnPropertyChanged("Measurement1ValueString"); } }
        }
        public string Measurement1ValueString
        {
            // Rounds to one decimal with the current culture's separator, so 21.46 becomes "21.5".
            get { return string.Format("{0:0.0}", Measurement1Value); }
        }
        private float _measurement2Value;
        public float Measurement2Value
        {
            get { return _measurement2Value; }
            set { if (_measurement2Value != value) { _measurement2Value = value; OnPropertyChanged("Measurement2Value"); OnPropertyChanged("Measurement2ValueString"); } }
        }
        public string Measurement2ValueString
        {
            get { return string.Format("{0:0.0}", Measurement2Value); }
        }
        private byte _deviceStatus;
        public byte DeviceStatus
        {
            get { return _deviceStatus; }
            set { if (_deviceStatus != value) { _deviceStatus = value; OnPropertyChanged("DeviceStatus"); OnPropertyChanged("DeviceStatusString"); } }
        }
        public string DeviceStatusString 
        {
            get 
            {
                // Status bytes 0, 1 and 2 map to resource texts; any other byte shows as an empty
                // string.
                switch (DeviceStatus)
                {
                    case 0: return App.Instance.TryFindResource("GeraetOhneTimeout") as string;
                    case 1: return App.Instance.TryFindResource("OK") as string;
                    case 2: return App.Instance.TryFindResource("inaktiv") as string;
                    default: return "";
                }
            }
        }

        /// <summary>
        /// The summary built by CreateValueString, for example "Typ:" followed by sensor labels.
        /// </summary>
        public override string Value { get { return RawValue; } }

        #endregion properties

        #region methods

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null) return;

            // For each parameter the crawler is asked by ID first, and only then is the typed
            // value at this object's SubId taken. The EEP bytes 988 to 990 are all requested
            // before any of them is read.
            crawler.ReadFromDevice(987);
            this.DeviceId = crawler.ReadFromDevice<UInt32>(987, SubId);
            crawler.ReadFromDevice(988);
            crawler.ReadFromDevice(989);
            crawler.ReadFromDevice(990);
            this.eepRORG = crawler.ReadFromDevice<byte>(988, SubId);
            this.eepFUNC = crawler.ReadFromDevice<byte>(989, SubId);
            this.eepTYP = crawler.ReadFromDevice<byte>(990, SubId);
            crawler.ReadFromDevice(991);
            this.SensorName = crawler.ReadFromDevice<byte>(991, SubId);
            crawler.ReadFromDevice(995);
            byte DevType = crawler.ReadFromDevice<byte>(995, SubId);
            // Parameter 995 packs both measurement kinds in one byte. The low nibble goes to
            // Measurement1Type and the high nibble to Measurement2Type, so 0x42 gives 2 and 4,
            // shown as the temperature and CO2 ppm texts.
            this.Measurement1Type = (uint)((DevType & 0x0F) >> 0);
            this.Measurement2Type = (uint)((DevType & 0xF0) >> 4);

            crawler.ReadFromDevice(993);
            crawler.ReadFromDevice(994);
            this.Measurement1Value = crawler.ReadFromDevice<float>(993, SubId);
            this.Measurement2Value = crawler.ReadFromDevice<float>(994, SubId);
            crawler.ReadFromDevice(992);
            this.DeviceStatus = crawler.ReadFromDevice<byte>(992, SubId);

            // Both summaries pick their slot from Identifier, not from SubId: "EditEnOceanDev3"
            // reads slot 2. They query parameters 980, 987 and 993 to 995 through the crawler
            // again.
            string val = CreateValueString(Identifier, dev, crawler);
            string name = CreateNameString(Identifier, dev, crawler);

            // RawValue and Name are assigned through the WPF dispatcher so their change
            // notifications occur on the UI thread. Without a running Application neither changes,
            // and exceptions from Invoke are swallowed, so they don't propagate out of the read.
            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => this.RawValue = val));
                    Application.Current.Dispatcher.Invoke(new Action(() => this.Name = name));
                }
                catch { }
            }   
        }
        /// <summary>
        /// Selects what WriteToDevice does. A null or unknown command, or a null device, sends
        /// nothing.
        /// </summary>
        public string ParameterCommand { get; set; }
        public override void WriteToDevice(Device dev)
        {
            if (ParameterCommand != null)
            {
                if (dev != null)
                {
                    switch (ParameterCommand)
                    {
                        case "SubmitSensorName":
                            // The selected sensor's key string goes to parameter 991 at this
                            // slot's SubId.
                            dev.Parameters[991].WriteToDevice(SelectedSensorValue.Key, SubId);
                            break;
                        case "DeleteDevice":
                            // Parameter 1007 receives a one-based slot number at sub 0: SubId 2
                            // writes 3. The byte cast wraps, so SubId 255 would write 0.
                            byte sub = (byte)(SubId + 1);
                            dev.Parameters[1007].WriteToDevice<byte>(sub, 0);
                            break;
                        default: break;
                    }
                }
            }
        }
        private string CreateNameString(string Ident, Device dev, ParameterCrawler crawler)
        {
            // EditEnOceanDev1 to EditEnOceanDev8 map to zero-based slots 0 to 7. Any other
            // identifier returns FallbackValue without touching the device.
            switch (Ident)
            {
                case "EditEnOceanDev1": return CreateActNameStringEnOcean(dev, 0, crawler);
                case "EditEnOceanDev2": return CreateActNameStringEnOcean(dev, 1, crawler);
                case "EditEnOceanDev3": return CreateActNameStringEnOcean(dev, 2, crawler);
                case "EditEnOceanDev4": return CreateActNameStringEnOcean(dev, 3, crawler);
                case "EditEnOceanDev5": return CreateActNameStringEnOcean(dev, 4, crawler);
                case "EditEnOceanDev6": return CreateActNameStringEnOcean(dev, 5, crawler);
                case "EditEnOceanDev7": return CreateActNameStringEnOcean(dev, 6, crawler);
                case "EditEnOceanDev8": return CreateActNameStringEnOcean(dev, 7, crawler);

                default: return this.FallbackValue;
            }
        }
        /// <summary>
        /// The SubId parameter shadows the inherited SubId, so the slot read here is the one passed
        /// by CreateNameString.
        /// </summary>
        private string CreateActNameStringEnOcean(Device dev, ushort SubId, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(980);
            // Parameter 980 sub 0 is parsed as a count. Zero or unparsable text leaves count 0, so
            // the fallback is returned without reading 987.
            string CountDevString = crawler.RawValue(980, 0);
            ushort count = 0;
            ushort.TryParse(CountDevString, out count);

            if (count > 0)
            {
                crawler.ReadFromDevice(987);
                UInt32 DeviceId = crawler.ReadFromDevice<UInt32>(987, SubId);

                // DeviceId 0x0012ABCD gives the DeviceID resource text followed by " 0012ABCD"; an
                // ID of zero falls back to FallbackValue.
                if (DeviceId != 0) return (App.Instance.TryFindResource("DeviceID") as string) + string.Format(" {0:X8}", DeviceId);
            }
            return this.FallbackValue;
        }
        private string CreateActValueStringEnOcean(Device dev, ushort SubId, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(980);
            string CountDevString = crawler.RawValue(980, 0);
            ushort count = 0;
            ushort.TryParse(CountDevString, out count);
            // Upper bound for both nibbles of parameter 995.
            const int MAX_DEVTYPE = 6;

            // With a device count of 0 the result stays the bare "Typ:".
            string returnString = "Typ:";

            if (count > 0)
            {
                crawler.ReadFromDevice(995); crawler.ReadFromDevice(993); crawler.ReadFromDevice(994);
                byte DevType = crawler.ReadFromDevice<byte>(995, SubId);
                uint M1Type = (uint)((DevType & 0x0F) >> 0);
                uint M2Type = (uint)((DevType & 0xF0) >> 4);

                // A nibble above 6 empties the whole summary rather than giving a partial one:
                // DevType 0x71 gives M2Type 7 and returns "".
                if (M1Type > MAX_DEVTYPE) return "";
                if (M2Type > MAX_DEVTYPE) return "";

                // The first label is appended directly after "Typ:", the second after four spaces.
                // UNKNOWN0, UNKNOWN6 and unnamed values add nothing, so a device with only a
                // second type shows "Typ:" and four spaces before its label.
                switch ((EnOceanDeviceType_e)M1Type)
                {
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2: returnString = string.Format("{0}{1}", returnString, App.Instance.TryFindResource("CO2") as string); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF: returnString = string.Format("{0}{1}", returnString, App.Instance.TryFindResource("rF") as string); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC: returnString = string.Format("{0}{1}", returnString, App.Instance.TryFindResource("VOC") as string); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER: returnString = string.Format("{0}{1}", returnString, App.Instance.TryFindResource("EnOceanTaster") as string); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR: returnString = string.Format("{0}{1}", returnString, "T"); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN0:
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN6:
                        break;
                    default: break;
                }
                switch ((EnOceanDeviceType_e)M2Type)
                {
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2: returnString = string.Format("{0}    {1}", returnString, App.Instance.TryFindResource("CO2") as string); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF: returnString = string.Format("{0}    {1}", returnString, App.Instance.TryFindResource("rF") as string); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC: returnString = string.Format("{0}    {1}", returnString, App.Instance.TryFindResource("VOC") as string); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER: returnString = string.Format("{0}    {1}", returnString, App.Instance.TryFindResource("EnOceanTaster") as string); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR: returnString = string.Format("{0}    {1}", returnString, "T"); break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN0:
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_UNKNOWN6:
                        break;
                    default: break;
                }
            }
            return returnString;
        }

        /// <summary>
        /// Same identifier-to-slot mapping as CreateNameString, but an unknown identifier gives ""
        /// instead of FallbackValue.
        /// </summary>
        private string CreateValueString(string Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "EditEnOceanDev1": return CreateActValueStringEnOcean(dev, 0, crawler);
                case "EditEnOceanDev2": return CreateActValueStringEnOcean(dev, 1, crawler);
                case "EditEnOceanDev3": return CreateActValueStringEnOcean(dev, 2, crawler);
                case "EditEnOceanDev4": return CreateActValueStringEnOcean(dev, 3, crawler);
                case "EditEnOceanDev5": return CreateActValueStringEnOcean(dev, 4, crawler);
                case "EditEnOceanDev6": return CreateActValueStringEnOcean(dev, 5, crawler);
                case "EditEnOceanDev7": return CreateActValueStringEnOcean(dev, 6, crawler);
                case "EditEnOceanDev8": return CreateActValueStringEnOcean(dev, 7, crawler);

                default: return "";
            }
        }
        #endregion methods
    }

    /// <summary>
    /// Multi-state parameter carrying a confirmation text. ActualMessage returns ConfirmMessage,
    /// and its setter discards the value, so a binding writing ActualMessage leaves the text
    /// unchanged.
    /// </summary>
    [Serializable]
    public class ParameterVirtualMultiStateWithConfirmation : ParameterVirtualMultiState
    {
        #region properties

        public string ConfirmMessage { get; set; }
        public string ActualMessage { get { return ConfirmMessage; } set { } }

        #endregion properties

        #region methods
        #endregion methods
    }

    /// <summary>
    /// Moves a whole parameter set between the device and an XML file. The direction is chosen by
    /// Identifier, and the transfer starts only when the selected state key is "1"; the progress
    /// properties drive the upload display.
    /// </summary>
    [Serializable]
    public class ParameterDataset : ParameterVirtualMultiState
    {
        private double _ProgressValue;
        private int _ProgressMin;
        private int _ProgressMax;
        /// <summary>
        /// Assigning this public field directly raises no notification; bound UI follows only
        /// assignments through DatasetUploadVisibility.
        /// </summary>
        public bool _DatasetUploadVisibility;

        #region properties
        /// <summary>
        /// Empty, so this entry shows no device value.
        /// </summary>
        public override string Value { get { return ""; } }
        /// <summary>
        /// These setters notify on every assignment, even of an equal value, so each per-parameter
        /// increment in WriteDatasetToDevice reaches the bar.
        /// </summary>
        public double ProgressValue { get { return this._ProgressValue; } set { this._ProgressValue = value; this.OnPropertyChanged("ProgressValue"); } }
        public int ProgressMin { get { return this._ProgressMin; } set { this._ProgressMin = value; this.OnPropertyChanged("ProgressMin"); } }
        public int ProgressMax { get { return this._ProgressMax; } set { this._ProgressMax = value; this.OnPropertyChanged("ProgressMax"); } }
        public bool DatasetUploadVisibility { get { return this._DatasetUploadVisibility; } set { this._DatasetUploadVisibility = value; this.OnPropertyChanged("DatasetUploadVisibility"); } }
        #endregion properties

        #region methods

        public override void WriteToDevice(Device dev)
        {
            switch (Identifier)
            {
                case "ReadDataset":
                    if (ActualState().Key == "1")
                    {
                        // Device values are read before the dialog opens, so the saved file holds
                        // the values from that read. Cancelling the dialog discards them without
                        // saving.
                        dev.ReadAllParameterValues(true);
                        SaveFileDialog dialog = new SaveFileDialog();
                        dialog.Filter = "xml files (*.xml)|*.xml";
                        dialog.FilterIndex = 1;
                        dialog.RestoreDirectory = true;
                        
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            dev.WriteToFile(dialog.FileName);
                        }
                    }
                    break;
                case "WriteDataset":
                    if (ActualState().Key == "1")
                    {
                        OpenFileDialog dialog = new OpenFileDialog();
                        dialog.Filter = "xml files (*.xml)|*.xml";
                        dialog.FilterIndex = 1;
                        dialog.RestoreDirectory = true;

                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            // The range 0 to 100 matches progressStep, which WriteDatasetToDevice
                            // computes as 100 divided by the file's parameter count.
                            ProgressMin = 0;
                            ProgressMax = 100;
                            ProgressValue = 0;
                            DatasetUploadVisibility = true;

                            // Runs synchronously on the calling thread; the progress display is
                            // hidden again only after the whole upload returns.
                            WriteDatasetToDevice(dev, dialog.FileName);

                            DatasetUploadVisibility = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {

        }
        private void WriteDatasetToDevice(Device dev, string Filename)
        {
            // The file is loaded first. A null result returns before parameter 96 is set to "1",
            // so the device is left untouched.
            Device xmlDevice = Device.ReadFromFile(Filename);
            double progressStep = 0f;

            // Parameter 96 is set to "1" before the copy and to "0" after it. Because 96 is also
            // in the exclusion list, the file's own value for it is not written during the
            // transfer.
            Parameter transferFlag = dev.Parameters[96];

            if (xmlDevice == null) return;

            transferFlag.WriteToDevice("1", 0);

            if (xmlDevice.Parameters.Count > 0)
            {
                // A file with 250 parameters gives a step of 0.4. An empty file leaves the step at
                // 0, and the bar jumps to its maximum at the end.
                progressStep = 100f / xmlDevice.Parameters.Count;
            }

            if (xmlDevice != null && dev != null)
            {
                foreach (Parameter p in xmlDevice.Parameters.Values)
                {
                    Parameter parameter;

                    // Only IDs the live device also defines are written; IDs found only in the
                    // file just advance the progress.
                    if (dev.Parameters.TryGetValue(p.ParameterID, out parameter))
                    {
                        // A parameter counts as writable if its copy from the file has any of the
                        // four write access flags set.
                        if ((p.AccessModes & (HERMES.Interface.ParameterAccessMode.WriteFactory | HERMES.Interface.ParameterAccessMode.WriteOEM | HERMES.Interface.ParameterAccessMode.WriteElse | HERMES.Interface.ParameterAccessMode.WriteUser)) != 0)
                        {
                            if (p.Values == null)
                            {
                                ProgressValue += progressStep;
                                continue;
                            }
                            else if (!IsValidParameterForTransfer(p.ParameterID))
                            {
                                ProgressValue += progressStep;
                                continue;
                            }
                            else
                            {
                                // Checks the first SubIDCount entries. A single null skips the
                                // whole parameter, so no partially filled value set is written.
                                bool hasNullValue = false;
                                for (ushort i = 0; i < p.SubIDCount; i++)
                                {
                                    if (p.Values[i] == null)
                                    {
                                        hasNullValue = true;
                                    }
                                }

                                if (hasNullValue)
                                {
                                    ProgressValue += progressStep;
                                    continue;
                                }

                                // All sub values are sent in one call, followed by a 50 ms pause
                                // before the next parameter.
                                parameter.WriteToDevice(p.Values);
                                System.Threading.Thread.Sleep(50);

                                ProgressValue += progressStep;
                            }
                        }
                        else
                        {
                            ProgressValue += progressStep;
                        }
                        // Pumps queued window messages so progress changes can be drawn while this
                        // loop blocks the UI thread. Parameters skipped through continue don't
                        // pump.
                        System.Windows.Forms.Application.DoEvents();
                    }
                    else
                    {
                        ProgressValue += progressStep;
                    }
                }
            }

            // Forces the bar full despite float rounding: three steps of 33.333 add up to just
            // under 100.
            ProgressValue = ProgressMax;

            transferFlag.WriteToDevice("0", 0);
        }

        /// <summary>
        /// Returning false skips a parameter even when it is writable. The list includes 96, the
        /// transfer flag, and 92, which ParameterTime and ParameterDate write.
        /// </summary>
        private bool IsValidParameterForTransfer(UInt16 ParaID)
        {
            switch (ParaID)
            {
                case 4:
                case 13:
                case 28:
                case 29:
                case 30:
                case 91:
                case 92:
                case 93:
                case 94:
                case 95:
                case 96:
                case 236:
                case 237:
                case 238:
                case 245:
                    return false;
                default:
                    return true;
            }
        }
        #endregion methods
    }

    /// <summary>
    /// Edits the hours and minutes held in parameter 92, subs 3 and 4.
    /// </summary>
    [Serializable]
    public class ParameterTime : EditableParameterBase
    {
        #region properties
        private TimeSpan _selectedTime;

        /// <summary>
        /// Notifies on every assignment, even of an equal value.
        /// </summary>
        public TimeSpan SelectedTime { get { return this._selectedTime; } set { this._selectedTime = value; this.OnPropertyChanged("SelectedTime"); } }
        #endregion properties

        #region methods
        public override void WriteToDevice(Device dev)
        {
            // Hours go to sub 3, minutes to sub 4 and 0 to sub 5, with a 500 ms pause after each
            // write, so the call blocks about 1.5 s. Seconds of SelectedTime are not sent.
            dev.Parameters[92].WriteToDevice<ushort>((ushort)this.SelectedTime.Hours, 3);
            System.Threading.Thread.Sleep(500);
            dev.Parameters[92].WriteToDevice<ushort>((ushort)this.SelectedTime.Minutes, 4);
            System.Threading.Thread.Sleep(500);
            dev.Parameters[92].WriteToDevice<ushort>(0, 5);
            System.Threading.Thread.Sleep(500);
        }
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null) return;

            crawler.ReadFromDevice(92);
            // Only subs 3 and 4 are read, giving RawValue "hours|minutes".
            string valString1 = crawler.RawValue(92, 3);
            string valString2 = crawler.RawValue(92, 4);

            string val = valString1 + "|" + valString2;

            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => this.RawValue = val));
                }
                catch { }
            }
        }
        #endregion methods

        public override string Value
        {
            get
            {
                string retVal = "";
                // Each part is parsed as a ushort, with unparsable or out-of-range text giving 0.
                // Each is padded to two digits and the parts are joined with ":", so "8|5" gives
                // "08:05".
                string[] stringArray = this.RawValue.Split(new char[] { '|' });

                for (int i = 0; i < stringArray.Count(); i++)
                {
                    ushort val = 0;
                    ushort.TryParse(stringArray[i], out val);
                    if(i != 0)retVal += ":"; // positionsabhängig
                    retVal += string.Format("{0:00.}", val);
                }
                return retVal;
            }
        }
        public ParameterTime()
        {
            // The editor starts at the current local time of day.
            this.SelectedTime = DateTime.Now.TimeOfDay;
        }
    }

    /// <summary>
    /// Edits the date held in parameter 92: year at sub 0, month at sub 1, day at sub 2.
    /// </summary>
    [Serializable]
    public class ParameterDate : EditableParameterBase
    {
        #region properties
        public DateTime SelectedDate { get; set; }
        #endregion properties

        #region methods
        public override void WriteToDevice(Device dev)
        {
            // The three parts go out with 500 ms pauses between them; the time subs 3 to 5 are not
            // written here.
            dev.Parameters[92].WriteToDevice<ushort>((ushort)this.SelectedDate.Year, 0);
            System.Threading.Thread.Sleep(500);
            dev.Parameters[92].WriteToDevice<ushort>((ushort)this.SelectedDate.Month, 1);
            System.Threading.Thread.Sleep(500);
            dev.Parameters[92].WriteToDevice<ushort>((ushort)this.SelectedDate.Day, 2);
        }
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null) return;

            crawler.ReadFromDevice(92);
            string valString0 = crawler.RawValue(92, 0);
            string valString1 = crawler.RawValue(92, 1);
            string valString2 = crawler.RawValue(92, 2);

            // Reordered to day|month|year so Value shows the day first.
            string val = valString2 + "|" + valString1 + "|" + valString0;

            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => this.RawValue = val));
                }
                catch { }
            }
        }
        #endregion methods

        public override string Value
        {
            get
            {
                string retVal = "";
                // "15|3|2024" gives "15.03.2024". The year keeps all four digits because the
                // format only pads to at least two.
                string[] stringArray = this.RawValue.Split(new char[] { '|' });

                for (int i = 0; i < stringArray.Count(); i++)
                {
                    ushort val = 0;
                    ushort.TryParse(stringArray[i], out val);
                    if (i != 0) retVal += "."; // positionsabhängig
                    retVal += string.Format("{0:00.}", val);
                }
                return retVal;
            }
        }
        public ParameterDate()
        {
            this.SelectedDate = DateTime.Now.Date;
        }
    }

    /// <summary>
    /// Edits one date stored packed into a single UInt32 at ParaId sub 0.
    /// </summary>
    [Serializable]
    public class ParameterFerienDatum : EditableParameterBase
    {
        #region properties

        public DateTime SelectedDate { get; set; }

        #endregion properties

        #region methods

        public override void WriteToDevice(Device dev)
        {
            // Layout is year minus 2000 from bit 14, month from bit 21 and day from bit 25. For
            // 2024-03-15: 24<<14 = 393216, 3<<21 = 6291456, 15<<25 = 503316480, giving a total of
            // 510001152.
            UInt32 val = 0;
            val |= (uint)((this.SelectedDate.Year - 2000) << 14);
            val |= (uint)((this.SelectedDate.Month) << 21);
            val |= (uint)((this.SelectedDate.Day) << 25);

            dev.Parameters[this.ParaId].WriteToDevice<UInt32>(val, 0);

            try
            {
                // The value is read back so the display shows what the device holds. If the read
                // throws, val keeps the packed value just written.
                val = dev.Parameters[this.ParaId].ReadFromDevice<UInt32>(0);
            }
            catch { }
            
            // The masks take 7 bits of year offset, 4 bits of month and 5 bits of day, so only
            // years 2000 to 2127 come back unchanged. 510001152 decodes to 2024, 3 and 15.
            string valStr0 = (((val >> 14) & 127) + 2000).ToString();
            string valStr1 = ((val >> 21) & 15).ToString();
            string valStr2 = ((val >> 25) & 31).ToString();

            // Same day|month|year order as ParameterDate, so Value gives "15.03.2024".
            string valStr = valStr2 + "|" + valStr1 + "|" + valStr0;

            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => this.RawValue = valStr));
                }
                catch { }
            }
        }
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            UInt32 val = 0;

            if (dev == null) return;

            crawler.ReadFromDevice(this.ParaId);
            // Decoded with the same shifts and masks as the read-back in WriteToDevice.
            val = crawler.ReadFromDevice<UInt32>(this.ParaId, 0);

            string valStr0 = (((val >> 14) & 127) + 2000).ToString();
            string valStr1 = ((val >> 21) & 15).ToString();
            string valStr2 = ((val >> 25) & 31).ToString();

            string valStr = valStr2 + "|" + valStr1 + "|" + valStr0;

            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => this.RawValue = valStr));
                }
                catch { }
            }
        }
        #endregion methods

        public override string Value
        {
            get
            {
                string retVal = "";
                string[] stringArray = this.RawValue.Split(new char[] { '|' });

                for (int i = 0; i < stringArray.Count(); i++)
                {
                    ushort val = 0;
                    ushort.TryParse(stringArray[i], out val);
                    if (i != 0) retVal += "."; // positionsabhängig
                    retVal += string.Format("{0:00.}", val);
                }
                return retVal;
            }
        }
        public ParameterFerienDatum()
        {
            this.SelectedDate = DateTime.Now.Date;
        }
    }

    /// <summary>
    /// Edits an IPv4 address stored as four octets at subs 0 to 3 of ParaId.
    /// </summary>
    [Serializable]
    public class ParameterIpAdr : EditableParameterBase
    {
        #region properties

        public KwlIpAdr SelectedIp { get; set; }

        #endregion properties

        #region methods

        public override void WriteToDevice(Device dev)
        {
            // Each octet keeps only its low 8 bits, so 300 would be sent as 44. The casts run
            // before the device null check.
            byte iIpAdr1 = (byte)this.SelectedIp.IpAdr1;
            byte iIpAdr2 = (byte)this.SelectedIp.IpAdr2;
            byte iIpAdr3 = (byte)this.SelectedIp.IpAdr3;
            byte iIpAdr4 = (byte)this.SelectedIp.IpAdr4;

            if (dev != null)
            {
                dev.Parameters[this.ParaId].WriteToDevice<byte>(iIpAdr1, 0);
                dev.Parameters[this.ParaId].WriteToDevice<byte>(iIpAdr2, 1);
                dev.Parameters[this.ParaId].WriteToDevice<byte>(iIpAdr3, 2);
                dev.Parameters[this.ParaId].WriteToDevice<byte>(iIpAdr4, 3);
            }
        }
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null) return;

            crawler.ReadFromDevice(this.ParaId);
            string valStr1 = crawler.RawValue(this.ParaId, 0);
            string valStr2 = crawler.RawValue(this.ParaId, 1);
            string valStr3 = crawler.RawValue(this.ParaId, 2);
            string valStr4 = crawler.RawValue(this.ParaId, 3);

            string val = valStr1 + "|" + valStr2 + "|" + valStr3 + "|" + valStr4;

            int iStr1 = 0;
            int iStr2 = 0;
            int iStr3 = 0;
            int iStr4 = 0;
            int.TryParse(valStr1, out iStr1);
            int.TryParse(valStr2, out iStr2);
            int.TryParse(valStr3, out iStr3);
            int.TryParse(valStr4, out iStr4);

            // SelectedIp is replaced directly, not through the dispatcher, and unparsable parts
            // become 0.
            SelectedIp = new KwlIpAdr(iStr1, iStr2, iStr3, iStr4);

            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => this.RawValue = val));
                }
                catch { }
            }
        }
        #endregion methods

        public override string Value
        {
            get
            {
                string retVal = "";
                string[] stringArray = this.RawValue.Split(new char[] { '|' });

                for (int i = 0; i < stringArray.Count(); i++)
                {
                    ushort val = 0;
                    ushort.TryParse(stringArray[i], out val);
                    if (i != 0) retVal += "."; // positionsabhängig
                    retVal += string.Format("{0:000.}", val);
                }
                return retVal;
            }
        }
        public ParameterIpAdr()
        {
            // Default address shown until the first read from the device.
            this.SelectedIp = new KwlIpAdr(192, 168, 1, 100);
        }
    }
}
