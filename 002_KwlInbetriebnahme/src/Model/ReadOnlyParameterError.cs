using System;
using System.Collections.Generic;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System.Windows.Threading;
using System.Windows;
using Application = System.Windows.Application;

namespace KwlInbetriebnahme.Model
{
  /// <summary>
  /// Shows one error-stack entry as text with date and time, plus whether the error is still
  /// pending.
  /// </summary>
  [Serializable]
  public class ReadOnlyParameterError : ReadOnlyParameterBase
  {
    protected bool _isPending = false;

    public List<ErrorDefinition> ErrorList { get; set; }
    public string IsPendingIconPath { get; set; }
    public string IsNotPendingIconPath { get; set; }
    public UInt16 ErrorStackParaId { get; set; }
    public UInt16 ErrorStackSubId { get; set; }
    public UInt16 ErrorStackDT { get; set; }
    public UInt16 ErrorStackPending { get; set; }
    public string UnknownErrorString { get; set; }

    public bool IsPending
    {
      get { return _isPending; }
      set
      {
        _isPending = value;
        OnPropertyChanged("IsPending");
      }
    }

    /// <summary>
    /// RawValue is "code|subcode|dt"; fewer than three parts or no matching definition gives
    /// UnknownErrorString. Unparsable parts become 0.
    /// </summary>
    public override string Value
    {
      get 
      {
        string[] parts = RawValue.Split('|');
        if (parts != null && parts.Length >= 3)
        {
          UInt16 ErrorID;
          UInt16.TryParse(parts[0], out ErrorID);
          UInt16 ErrorSubID;
          UInt16.TryParse(parts[1], out ErrorSubID);
          UInt32 ErrorDt;
          UInt32.TryParse(parts[2], out ErrorDt);
          foreach (ErrorDefinition definition in ErrorList)
          {
            if (definition.ErrorId == ErrorID && definition.ErrorSubId == ErrorSubID)
            {
              return definition.ErrorText + "  " + GetErrorDTString(ErrorDt);
            }
          }
        }

        return UnknownErrorString;
      }
    }

    /// <summary>
    /// Low 16 bits hold the date: bits 0-6 year since 2000, 7-10 month, 11-15 day. High 16 bits:
    /// bits 16-21 hold the minute and 22-26 the hour, and are printed as hh:mm.
    /// </summary>
    private string GetErrorDTString(UInt32 DT)
    {
      UInt32 minute = (DT >> 16) & 0b111111;
      UInt32 hour = (DT >> 16) >> 6 & 0b11111; // 2^6 = 64 (min), 2^5 = 32 (stunden) 
      UInt32 Year = (DT & 0b1111111) + 2000; // 2^7 = 128  
      UInt32 Month = (DT >> 7) & 0b1111; // 2^4 
      UInt32 Day = (DT >> 11) & 0b11111; // 2^5
      // An all-zero day, month and time field means no timestamp, so nothing is appended.
      if ((minute == 0) && (hour == 0) && (Day == 0) && (Month == 0))
        return "";

      string DTString = string.Format("{0:00.}", Day) + "." + string.Format("{0:00.}", Month) + "." + string.Format("{0:0000.}", Year) + "    ";
      return DTString + string.Format("{0:00.}", hour) + ":" + string.Format("{0:00.}", minute) + " Uhr";
    }


    public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
    {
      if (dev == null) return;

      // Werte müssen hierbei einzeln ausgewertet werden, weil ja dann mit der CompositeFormat Eigenschaft die Werte in die entsprechenden Felder (Meldung, Datum, usw. ) 
      // gemappt werden müssen
      // CompositeFormat arbeitet immer mit den Parameter-Strings, was aber den Nachteil hat, dass in den einzelnen Feldern nicht flexibel die Formatierung geändert werden kann
      // Fazit: DT-Datum muss hier ausgerechnet werden.

      byte ErrorCode = 0;
      // Values that do not exist on the device stay 0, so a missing code reads as error 0.
      byte ErrorSubCode = 0;
      UInt32 ErrorDt = 0;
      UInt16 Pending = 0;

      try
      {
        if (dev.ParameterExists(ErrorStackParaId))
          ErrorCode = crawler.ReadFromDevice<byte>(ErrorStackParaId, SubId);

        if (dev.ParameterExists(ErrorStackSubId))
          ErrorSubCode = crawler.ReadFromDevice<byte>(ErrorStackSubId, SubId);

        if (dev.ParameterExists(ErrorStackDT))
          ErrorDt = crawler.ReadFromDevice<UInt32>(ErrorStackDT, SubId);

        if (dev.ParameterExists(ErrorStackPending))
          Pending = crawler.ReadFromDevice<UInt16>(ErrorStackPending, SubId);

        // The "|" order must match the split in Value: code, subcode, timestamp.
        string s = ErrorCode.ToString() + "|" + ErrorSubCode.ToString() + "|" + ErrorDt.ToString();
        WriteToRawValue(s);
        if (Pending != 0)
          IsPending = true;
        else
          IsPending = false;
      }
      catch { }
    }

    /// <summary>
    /// Separate copy of the dispatcher write; failures are swallowed and leave the old value.
    /// </summary>
    private void WriteToRawValue(string val)
    {
      if (Application.Current != null)
      {
        try
        {
          Application.Current.Dispatcher.Invoke(new System.Action(() => RawValue = val));
          Application.Current.Dispatcher.Invoke(new System.Action(() => Name = ""));
        }
        catch { }
      }
    }

  }
}
