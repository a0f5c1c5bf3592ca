/*
 * Operating-mode parameter that reuses the base read and write unchanged and adds a check for
 * particular raw mode values.
 */
using System;
using System.Windows;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterVirtualMultiStateBetriebsart : ParameterVirtualMultiState
    {
        /// <summary>
        /// True only when RawValue is exactly "4" or "5", compared as strings.
        /// </summary>
        public bool CheckEcoBeforeChange()
        {
            if (RawValue == "5") return true;
            else if (RawValue == "4") return true;
            return false;
        }

        public string ActualMessage { get; set; }
        public bool IstSommer { get; set; }

        public override void WriteToDevice(Device dev)
        {
            base.WriteToDevice(dev);
        }
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null) return;
            base.ReadFromDevice(dev, crawler);
        }
    }
}
