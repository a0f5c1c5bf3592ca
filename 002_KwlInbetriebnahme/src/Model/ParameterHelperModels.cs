/*
 * Two parameter models. ParameterCodeInput does no device I/O, has an always-empty Value and only
 * carries two flags that raise change notifications. ParameterSingleError reads an error id, a sub
 * id and the ErrorDT parameter's text from the device. It stores them in RawValue as
 * "id|subId|text" through the UI dispatcher. Its Value and ActualErrorDT getters split that string
 * again, and Value resolves the id pair through ErrorList.
 */
using HERMES.Connect;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.Collections.Generic;
using System.Windows;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterCodeInput : EditableParameterBase
    {
        #region WriteToDevice

        public override void WriteToDevice(Device dev)
        {
        }

        #endregion WriteToDevice

        #region ReadFromDevice

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
        }

        #endregion ReadFromDevice

        #region Properties

        private bool _isServiceModeEnabled;

        public bool IsServiceModeEnabled
        {
            get
            {
                return this._isServiceModeEnabled;
            }
            set
            {
                this._isServiceModeEnabled = value;
                this.OnPropertyChanged("IsServiceModeEnabled");
            }
        }

        private bool _isOemModeEnabled;
        #region IsOemModeEnabled

        public bool IsOemModeEnabled
        {
            get
            {
                return this._isOemModeEnabled;
            }
            set
            {
                this._isOemModeEnabled = value;
                this.OnPropertyChanged("IsOemModeEnabled");
            }
        }

        #endregion IsOemModeEnabled

        #endregion Properties

        #region Value

        public override string Value
        {
            get
            {
                return "";
            }
        }
        #endregion Value
    }

    [Serializable]
    public class ParameterSingleError : EditableParameterBase
    {
        #region Properties

        public List <ErrorDefinition> ErrorList { get; set; }
        public ushort ErrorParaId { get; set; }
        public ushort ErrorSubId { get; set; }
        public ushort ErrorDT { get; set; }
        public string UnknownErrorString { get; set; }

        #endregion Properties

        #region Value

        /// <summary>
        /// Parses the first two '|' parts of RawValue as ushort, where a part that fails to parse
        /// becomes 0. It returns the text of the first ErrorList entry that matches both ids. It
        /// also sets IsConfirmable from that entry, or sets it to false when it falls back to
        /// UnknownErrorString.
        /// </summary>
        public override string Value
        {
            get
            {
                string[] tmp = RawValue.Split('|');
                if (tmp != null)
                {
                    ushort errorId, errorSubId;
                    ushort.TryParse(tmp[0], out errorId);
                    ushort.TryParse(tmp[1], out errorSubId);

                    foreach (ErrorDefinition item in this.ErrorList)
                    {
                        if (item.ErrorId == errorId && item.ErrorSubId == errorSubId)
                        {
                            this.IsConfirmable = item.IsConfirmable;
                            return item.ErrorText;
                        }
                    }
                }

                this.IsConfirmable = false;
                return this.UnknownErrorString;
            }
        }

        #endregion Value

        /// <summary>
        /// Written only by the Value getter, so it reflects the last time Value was read, not the
        /// current RawValue.
        /// </summary>
        public bool IsConfirmable { get; set; }
        /// <summary>
        /// Returns the third '|' part. For the default text the raw string is "id|sub| | " and this
        /// yields " ". Device text that itself contains '|' is cut at its first pipe.
        /// </summary>
        public string ActualErrorDT
        {
            get
            {
                string[] tmp = RawValue.Split('|');
                return tmp[2];
            }
        }

        #region ReadFromDevice

        /// <summary>
        /// Each of the three parameters is read only if the device has it, so a missing id or sub
        /// id stays 0. The ids are read with this model's SubId and the ErrorDT text with subindex
        /// 0. Example: id 5, sub id 2 and no ErrorDT parameter give "5|2| | ".
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null) return;

            ushort errorId = 0, errorSubId = 0;
            string errorDT;

            if (dev.ParameterExists(this.ErrorParaId))
                errorId = crawler.ReadFromDevice<ushort>(this.ErrorParaId, this.SubId);
            if(dev.ParameterExists(this.ErrorSubId))
                errorSubId = crawler.ReadFromDevice<ushort>(this.ErrorSubId, this.SubId);

            errorDT = " | "; //default value
            if (dev.ParameterExists(this.ErrorDT))
            {
                string tmpDT = crawler.ReadFromDevice<string>(this.ErrorDT, 0);
                if(tmpDT != null)
                {
                    errorDT = tmpDT;
                }
            }

            string value = errorId.ToString() + "|" + errorSubId.ToString() + "|" + errorDT;
            this.WriteToRawValue(value);
        }

        #endregion ReadFromDevice

        #region WriteToDevice
        /// <summary>
        /// Writes the text "1" to parameter 313, subindex 0, independent of the ids this model
        /// reads.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            if (dev != null)
            {
                dev.WriteToDevice(313, 0, "1");
            }
        }

        /// <summary>
        /// Sets RawValue on the application dispatcher and blocks until that has run. With no
        /// current Application, or if the invoke throws, RawValue keeps its previous value.
        /// </summary>
        private void WriteToRawValue(string val)
        {
            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke((() => this.RawValue = val));
                }
                catch
                {
                }
            }
        }
        #endregion WriteToDevice
    }
}
