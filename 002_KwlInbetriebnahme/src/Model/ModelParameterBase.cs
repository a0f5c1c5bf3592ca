/*
 * The abstract ParameterBase is the model for one device parameter or menu group shown in the
 * commissioning UI. Its XmlInclude list lets XmlSerializer write and read a tree of concrete
 * subclasses through the base type. Reading follows one path: ReadFromDevice gets strings from the
 * ParameterCrawler, joins sub-index values with "|" when SubIdCount is set, and assigns RawValue
 * on the WPF dispatcher thread. That assignment raises change notifications for both RawValue and
 * Value, and each subclass derives its display Value from RawValue. Writing sends RawValue to
 * dev.Parameters[ParaId]. Editable subclasses step RawValue by Increment and clamp it to
 * [MinValue, MaxValue].
 */
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Schema;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterHomeLeftGroup))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterHomeRightGroup))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterGroup))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualGroup))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterGroupWithEnterMsgIfDisabled))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterGroupWithMsgAndAction))]
    [System.Xml.Serialization.XmlInclude(typeof(EditableParameterBase))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterBase))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterBinary))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterMultiState))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterMultiStateWithEnterMsg))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterMultiStateWithConfirmation))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualMultiState))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualMultiStateBetriebsart))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualMultiStateWithConfirmation))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualFloat))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterDataset))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterSchalttest))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterCodeInput))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterEnOceanAnlernmodus))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterEnOceanDeviceEdit))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterTime))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterDate))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterIpAdr))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterFloat))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterFloatWithMinMaxDependency))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleOldEdit))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleNewEdit))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleOldZoneEdit))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleNewZoneEdit))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleOldShow))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleNewShow))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleOldZoneShow))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleNewZoneShow))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleOldCopy))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleNewCopy))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterInbetriebnahmeAbschluss))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterSingleError))]
    [System.Xml.Serialization.XmlInclude(typeof(RootParameter))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterFerienDatum))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterFloat))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterMultiState))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterIpSubnet))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterString))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterVersion))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterVirtual))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterHinweis))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterError))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterDatumUhrzeit))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterEnOceanDeviceStatus))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterTimeZoneSelection))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterString))]
    public abstract class ParameterBase : INotifyPropertyChanged
    {
        // These dependency lists stay null until they are assigned. ParameterBase itself only
        // stores them through the properties below and never evaluates them.
        protected List<ParameterVisibilityDependency> _visibilityDependency = null;
        protected List<ParameterVisibilityDependency> _enabledDependency = null;
        protected List<ParameterVisibilityDependency> _enabledStyleDependency = null;
        // Backing flags for the three state properties, all false on construction. Write them
        // through the properties; a direct field write raises no PropertyChanged.
        protected bool isElementVisible;
        protected bool isElementEnabled;
        protected bool isElementEnabledStyle;

        // Copies the event to a local first, so a handler removed between the null check and the
        // call cannot cause a NullReferenceException.
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public List<ParameterVisibilityDependency> VisibilityDependency
        {
            get
            {
                return _visibilityDependency;
            }
            set
            {
                _visibilityDependency = value;
            }
        }

        public List<ParameterVisibilityDependency> EnabledDependency
        {
            get
            {
                return _enabledDependency;
            }
            set
            {
                _enabledDependency = value;
            }
        }

        public List<ParameterVisibilityDependency> EnabledStyleDependency
        {
            get
            {
                return _enabledStyleDependency;
            }
            set
            {
                _enabledStyleDependency = value;
            }
        }

        // The setter raises PropertyChanged only when the value really changes, so bindings are
        // not refreshed by repeated equal assignments. IsElementEnabled and IsElementEnabledStyle
        // follow the same rule.
        public bool IsElementVisible
        {
            get
            {
                return isElementVisible;
            }
            set
            {
                if (isElementVisible != value)
                {
                    isElementVisible = value;
                    OnPropertyChanged("IsElementVisible");
                }
            }
        }

        public bool IsElementEnabled
        {
            get
            {
                return isElementEnabled;
            }
            set
            {
                if (isElementEnabled != value)
                {
                    isElementEnabled = value;
                    OnPropertyChanged("IsElementEnabled");
                }
            }
        }

        public bool IsElementEnabledStyle
        {
            get
            {
                return isElementEnabledStyle;
            }
            set
            {
                if (isElementEnabledStyle != value)
                {
                    isElementEnabledStyle = value;
                    OnPropertyChanged("IsElementEnabledStyle");
                }
            }
        }

        public bool ExcludedFromProtocoll { get; set; }
        public string Name { get; set; }
        // ParaId is the index used in dev.Parameters and in every crawler call. SubId selects the
        // sub-index when SubIdCount is 0. When SubIdCount is greater than 0, the readers fetch
        // sub-indices 0 to SubIdCount-1 instead and ignore SubId.
        public ushort ParaId { get; set; }
        public ushort SubId { get; set; }
        public ushort SubIdCount { get; set; }
        public ushort GroupId { get; set; }
        public ushort BaseGroupId { get; set; }
        public ushort SortIndex { get; set; }
        public bool IsVirtualGroup { get; set; }

        private string _rawValue = null;
        // Raw device text. The setter raises change events for both RawValue and Value on every
        // assignment, even when the text is the same, because subclasses compute Value from
        // RawValue.
        public string RawValue
        {
            get
            {
                return _rawValue;
            }
            set
            {
                _rawValue = value;
                OnPropertyChanged("RawValue");
                OnPropertyChanged("Value");
            }
        }

        // Display text derived from RawValue by each subclass. Some subclasses throw here, so
        // callers must not read it on those types.
        public abstract string Value { get; }

        // By default nothing is read, so RawValue keeps its current content. Only subclasses that
        // override this method take values from the device.
        public virtual void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {

        }

        // Passes the whole RawValue string and SubId to the device parameter at ParaId. The value
        // is neither split nor converted here.
        public virtual void WriteToDevice(Device dev)
        {
            dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
        }

        // The base implementation returns null for every property name.
        public virtual object GetProperty(string Property)
        {

            return null;
        }

        // MemberwiseClone copies field references, so the copy shares the dependency lists with
        // the original. It also gets the PropertyChanged delegate, so the original's subscribers
        // are notified by the copy too.
        public ParameterBase ShallowCopy()
        {
            return (ParameterBase)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// ParaId and SubId are held as strings. ParameterMultiStateWithEnterMsg parses them with
    /// ushort.TryParse and uses preset ids when parsing fails.
    /// </summary>
    [Serializable]
    public class ParameterAction
    {
        public string ParaId { get; set; }
        public string SubId { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Used as ParameterMultiStateWithEnterMsg.MessageDependency. Value is compared as an exact
    /// string with the raw device value.
    /// </summary>
    [Serializable]
    public class ParameterCheck : ParameterAction
    {
    }

    [Serializable]
    public class RootParameter : ParameterBase
    {
        /// <summary>
        /// Reading Value on the root throws NotImplementedException.
        /// </summary>
        public override string Value
        {
            get
            {
                throw new NotImplementedException();
            }
        }
    }

    [Serializable]
    public abstract class ReadOnlyParameterBase : ParameterBase
    {
        public string IconPath { get; set; }

        /// <summary>
        /// Takes values through crawler.RawValue only. Unlike EditableParameterBase, it does not
        /// first call dev.Parameters[ParaId].ReadFromDevice. A null device returns early and leaves
        /// RawValue unchanged.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            string val = "";
            
            if (dev == null)
                return;
            
            // Example: with SubIdCount 3 and crawler values "4", "0" and "7" for sub-indices 0 to
            // 2, val becomes "4|0|7".
            if (this.SubIdCount > 0)
            {
                for (ushort n = 0; n < SubIdCount; n++)
                {
                    if (n != 0)
                        val += "|";
                    val += crawler.RawValue(ParaId, n);
                }
            }
            else
                val = crawler.RawValue(ParaId, SubId);

            // RawValue is assigned through the dispatcher so that its change notifications reach
            // WPF bindings on the UI thread. Without an Application object, RawValue is not
            // updated. Exceptions from Invoke are swallowed and leave the old value.
            try
            {
                if (App.Current != null)
                    App.Current.Dispatcher.Invoke(() => RawValue = val);
            }
            catch
            {
            }
        }
    }

    [Serializable]
    public abstract class EditableParameterBase : ParameterBase
    {
        /// <summary>
        /// Adds edit metadata and numeric stepping. The step and clamp methods work only when
        /// RawValue parses as a float.
        /// </summary>
        public string IconPath { get; set; }
        public string EditText { get; set; }

        /// <summary>
        /// Virtual so that subclasses can compute the limits. change_value, CanIncrement and
        /// CanDecrement all read these getters.
        /// </summary>
        public virtual float MinValue { get; set; }
        public virtual float MaxValue { get; set; }
        public float Increment { get; set; }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            string val = "";
            
            if (dev == null)
                return;
            // First asks the device parameter to refresh and ignores any failure, then still
            // builds the value from the crawler. A failed refresh can therefore show the crawler's
            // previous value.
            try {
                dev.Parameters[ParaId].ReadFromDevice();
            }
            catch
            {
            }
            if (this.SubIdCount > 0)
            {
                for (ushort n = 0; n < SubIdCount; n++)
                {
                    if (n != 0)
                        val += "|";
                    val += crawler.RawValue(ParaId, n);
                }
            }
            else
                val = crawler.RawValue(ParaId, SubId);

            // Unlike the read-only variant, exceptions thrown by Invoke here propagate to the
            // caller.
            if (App.Current != null)
                App.Current.Dispatcher.Invoke(() => RawValue = val);
        }

        /// <summary>
        /// A RawValue that cannot be parsed is left untouched. Otherwise the sum is clamped, and
        /// the Max check comes first, so MinValue wins if Min is greater than Max. Example:
        /// RawValue "9.5", Increment 1, MaxValue 10 gives 10.5, which is clamped to "10". Parsing
        /// and ToString use the current culture.
        /// </summary>
        private void change_value(float incr)
        {
            
            float val = 0;
            if (float.TryParse(RawValue, out val ) )
            {
                val += incr;
                if (val > MaxValue)
                    val = MaxValue;
                if (val < MinValue)
                    val = MinValue;
                RawValue = val.ToString();
            }
        }

        public void ValueIncrement()
        {
            change_value(Increment);
        }

        public void ValueDecrement()
        {
            change_value(-Increment);
        }

        /// <summary>
        /// True only for a numeric RawValue strictly below MaxValue. The size of Increment is not
        /// considered, because change_value clamps any overshoot.
        /// </summary>
        public bool CanIncrement()
        {
            float val = 0;
            if (float.TryParse(RawValue, out val))
            {
                if (val < MaxValue)
                    return true;
            }
            return false;
        }

        public bool CanDecrement()
        {
            float val = 0;
            if (float.TryParse(RawValue, out val))
            {
                if (val > MinValue)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Starts at "0" so that a new instance has a numeric value that the step methods can
        /// parse.
        /// </summary>
        public EditableParameterBase()
        {
            RawValue = "0";
        }
    }

    [Serializable]
    public class ParameterGroup : ParameterBase
    {
        public string IconPath { get; set; }

        /// <summary>
        /// A group displays its Name; RawValue is not used.
        /// </summary>
        public override string Value
        {
            get
            {
                return Name;
            }
        }
    }

    [Serializable]
    public class ParameterVirtualGroup : ParameterBase
    {
        public string IconPath { get; set; }
        public string VirtualName { get; set; }
        /// <summary>
        /// Returned when Identifier matches no case, or when a BacNet read returns an empty string.
        /// </summary>
        public string FallbackValue;

        public override string Value
        {
            get
            {
                return RawValue;
            }
        }

        public string Identifier;

        /// <summary>
        /// A null device leaves RawValue unchanged. Failures in the dispatcher call are swallowed.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null)
                return;
            string val = CreateValueString(Identifier, dev, crawler);
            if (App.Current != null)
            {
                try
                {
                    App.Current.Dispatcher.Invoke(() => RawValue = val);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The BacNet identifiers return the crawler's read result as it is unless it is "", so a
        /// null result is also passed through. EnOceanGeraet deliberately yields "" instead of
        /// FallbackValue.
        /// </summary>
        private string CreateValueString(string Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "BacNetAnalogInput":
                case "BacNetAnalogValue":
                case "BacNetBinaryValue":
                case "BacNetBinaryInput":
                case "BacNetMultiStateInput":
                case "BacNetMultiStateValue":
                    string s = crawler.ReadFromDevice(ParaId, SubId);
                    if (s != "")
                        return s;
                    else
                        return FallbackValue;
                // CfgSensor1 to CfgSensor4 map to sub-indices 0 to 3 of the sensor parameters.
                case "CfgSensor1":
                    return CreateTypeValueStringSensor(dev, 0, crawler);
                case "CfgSensor2":
                    return CreateTypeValueStringSensor(dev, 1, crawler);
                case "CfgSensor3":
                    return CreateTypeValueStringSensor(dev, 2, crawler);
                case "CfgSensor4":
                    return CreateTypeValueStringSensor(dev, 3, crawler);
                // Only a raw value of exactly "0" yields the AusKlein resource. Any other text,
                // including "", yields EinKlein. A missing resource or one that is not a string
                // gives null.
                case "EnOceanAnlern":
                    crawler.ReadFromDevice(ParaId);
                    if (crawler.RawValue(ParaId, SubId) == "0")
                        return App.Instance.TryFindResource("AusKlein") as String;
                    else
                        return App.Instance.TryFindResource("EinKlein") as String;
                case "EnOceanGeraet":
                    return "";
            }
            return FallbackValue;
        }

        /// <summary>
        /// The SubId argument hides the property of the same name. Parameters 250 and 251 are
        /// refreshed, then read at that sub-index. An allocation value of 0 or one that cannot be
        /// parsed returns "-", and so does a type outside the four cases. Example: allocation "1"
        /// with the CO2 type code returns the CO2 resource.
        /// </summary>
        private string CreateTypeValueStringSensor(Device dev, ushort SubId, ParameterCrawler crawler)
        {
            crawler.ReadFromDevice(250); //CfgSensorInfo
            crawler.ReadFromDevice(251); //CfgSensorType
            string rawBelegung = crawler.RawValue(250, SubId);
            string rawTyp = crawler.RawValue(251, SubId);
            ushort belegung = 0;
            ushort.TryParse(rawBelegung, out belegung);
            if (belegung > 0)
            {
                ushort typ = 0;
                ushort.TryParse(rawTyp, out typ);
                switch ((SensorTyp_e)typ)
                {
                    case SensorTyp_e.SENSOR_TYP_CO2:
                        return App.Instance.TryFindResource("CO2") as string;
                    case SensorTyp_e.SENSOR_TYP_RF:
                        return App.Instance.TryFindResource("rF") as string;
                    case SensorTyp_e.SENSOR_TYP_VOC:
                        return App.Instance.TryFindResource("VOC") as string;
                    case SensorTyp_e.SENSOR_TYP_DIGITAL:
                        return App.Instance.TryFindResource("Digital") as string;
                }
            }
            return "-";
        }
    }

    [Serializable]
    public class ParameterGroupWithEnterMsgIfDisabled : ParameterGroup
    {
        public string IconDisabledPath { get; set; }
        public string MessageOnEnter { get; set; }

        /// <summary>
        /// The getter always returns MessageOnEnter. Assignments are discarded.
        /// </summary>
        public string ActualMessage
        {
            get
            {
                 return MessageOnEnter;
            }
            set
            {

            }
        }
    }

    

    [Serializable]
    public class ParameterGroupWithMsgAndAction : ParameterGroup
    {
        /// <summary>
        /// Chooses which text ActualMessage returns; both leave states map to MessageOnLeave.
        /// </summary>
        public enum ViewState_e
        {
            ViewState_MessageOnEnter,
            ViewState_GroupEntered,
            ViewState_MessageOnLeaveBack,
            ViewState_MessageOnLeaveHome
        }
        public string IconDisabledPath { get; set; }
        public string MessageOnEnter { get; set; }
        public string MessageOnLeave { get; set; }
        /// <summary>
        /// A public field with no change notification. Changing it does not raise PropertyChanged
        /// for ActualMessage, so a binding shows the new text only after a new read.
        /// </summary>
        public ViewState_e ViewState;

        /// <summary>
        /// ViewState_GroupEntered, and any value outside the enum, returns "". Assignments are
        /// discarded.
        /// </summary>
        public string ActualMessage
        {
            get
            {
                switch (ViewState)
                {
                    case ViewState_e.ViewState_MessageOnEnter:
                        return MessageOnEnter;
                    case ViewState_e.ViewState_MessageOnLeaveBack:
                    case ViewState_e.ViewState_MessageOnLeaveHome:
                        return MessageOnLeave;
                    default:
                        return "";
                }
            }
            set
            {

            }
        }

        
        /// <summary>
        /// Stored only; nothing in ParameterBase or this class runs these actions.
        /// </summary>
        public ParameterAction ActionOnEnter { get; set; }
        public ParameterAction ActionOnLeave { get; set; }
    }

    [Serializable]
    public class ParameterHomeLeftGroup : ParameterBase
    {
        public string IconPath { get; set; }

        /// <summary>
        /// Always reports true; assignments are discarded.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public override string Value
        {
            get
            {
                // Reading Value on this type throws NotImplementedException.
                throw new NotImplementedException();
            }
        }
    }

    [Serializable]
    public class ParameterHomeRightGroup : ParameterBase
    {
        public string IconPath { get; set; }

        public override string Value
        {
            get
            {
                // Reading Value on this type throws NotImplementedException, as on the left group.
                throw new NotImplementedException();
            }
        }
    }

    [Serializable]
    public class ParameterBinary : EditableParameterBase
    {
        public string OnState { get; set; }
        public string OffState { get; set; }

        /// <summary>
        /// Any RawValue that parses above 0 shows OnState. Example: "0.5" gives OnState, while "0",
        /// a negative value or non-numeric text gives OffState.
        /// </summary>
        public override string Value
        {
            get
            {
                float val = 0;
                float.TryParse(RawValue, out val);
                if (val > 0)
                    return OnState;
                else
                    return OffState;
            }
        }

        /// <summary>
        /// The range is 0 to 1 with step 1, so incrementing moves Off to On and decrementing moves
        /// On to Off. Both clamp at the ends.
        /// </summary>
        public ParameterBinary()
        {
            MinValue = 0;
            MaxValue = 1;
            Increment = 1;
        }
    }

    [Serializable]
    public class ParameterMultiState : EditableParameterBase
    {
        public List<ParameterValueState> ParameterStates { get; set; }
        public List<ParameterValueState> ParameterDisplayStates { get; set; }

        /// <summary>
        /// When ParameterDisplayStates has entries, it replaces ParameterStates. Otherwise
        /// ParameterStates must not be null. Keys are matched as exact strings, so RawValue "01"
        /// finds no key "1" here, while Value's integer comparison does match it. Returns null when
        /// nothing matches.
        /// </summary>
        public ParameterValueState ActualState()
        {
            if (ParameterDisplayStates != null && ParameterDisplayStates.Count > 0)
                return ParameterDisplayStates.FirstOrDefault(x => x.Key == RawValue);
            else
                return ParameterStates.FirstOrDefault(x => x.Key == RawValue);
        }

        public override string Value
        {
            get
            {
                // Both RawValue and each key are parsed as int, and text that fails to parse
                // counts as 0. A non-numeric RawValue therefore matches the first key that is "0"
                // or non-numeric. "-" means no state matched.
                int val = 0;
                int.TryParse(RawValue, out val);
                if (ParameterDisplayStates != null && ParameterDisplayStates.Count > 0)
                {
                    foreach (ParameterValueState ps in ParameterDisplayStates)
                    {
                        int param = 0;
                        int.TryParse(ps.Key, out param);
                        if (val == param)
                            return ps.Value;
                    }
                }
                else
                {
                    foreach (ParameterValueState ps in ParameterStates)
                    {
                        int param = 0;
                        int.TryParse(ps.Key, out param);
                        if (val == param)
                            return ps.Value;
                    }
                }
                return "-";
            }
        }
    }

    [Serializable]
    public class ParameterMultiStateWithEnterMsg : ParameterMultiState
    {
        public string MessageOnEnter { get; set; }

        public string ActualMessage
        {
            get
            {
                return MessageOnEnter;
            }
            set
            {
                
            }
        }

        public ParameterCheck MessageDependency { get; set; }

        /// <summary>
        /// False until ReadFromDevice has run, so ShowMessage reports false before the first read.
        /// </summary>
        private bool ShouldShowMessage { get; set; }

        public bool ShowMessage()
        {
            return ShouldShowMessage;
        }

        /// <summary>
        /// A null device returns before the flag is updated. Without a dependency the message is
        /// always shown. With one, it is shown only when the raw value read at the dependency's ids
        /// equals MessageDependency.Value exactly. Any exception during that check forces the
        /// message on.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null)
                return;
            if (MessageDependency != null)
            {
                if (dev != null)
                {
                    try
                    {
                        ushort paraId;
                        ushort subId;
                        // A missing or non-numeric id keeps the preset 34, sub index 5.
                        if (!ushort.TryParse(MessageDependency.ParaId, out paraId)) paraId = 34;
                        if (!ushort.TryParse(MessageDependency.SubId, out subId)) subId = 5;

                        crawler.ReadFromDevice(paraId);
                        var value = crawler.RawValue(paraId, subId);

                        if (value == MessageDependency.Value)
                            ShouldShowMessage = true;
                        else
                            ShouldShowMessage = false;
                    }
                    catch
                    {
                        ShouldShowMessage = true;
                    }
                }
                else
                    ShouldShowMessage = true;
            }
            else
                ShouldShowMessage = true;

            // The parameter's own value is read only after the message check is done.
            base.ReadFromDevice(dev, crawler);
        }
    }

    [Serializable]
    public class ParameterMultiStateWithConfirmation : ParameterMultiState
    {
        /// <summary>
        /// ActualMessage always returns ConfirmMessage; setting it has no effect.
        /// </summary>
        public string ConfirmMessage { get; set; }

        public string ActualMessage
        {
            get
            {
                return ConfirmMessage;
            }
            set
            {

            }
        }
    }

    public class ParameterValueStateSelection
    {
        public string Key {get; set; }
        public string Value { get; set; }
        public bool Selected { get; set; }
    }

    public class ParameterValueRegion
    {
        public float Begin { get; set; }
        public float End { get; set; }
        public string Value { get; set; }
    }
}
