/*
 * A float parameter whose value and name are computed from device parameters chosen by Identifier.
 * For "HomeTemperatur", the value is the raw reading of parameter 550 and the name is parameter
 * 552 rounded to the nearest half and formatted with Format. Any other Identifier gives an empty
 * value and FallbackValue as the name. The reads run on the calling thread, only the assignments
 * go to the UI dispatcher, and then the base ReadFromDevice runs.
 */
using KwlInbetriebnahme.Generic;
using HERMES.Interface;
using System;
using System.Windows;

namespace KwlInbetriebnahme.Model
{
    [Serializable()]
    public class ParameterVirtualFloat : ParameterFloat
    {
        public string VirtualName { get; set; }

        public string VirtualValue { get; set; }

        public string FallbackValue;

        public string Identifier;


        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (dev == null)
                return;

            string tmpValueString = CreateValueString(Identifier, dev, crawler);
            string tmpValueName = CreateNameString(Identifier, dev, crawler);

            // Without a running Application neither field is set, and exceptions from the
            // dispatcher calls are ignored.
            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => RawValue = tmpValueString));
                    Application.Current.Dispatcher.Invoke(new Action(() => VirtualName = tmpValueName));
                }
                catch { }
            }
            // Runs after the virtual values are set, and also when no Application exists.
            base.ReadFromDevice(dev, crawler);
        }

        private string CreateNameString(string Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "HomeTemperatur":
                    crawler.ReadFromDevice(552);
                    float temperature;
                    // A value that cannot be read shows "-", not a temperature.
                    if (!float.TryParse(crawler.RawValue(552, 0), out temperature))
                        return "-";
                    // Bits 14 and 15 of the fraction mark the quarter it lies in.
                    int fixedPoint = (int)(temperature * (1 << 16));
                    // Masking off the low 16 bits keeps the whole part; the low 16 bits hold the
                    // fraction in units of 1/65536.
                    int integerPart = fixedPoint & ~65535;
                    int fraction = fixedPoint & 65535;

                    // Values round to the nearest half: a fraction of 0.25 or more becomes .5
                    // and 0.75 or more rounds up to the next whole. Example: 21.8 becomes 22.0.
                    // The masks floor negative values too, so -21.8 is -22 with fraction 0.2
                    // and stays -22.0.
                    switch (fraction & (1 << 14 | 1 << 15))
                    {
                        case 0:
                            fraction = 0;
                            break;
                        case 1 << 14:
                            fraction = (1 << 15);
                            break;
                        case 1 << 15:
                            fraction = (1 << 15);
                            break;
                        case 1 << 14 | 1 << 15:
                            fraction = 0;
                            integerPart += 0x10000;
                            break;
                    }

                    // Recombines the whole part with the rounded fraction. Example: 21.3 gives a
                    // fraction of 19660, which has only bit 14 set, so the result is 21.5.
                    temperature = ((float)integerPart + fraction) / (1 << 16);
                    return String.Format(Format, temperature);
                default:
                    return FallbackValue;
            }
        }

        /// <summary>
        /// Reads parameter 550 into the crawler first, so RawValue returns a fresh reading.
        /// </summary>
        private string CreateValueString(string Ident, Device dev, ParameterCrawler crawler)
        {
            switch (Ident)
            {
                case "HomeTemperatur":
                    crawler.ReadFromDevice(550);
                    return crawler.RawValue(550, 0);
                default:
                    return "";
            }
        }
    }
}
