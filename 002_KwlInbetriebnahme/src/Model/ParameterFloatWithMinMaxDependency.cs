/*
 * A float parameter whose lower and upper limits are read from two other device parameters each
 * time it reads itself. Because of this, the validation inherited from ParameterFloat checks input
 * against the current device values.
 */
using KwlInbetriebnahme.Generic;
using HERMES.Interface;
using System;
using System.Windows;

namespace KwlInbetriebnahme.Model
{
    [Serializable()]
    public class ParameterFloatWithMinMaxDependency : ParameterFloat
    {
        public UInt16 MaxValueSourceParaId { get; set; }
        public UInt16 MaxValueSourceSubId { get; set; }

        public UInt16 MinValueSourceParaId { get; set; }
        public UInt16 MinValueSourceSubId { get; set; }

        public override float MinValue { get; set; }
        public override float MaxValue { get; set; }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            string tmpValue = "";

            if (dev == null)
                return;

            // The limits are fetched before the parameter's own value, and an unparsable limit
            // becomes 0.
            crawler.ReadFromDevice(MaxValueSourceParaId);
            crawler.ReadFromDevice(MinValueSourceParaId);

            float tmpMin;
            float tmpMax;

            float.TryParse(crawler.RawValue(MaxValueSourceParaId, MaxValueSourceSubId), out tmpMax);
            float.TryParse(crawler.RawValue(MinValueSourceParaId, MinValueSourceSubId), out tmpMin);

            MinValue = tmpMin;
            MaxValue = tmpMax;

            crawler.ReadFromDevice(ParaId);

            // With sub-ids, the values of sub-ids 0 to SubIdCount-1 are joined with "|", giving
            // "a|b|c" for three.
            if (SubIdCount > 0)
            {
                for (ushort i = 0; i < SubIdCount; i++)
                {
                    if (i != 0)
                        tmpValue += "|";
                    tmpValue += crawler.RawValue(ParaId, i);
                }
            }
            else
            {
                tmpValue = crawler.RawValue(ParaId, SubId);
            }

           // RawValue is set on the UI dispatcher; without a running Application it is left
           // unchanged.
           if (Application.Current != null)
            Application.Current.Dispatcher.Invoke(new Action(() => RawValue = tmpValue));
        }
    }
}
