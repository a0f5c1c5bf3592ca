/*
 * Read-only parameter models that turn the string RawValue into display text. The float, version
 * and multi-state variants show "-" while IsElementEnabledStyle is false; the IP/subnet and string
 * variants do not check it. The float, IP/subnet and version variants parse numbers, the latter
 * two from '|'-separated parts, and format each with their Format string. Multi-state maps the
 * number to a value region or a keyed state.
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
    [Serializable]
    public class ReadOnlyParameterFloat : ReadOnlyParameterBase
    {
        #region Properties

        public string Format { get; set; }

        #endregion Properties

        #region Value

        /// <summary>
        /// A RawValue that does not parse gives 0. Parsing and formatting use the current culture;
        /// for example, with Format "{0:0.0}" and a point as decimal separator, "21.37" becomes
        /// "21.4".
        /// </summary>
        public override string Value
        {
            get
            {
                if (!this.IsElementEnabledStyle)
                    return "-";

                float i = 0;
                float.TryParse(this.RawValue, out i);
                return string.Format(this.Format, i);
            }
        }

        #endregion Value
    }

    [Serializable]
    public class ReadOnlyParameterIpSubnet : ReadOnlyParameterBase
    {
        #region Properties

        public string Format { get; set; }

        #endregion Properties

        #region Value

        public override string Value
        {
            get
            {
                string value = "";
                string[] tmp = this.RawValue.Split('|');

                for (int i = 0; i < tmp.Count(); i++)
                {
                    if (i != 0)
                        value += ".";

                    ushort val = 0;
                    ushort.TryParse(tmp[i], out val);
                    value += string.Format(this.Format, val);
                }
                return value;
            }
        }

        #endregion Value
    }

    [Serializable]
    public class ReadOnlyParameterVersion : ReadOnlyParameterBase
    {
        #region Properties

        public string Format { get; set; }

        #endregion Properties

        #region Value

        /// <summary>
        /// The first part is shown whole; every later part is split into its tens and its last
        /// digit, each formatted on its own. Example with Format "{0}": "2|105" becomes "2.10.5".
        /// </summary>
        public override string Value
        {
            get
            {
                if (!this.IsElementEnabledStyle)
                    return "-";

                string value = "";
                string[] tmp = this.RawValue.Split('|');

                for (int i = 0; i < tmp.Count(); i++)
                {
                    ushort val = 0;
                    ushort.TryParse(tmp[i], out val);
                    if (i != 0)
                    {
                        value += ".";
                        value += string.Format(this.Format, val / 10);
                        value += ".";
                        value += string.Format(this.Format, val % 10);
                    }
                    else
                    {
                        value += string.Format(this.Format, val);
                    }
                }
                return value;
            }
        }

        #endregion Value
    }

    [Serializable]
    public class ReadOnlyParameterMultiState : ReadOnlyParameterBase
    {
        #region Properties

        public List<ParameterValueState> ParameterStates { get; set; }
        public List<ParameterValueRegion> ParameterRegions { get; set; }

        #endregion Properties

        #region Value

        public override string Value
        {
            get
            {
                if (!this.IsElementEnabledStyle)
                    return "-";

                // When any regions are defined they decide alone. The first region with Begin <
                // value <= End wins, and no match gives "-" without trying ParameterStates.
                // Example: Begin 0, End 10 matches "10" but not "0".
                if (this.ParameterRegions != null && this.ParameterRegions.Count > 0)
                {
                    //Test wether rawValue is in range
                    float f = 0;
                    float.TryParse(this.RawValue, out f);
                    foreach (ParameterValueRegion item in this.ParameterRegions)
                    {
                        if (f > item.Begin && f <= item.End)
                        {
                            return item.Value;
                        }
                    }
                    return "-";
                }

                // Otherwise RawValue and each key are compared as ints, with failed parses
                // counting as 0.
                int i = 0;
                int.TryParse(this.RawValue, out i);
                foreach (ParameterValueState item in this.ParameterStates)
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
    }

    [Serializable]
    public class ReadOnlyParameterString : ReadOnlyParameterBase
    {
        /// <summary>
        /// The only model here that sets its enabled, enabled-style and visible flags itself, all
        /// to true on construction.
        /// </summary>
        public ReadOnlyParameterString()
        {
            this.IsElementEnabled = true;
            this.IsElementEnabledStyle = true;
            this.IsElementVisible = true;
        }

        #region Value

        public override string Value
        {
            get
            {
                return this.RawValue;
            }
        }

        #endregion Value
    }
}
