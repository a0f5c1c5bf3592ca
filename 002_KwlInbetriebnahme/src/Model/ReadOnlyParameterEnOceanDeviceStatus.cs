/*
 * Read-only status view of one EnOcean device slot. ReadFromDevice uses the parameter's own SubId
 * to fetch the slot's device id, EEP bytes, sensor name code, two measurement types and values,
 * and a status byte from device parameters 987 to 995 through the crawler. It stores them in
 * properties whose setters notify both themselves and the text properties derived from them. It
 * then builds a summary of measurement kinds as RawValue and a device-id caption as Name, each for
 * the slot that Identifier names. Both are assigned through the WPF dispatcher, and display texts
 * come from application resources looked up by key.
 */
using HERMES.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ReadOnlyParameterEnOceanDeviceStatus : ReadOnlyParameterVirtual
    {
        // public properties to un-/wrap the private variables to and/or from the parameters
        private byte _sensorName;
        /// <summary>
        /// Backing fields; in this class each is changed only through its property, so bindings on
        /// the matching text property are refreshed.
        /// </summary>
        private UInt32 _deviceId;
        private byte _eepRORG;
        private byte _eepFUNC;
        private byte _eepTYP;
        private UInt32 _measurement1Type;
        private UInt32 _measurement2Type;
        private float _measurement1Value;
        private float _measurement2Value;
        private byte _deviceStatus;

        public ParameterValueState SelectedSensorValue { get; set; }
        /// <summary>
        /// Lookup for SensorNameString: keys are numeric text compared with SensorName, values are
        /// display names. It is iterated with foreach, so it has to be assigned before
        /// SensorNameString is read.
        /// </summary>
        public List<ParameterValueState> SensorTypesListed { get; set; }

        public byte SensorName
		{
            get { return _sensorName; }
            // Like every setter here, it raises notifications only when the value actually
            // changes, and it also raises the dependent text property, here SensorNameString.
            set { if (_sensorName != value) { _sensorName = value; OnPropertyChanged("SensorName"); OnPropertyChanged("SensorNameString"); } }
        }

        public string SensorNameString
        {
            get
            {
                foreach (ParameterValueState pvs in SensorTypesListed)
                {
                    // A key that does not parse leaves keyInt at 0 and so matches SensorName 0;
                    // the first matching entry wins, and no match gives "-".
                    int.TryParse(pvs.Key, out int keyInt);
                    if (SensorName == keyInt)
                        return pvs.Value;
                }

                return "-";
            }
        }

        public string DeviceIdString
        {
            // Always eight upper-case hex digits with leading zeros, e.g. 305 gives "00000131".
            get { return DeviceId.ToString("X8"); }
        }

        /// <summary>
        /// Private, but it still raises notifications so that DeviceIdString bindings refresh.
        /// </summary>
        private UInt32 DeviceId
        {
            get { return _deviceId; }
            set { if (_deviceId != value) { _deviceId = value; OnPropertyChanged("DeviceId"); OnPropertyChanged("DeviceIdString"); } }
        }

        public byte eepRORG
        {
            get { return _eepRORG; }
            set { if (_eepRORG != value) { _eepRORG = value; OnPropertyChanged("eepRORG"); OnPropertyChanged("EEPstring"); } }
        }

        public byte eepFUNC
        {
            get { return _eepFUNC; }
            set { if (_eepFUNC != value) { _eepFUNC = value; OnPropertyChanged("eepFUNC"); OnPropertyChanged("EEPstring"); } }
        }

        public byte eepTYP
        {
            get { return _eepTYP; }
            set { if (_eepTYP != value) { _eepTYP = value; OnPropertyChanged("eepTYP"); OnPropertyChanged("EEPstring"); } }
        }

        public string EEPstring
        {
            // Three two-digit hex bytes separated by four spaces, e.g. 0xA5, 0x02 and 0x05 give
            // "A5    02    05".
            get { return eepRORG.ToString("X2") + "    " + eepFUNC.ToString("X2") + "    " + eepTYP.ToString("X2"); }
        }

        public UInt32 Measurement1Type
		{
            get { return _measurement1Type; }
            set { if (_measurement1Type != value) { _measurement1Type = value; OnPropertyChanged("Measurement1Type"); OnPropertyChanged("Measurement1String"); } }
        }

        public string Measurement1String
		{
            get
            {
                // Codes 0 to 6 pick a resource text and anything else gives an empty string.
                // TryFindResource returns null for a missing key, so a missing resource yields
                // null. Only code 1 uses a different resource than Measurement2String.
                switch (Measurement1Type)
                {
                    case 0:
                        return App.Instance.TryFindResource("EnOceanKeinMesswert") as string;
                    case 1:
                        return App.Instance.TryFindResource("EnOceanTasterTCode") as string;
                    case 2:
                        return App.Instance.TryFindResource("EnOceanTemperatur") as string;
                    case 3:
                        return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as string;
                    case 4:
                        return App.Instance.TryFindResource("EnOceanCo2ppm") as string;
                    case 5:
                        return App.Instance.TryFindResource("EnOceanVocppm") as string;
                    case 6:
                        return App.Instance.TryFindResource("EnOceanVocId") as string;
                    default:
                        return "";
                }
            }
        }

        public UInt32 Measurement2Type
        {
            get { return _measurement2Type; }
            set { if (_measurement2Type != value) { _measurement2Type = value; OnPropertyChanged("Measurement2Type"); OnPropertyChanged("Measurement2String"); } }
        }

        public string Measurement2String
        {
            get
            {
                switch (Measurement2Type)
                {
                    case 0:
                        return App.Instance.TryFindResource("EnOceanKeinMesswert") as string;
                    case 1:
                        return App.Instance.TryFindResource("EnOceanTasterDauer") as string;
                    case 2:
                        return App.Instance.TryFindResource("EnOceanTemperatur") as string;
                    case 3:
                        return App.Instance.TryFindResource("EnOceanFeuchtigkeit") as string;
                    case 4:
                        return App.Instance.TryFindResource("EnOceanCo2ppm") as string;
                    case 5:
                        return App.Instance.TryFindResource("EnOceanVocppm") as string;
                    case 6:
                        return App.Instance.TryFindResource("EnOceanVocId") as string;
                    default:
                        return "";
                }
            }
        }

        public float Measurement1Value
        {
            get { return _measurement1Value; }
            set { if (_measurement1Value != value) { _measurement1Value = value; OnPropertyChanged("Measurement1Value"); OnPropertyChanged("Measurement1ValueString"); } }
        }

        public string Measurement1ValueString
		{
            // One decimal place in the current culture, rounded, e.g. 22.04 gives "22.0".
            get { return String.Format("{0:0.0}", Measurement1Value); }
        }

        public float Measurement2Value
        {
            get { return _measurement2Value; }
            set { if (_measurement2Value != value) { _measurement2Value = value; OnPropertyChanged("Measurement2Value"); OnPropertyChanged("Measurement2ValueString"); } }
        }

        public string Measurement2ValueString
        {
            get { return String.Format("{0:0.0}", Measurement2Value); }
        }

        public byte DeviceStatus
        {
            get { return _deviceStatus; }
            set { if (_deviceStatus != value) { _deviceStatus = value; OnPropertyChanged("DeviceStatus"); OnPropertyChanged("DeviceStatusString"); } }
        }

        public string DeviceStatusString
        {
            get
            {
                // Codes 0, 1 and 2 map to resource texts; any other status gives an empty string.
                switch (DeviceStatus)
                {
                    case 0:
                        return App.Instance.TryFindResource("GeraetOhneTimeout") as string;
                    case 1:
                        return App.Instance.TryFindResource("OK") as string;
                    case 2:
                        return App.Instance.TryFindResource("inaktiv") as string;
                    default:
                        return "";
                }
            }
        }


        public override string Value
		{
            // RawValue holds the measurement-kind summary that ReadFromDevice builds, so that is
            // what Value shows.
            get { return RawValue; }
        }

        /// <summary>
        /// Maps Identifier ActEnOceanDev1 to ActEnOceanDev8 onto slots 0 to 7, e.g. ActEnOceanDev3
        /// reads slot 2; any other identifier keeps FallbackValue.
        /// </summary>
        private string CreateNameString(string Ident, Device dev, Generic.ParameterCrawler crawler)
		{
            switch(Ident)
			{
                case "ActEnOceanDev1":
                    return CreateActNameStringEnOcean(dev, 0, crawler);
                case "ActEnOceanDev2":
                    return CreateActNameStringEnOcean(dev, 1, crawler);
                case "ActEnOceanDev3":
                    return CreateActNameStringEnOcean(dev, 2, crawler);
                case "ActEnOceanDev4":
                    return CreateActNameStringEnOcean(dev, 3, crawler);
                case "ActEnOceanDev5":
                    return CreateActNameStringEnOcean(dev, 4, crawler);
                case "ActEnOceanDev6":
                    return CreateActNameStringEnOcean(dev, 5, crawler);
                case "ActEnOceanDev7":
                    return CreateActNameStringEnOcean(dev, 6, crawler);
                case "ActEnOceanDev8":
                    return CreateActNameStringEnOcean(dev, 7, crawler);
                default:
                    return FallbackValue;
            }
		}
        /// <summary>
        /// Parameter 980 sub-index 0 must parse as a number above 0, and unparseable text leaves
        /// PowerAct at 0. Only then is the slot's id read from 987. A nonzero id gives the DeviceID
        /// resource text, a space and the id in eight hex digits; every other case returns
        /// FallbackValue.
        /// </summary>
        private string CreateActNameStringEnOcean(Device dev, UInt16 SubId, Generic.ParameterCrawler crawler) 
        {
            crawler.ReadFromDevice(980);
            string PowerCrawlerValue = crawler.RawValue(980, 0);

            UInt16 PowerAct = 0;
            UInt16.TryParse(PowerCrawlerValue, out PowerAct);

            if (PowerAct > 0)
            {
                crawler.ReadFromDevice(987);
                UInt32 idTest = crawler.ReadFromDevice<UInt32>(987, SubId);
                if (idTest != 0)
                {

                    return (App.Instance.TryFindResource("DeviceID") as string) + $@" {idTest:X8}";
                }
            }

            return FallbackValue;
        }
       
        /// <summary>
        /// Same identifier-to-slot mapping as CreateNameString, but an unknown identifier gives an
        /// empty string instead of FallbackValue.
        /// </summary>
        private string CreateValueString(string Ident, Device dev, Generic.ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "ActEnOceanDev1":
                    return CreateActValueStringEnOcean(dev, 0, crawler);
                case "ActEnOceanDev2":
                    return CreateActValueStringEnOcean(dev, 1, crawler);
                case "ActEnOceanDev3":
                    return CreateActValueStringEnOcean(dev, 2, crawler);
                case "ActEnOceanDev4":
                    return CreateActValueStringEnOcean(dev, 3, crawler);
                case "ActEnOceanDev5":
                    return CreateActValueStringEnOcean(dev, 4, crawler);
                case "ActEnOceanDev6":
                    return CreateActValueStringEnOcean(dev, 5, crawler);
                case "ActEnOceanDev7":
                    return CreateActValueStringEnOcean(dev, 6, crawler);
                case "ActEnOceanDev8":
                    return CreateActValueStringEnOcean(dev, 7, crawler);
                default:
                    return "";
            }
        }
        /// <summary>
        /// The SubId argument selects the slot whose type byte is read.
        /// </summary>
        private string CreateActValueStringEnOcean(Device dev, UInt16 SubId, Generic.ParameterCrawler crawler)
        {
            // get power , check for existing connection
            crawler.ReadFromDevice(980);
            string PowerCrawlerValue = crawler.RawValue(980, 0);

            UInt16 PowerAct = 0;
            UInt16.TryParse(PowerCrawlerValue, out PowerAct);

            // The EnOceanType resource text is the prefix; when parameter 980 is not above 0, that
            // prefix alone is returned.
            string retVal = App.Instance.TryFindResource("EnOceanType") as string;

            if (PowerAct > 0)
            {
                crawler.ReadFromDevice(995);
                crawler.ReadFromDevice(993);
                crawler.ReadFromDevice(994);

                // The slot's type byte packs two four-bit codes: the low nibble is the first kind
                // and the high nibble the second, e.g. 0x32 gives 2 and 3.
                byte deviceType = crawler.ReadFromDevice<byte>(995, SubId);
                UInt32 deviceType1 = (UInt32)(deviceType & 0xf);
                UInt32 deviceType2 = (UInt32)((deviceType >> 4) & 0xf); 
               

                // A nibble of 7 or more returns an empty string, dropping even the prefix.
                if (deviceType1 >= 7)
                    return "";
                if (deviceType2 >= 7)
                    return "";


                // Each known kind appends its resource text or "T", and kinds without a case add
                // nothing; concatenating a null resource adds nothing either.
                switch((EnOceanDeviceType_e)deviceType1)
				{
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
                        retVal +=  (App.Instance.TryFindResource("CO2") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
                        retVal += (App.Instance.TryFindResource("rF") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
                        retVal += (App.Instance.TryFindResource("VOC") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
                        retVal += (App.Instance.TryFindResource("EnOceanTaster") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
                        retVal += "T";
                        break;
                    default:
                        break;
                }

                // The second kind is appended after four spaces, the same separator EEPstring
                // uses.
                switch ((EnOceanDeviceType_e)deviceType2)
                {
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
                        retVal += "    " + (App.Instance.TryFindResource("CO2") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
                        retVal += "    " + (App.Instance.TryFindResource("rF") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
                        retVal += "    " + (App.Instance.TryFindResource("VOC") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
                        retVal += "    " + (App.Instance.TryFindResource("EnOceanTaster") as string);
                        break;
                    case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
                        retVal += "    " + "T";
                        break;
                    default:
                        break;
                }
            }

            return retVal;
        }



        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
            if (dev == null)
                return;

            // Every typed read follows a crawler.ReadFromDevice call for the same parameter id,
            // and all of them use this parameter's SubId, not the slot that Identifier names.
            crawler.ReadFromDevice(987);
            DeviceId = crawler.ReadFromDevice<UInt32>(987, SubId);
            crawler.ReadFromDevice(988);
            crawler.ReadFromDevice(989);
            crawler.ReadFromDevice(990);
            eepRORG = crawler.ReadFromDevice<byte>(988, SubId);
            eepFUNC = crawler.ReadFromDevice<byte>(989, SubId);
            eepTYP = crawler.ReadFromDevice<byte>(990, SubId);
            crawler.ReadFromDevice(991);
            SensorName = crawler.ReadFromDevice<byte>(991, SubId);
            crawler.ReadFromDevice(995);
            byte Measurement12Type = crawler.ReadFromDevice<byte>(995, SubId);
            // Low nibble is type 1 and high nibble type 2, e.g. 0x21 gives 1 and 2; unlike the
            // summary text, codes 7 and above are kept here and simply show as empty strings.
            Measurement1Type = (UInt32)(Measurement12Type & 0x0f);
            Measurement2Type = ((UInt32)(Measurement12Type >> 4) & 0x0f);
            crawler.ReadFromDevice(993);
            crawler.ReadFromDevice(994);
            Measurement1Value = crawler.ReadFromDevice<float>(993, SubId);
            Measurement2Value = crawler.ReadFromDevice<float>(994, SubId);
            crawler.ReadFromDevice(992);
            DeviceStatus = crawler.ReadFromDevice<byte>(992, SubId);


            // The summary is built before the caption; both re-read parameter 980 and take their
            // slot from Identifier.
            string value = CreateValueString(Identifier, dev, crawler);
            string name = CreateNameString(Identifier, dev, crawler);

            
            // Without a running WPF application, RawValue and Name stay unchanged; otherwise both
            // are set synchronously on the UI thread.
            if (App.Current != null) // Because of using the WPF Application
			{
                // Exceptions from either call are swallowed, so if the second call fails, RawValue
                // is already updated while Name keeps its old text.
                try
                {
                    App.Current.Dispatcher.Invoke(new Action(() => this.RawValue = value));
                    App.Current.Dispatcher.Invoke(new Action(() => this.Name = name));
                }
                catch
                {
                }
               
            }
           
        }
    }

}
