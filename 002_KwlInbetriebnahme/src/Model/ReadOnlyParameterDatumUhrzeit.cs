/*
 * Turns an array of at least five unsigned 16-bit values read from ParaId into display text. Value
 * returns that text unchanged.
 */
using System;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;

namespace KwlInbetriebnahme.Model
{
  [Serializable]
  public class ReadOnlyParameterDatumUhrzeit : ReadOnlyParameterBase
  {
    public override string Value { get { return RawValue; } }

    public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
    {
      if (dev == null) return;

      string val = "";
      if (dev != null)
      {
        crawler.ReadFromDevice(ParaId);
        ushort[] date = crawler.ReadFromDevice<ushort>(ParaId);

        if (date != null)
        {
          // Output is element2.element1.element0, four spaces, then element3:element4; e.g.
          // {1,2,3,4,5} gives "03.02.1    04:05". A null or shorter array leaves RawValue at its
          // previous text.
          if (date.Length >= 5)
          {
            val = date[2].ToString("00") + "." + date[1].ToString("00") + "." + date[0].ToString();
            val += "    ";
            val += date[3].ToString("00") + ":" + date[4].ToString("00");
            RawValue = val;
          }
        }
      }
    }
  }
}
