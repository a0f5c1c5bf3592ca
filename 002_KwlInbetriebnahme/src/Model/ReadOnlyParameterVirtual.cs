/*
 * Builds display text for a read-only entry whose content comes from several device parameters
 * rather than one. ReadFromDevice maps Identifier to a wired sensor slot (0-3) or an EnOcean slot
 * (0-7). It then computes a value string and a name string through the crawler and localized
 * application resources. Both strings are built on the calling thread and then assigned to
 * RawValue and Name on the WPF dispatcher. Value just returns RawValue.
 */
using System;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System.Windows.Threading;
using System.Windows;
using Application = System.Windows.Application;

namespace KwlInbetriebnahme.Model
{
  [Serializable]
  public class ReadOnlyParameterVirtual : ReadOnlyParameterBase
  {
    /// <summary>
    /// Name used when the identifier, connection state or sensor type yields no specific label.
    /// </summary>
    public string FallbackValue;
    public string Identifier;

    /// <summary>
    /// ReadFromDevice already stores finished text, so no formatting happens here.
    /// </summary>
    public override string Value
    {
      get { return RawValue; }
    }


    public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
    {
      // Without a device, RawValue and Name keep their previous contents.
      if (dev == null) return;

      // Each helper issues its own crawler reads, so for sensor slots parameters 250 and 251 are
      // read once for the value and again for the name.
      string val = CreateValueString(Identifier, dev, crawler);
      string name = CreateNameString(Identifier, dev, crawler);
      // With no running WPF application there is no dispatcher, and the computed strings are
      // dropped.
      if (Application.Current != null)
      {
        try
        {
          // Dispatcher.Invoke runs each assignment synchronously on the UI thread. Exceptions are
          // swallowed, so a failure in the second call can leave RawValue updated but Name
          // unchanged.
          Application.Current.Dispatcher.Invoke(new System.Action(() => RawValue = val));
          Application.Current.Dispatcher.Invoke(new System.Action(() => Name = name));
        }
        catch { }
      }
    }

    /// <summary>
    /// The digit in the identifier is one higher than the SubId passed on; e.g. ActEnOceanDev3 uses
    /// SubId 2.
    /// </summary>
    private string CreateNameString(string Ident, Device dev, ParameterCrawler crawler)
    {
      switch (Ident)
      {
        case "ActSensor1":
          return CreateNameStringSensor(dev, 0, crawler);
        case "ActSensor2":
          return CreateNameStringSensor(dev, 1, crawler);
        case "ActSensor3":
          return CreateNameStringSensor(dev, 2, crawler);
        case "ActSensor4":
          return CreateNameStringSensor(dev, 3, crawler);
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
      }

      return FallbackValue;
    }

    /// <summary>
    /// Uses the same identifier-to-slot mapping as CreateNameString. Unmatched identifiers give an
    /// empty value instead of FallbackValue.
    /// </summary>
    private string CreateValueString(string Ident, Device dev, ParameterCrawler crawler)
    {
      switch (Ident)
      {
        case "ActSensor1":
          return CreateValueStringSensor(dev, 0, crawler);
        case "ActSensor2":
          return CreateValueStringSensor(dev, 1, crawler);
        case "ActSensor3":
          return CreateValueStringSensor(dev, 2, crawler);
        case "ActSensor4":
          return CreateValueStringSensor(dev, 3, crawler);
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
      }

      return "";
    }

    /// <summary>
    /// Labels a wired sensor slot by its measured quantity, using parameters 250 and 251 at the
    /// slot's SubId.
    /// </summary>
    private string CreateNameStringSensor(Device dev, UInt16 SubId, ParameterCrawler crawler)
    {
      crawler.ReadFromDevice(250); // Conected
      crawler.ReadFromDevice(251); // SensorTyp
      // Text that fails TryParse leaves the number at 0, so a missing or malformed connection
      // value counts as not connected.
      string Conect = crawler.RawValue(250, SubId, false);
      string Typ = crawler.RawValue(251, SubId, false);

      UInt16 C = 0;
      UInt16.TryParse(Conect, out C);
      if (C > 0)
      {
        UInt16 T = 0;
        UInt16.TryParse(Typ, out T);

        // The localized label is used only while IsElementEnabledStyle is set. Otherwise, and for
        // digital or unlisted types, control reaches FallbackValue.
        if (IsElementEnabledStyle)
        {
          switch ((SensorTyp_e)T)
          {
            case SensorTyp_e.SENSOR_TYP_CO2:
              // TryFindResource returns null for an unknown key, so a missing resource yields a
              // null name.
              return App.Instance.TryFindResource("Co2Wert") as string;
            case SensorTyp_e.SENSOR_TYP_RF:
              return App.Instance.TryFindResource("FeuchteWert") as string;
            case SensorTyp_e.SENSOR_TYP_VOC:
              return App.Instance.TryFindResource("VocWert") as string;
            case SensorTyp_e.SENSOR_TYP_DIGITAL:
              break;
          }
        }
      }
      return FallbackValue;
    }

    /// <summary>
    /// Labels an EnOcean slot with the localized DeviceID prefix and the ID read from parameter 987
    /// at the slot's SubId.
    /// </summary>
    private string CreateActNameStringEnOcean(Device dev, UInt16 SubId, ParameterCrawler crawler)
    {
      crawler.ReadFromDevice(980); // Conected 
      // The connection value of parameter 980 is always taken at SubId 0, so one value gates all
      // eight EnOcean slots.
      string Conect = crawler.RawValue(980, 0, false);
      UInt16 C = 0;
      UInt16.TryParse(Conect, out C);

      if (C > 0)
      {
        crawler.ReadFromDevice(987); // DeviceID
        uint id = crawler.ReadFromDevice<UInt32>(987, SubId);
        // An ID of 0 is handled like an empty slot and yields FallbackValue.
        if (id > 0)
        {
          // X8 prints eight upper-case hex digits with leading zeros; e.g. 0x1A2B becomes
          // "00001A2B".
          return string.Format((App.Instance.TryFindResource("DeviceID") as string) + " {0:X8}", id);
        }
      }

      return FallbackValue;
    }


    /// <summary>
    /// Builds "&lt;room&gt;  &lt;reading&gt;" for a wired sensor. Parameter 255 picks the room
    /// label, 251 the type, and the type decides which measurement parameter is read.
    /// </summary>
    private string CreateValueStringSensor(Device dev, UInt16 SubId, ParameterCrawler crawler)
    {
      crawler.ReadFromDevice(250); // Conected 
      crawler.ReadFromDevice(251); // Typ
      crawler.ReadFromDevice(255); // Bezeichnung
      string Conect = crawler.RawValue(250, SubId, false);
      string Typ = crawler.RawValue(251, SubId, false);
      string Bezeichnung = crawler.RawValue(255, SubId, false);

      UInt16 C = 0;
      UInt16.TryParse(Conect, out C);
      UInt16 B = 0;
      UInt16.TryParse(Bezeichnung, out B);

      // A disconnected slot, or a type outside the four cases, returns an empty string.
      if (C > 0)
      {
        float Wert = 0;
        UInt16 T = 0;
        UInt16.TryParse(Typ, out T);
        switch ((SensorTyp_e)T)
        {
          case SensorTyp_e.SENSOR_TYP_CO2:
            crawler.ReadFromDevice(270);
            string CO2 = crawler.RawValue(270, SubId, false);
            float.TryParse(CO2, out Wert);
            // The format 0. shows no fraction and rounds; e.g. 812.6 gives "813ppm". An
            // unparseable reading shows 0.
            return string.Format("{0}  {1:0.}ppm", CreateRoomString(B), Wert);
          case SensorTyp_e.SENSOR_TYP_RF:
            crawler.ReadFromDevice(272);
            string RF = crawler.RawValue(272, SubId, false);
            float.TryParse(RF, out Wert);
            return string.Format("{0}  {1:0.}%", CreateRoomString(B), Wert);
          case SensorTyp_e.SENSOR_TYP_VOC:
            crawler.ReadFromDevice(274);
            string VOC = crawler.RawValue(274, SubId, false);
            float.TryParse(VOC, out Wert);
            return string.Format("{0}  {1:0.}ppm", CreateRoomString(B), Wert);
          // Digital inputs show no room. Only a reading above 0 counts as active, so 0, negatives
          // and unparseable text give the inactive text.
          case SensorTyp_e.SENSOR_TYP_DIGITAL:
            crawler.ReadFromDevice(259);
            string DIG = crawler.RawValue(259, SubId, false);
            float.TryParse(DIG, out Wert);
            if (Wert > 0)
              return string.Format("{0} {1}", App.Instance.TryFindResource("Digital") as string, App.Instance.TryFindResource("aktiv"));
            return string.Format("{0} {1}", App.Instance.TryFindResource("Digital") as string, App.Instance.TryFindResource("inaktiv"));
        }
      }

      return "";
    }

    /// <summary>
    /// Lists the quantities an EnOcean slot reports: "Typ:" followed by up to two type labels.
    /// </summary>
    private string CreateActValueStringEnOcean(Device dev, UInt16 SubId, ParameterCrawler crawler)
    {
      crawler.ReadFromDevice(980); // Connected
      string Conect = crawler.RawValue(980, 0, false);
      UInt16 C = 0;
      UInt16.TryParse(Conect, out C);

      // If the value from 980 is 0 or unparseable, only the bare prefix "Typ:" is returned.
      string ret = "Typ:";

      if (C > 0)
      {
        crawler.ReadFromDevice(995); // Typ
        crawler.ReadFromDevice(993); // Aktuelle Ausgabe 1
        crawler.ReadFromDevice(994); // Aktuelle Ausgabe 2
        byte Typ = crawler.ReadFromDevice<Byte>(995, SubId);
        // The type byte packs two 4-bit codes, the low nibble first; e.g. 0x21 gives T1 = 1 and T2
        // = 2.
        UInt32 T1 = (UInt32)Typ & 15;
        UInt32 T2 = ((UInt32)Typ >> 4) & 15;

        // A code of 7 or more in either nibble empties the whole text, not just that half.
        if (T1 >= 7) return "";
        if (T2 >= 7) return "";

        // A code that matches no case appends nothing, so the prefix can stand alone.
        switch ((EnOceanDeviceType_e)T1)
        {
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
            ret = string.Format("{0}{1}", ret, App.Instance.TryFindResource("CO2") as string);
            break;
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
            ret = string.Format("{0}{1}", ret, App.Instance.TryFindResource("rF") as string);
            break;
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
            ret = string.Format("{0}{1}", ret, App.Instance.TryFindResource("VOC") as string);
            break;
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
            ret = string.Format("{0}{1}", ret, App.Instance.TryFindResource("EnOceanTaster") as string);
            break;
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
            ret = string.Format("{0}{1}", ret, "T");
            break;
        }

        // The second label follows four spaces, giving "Typ:<first>    <second>".
        switch ((EnOceanDeviceType_e)T2)
        {
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_CO2:
            ret = string.Format("{0}    {1}", ret, App.Instance.TryFindResource("CO2") as string);
            break;
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_RF:
            ret = string.Format("{0}    {1}", ret, App.Instance.TryFindResource("rF") as string);
            break;
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_VOC:
            ret = string.Format("{0}    {1}", ret, App.Instance.TryFindResource("VOC") as string);
            break;
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_TASTER:
            ret = string.Format("{0}    {1}", ret, App.Instance.TryFindResource("EnOceanTaster") as string);
            break;
          case EnOceanDeviceType_e.ENOCEAN_DEVICE_TEMPERATUR:
            ret = string.Format("{0}    {1}", ret, "T");
            break;
        }
      }

      return ret;
    }

    /// <summary>
    /// Translates the room code read from parameter 255 into a localized room name.
    /// </summary>
    private string CreateRoomString(UInt16 val)
    {
      // Codes of 12 or more skip the enum cast and return an empty string. So does any smaller
      // code that matches no listed member.
      if (val < 12)
      {
        switch ((SensorBenennung_e)val)
        {
          case SensorBenennung_e.SENSOR_1:
            return App.Instance.TryFindResource("Sensor1") as string;
          case SensorBenennung_e.SENSOR_2:
            return App.Instance.TryFindResource("Sensor2") as string;
          case SensorBenennung_e.SENSOR_3:
            return App.Instance.TryFindResource("Sensor3") as string;
          case SensorBenennung_e.SENSOR_4:
            return App.Instance.TryFindResource("Sensor4") as string;
          case SensorBenennung_e.SENSOR_BAD:
            return App.Instance.TryFindResource("Bad") as string;
          case SensorBenennung_e.SENSOR_WC:
            return App.Instance.TryFindResource("WC") as string;
          case SensorBenennung_e.SENSOR_KINDERZIMMER:
            return App.Instance.TryFindResource("Kinderzimmer") as string;
          case SensorBenennung_e.SENSOR_KUECHE:
            return App.Instance.TryFindResource("Küche") as string;
          case SensorBenennung_e.SENSOR_SCHLAFZIMMER:
            return App.Instance.TryFindResource("Schlafzimmer") as string;
          case SensorBenennung_e.SENSOR_WOHNZIMMER:
            return App.Instance.TryFindResource("Wohnzimmer") as string;
          case SensorBenennung_e.SENSOR_ZONE1:
            return App.Instance.TryFindResource("Zone1") as string;
          case SensorBenennung_e.SENSOR_ZONE2:
            return App.Instance.TryFindResource("Zone2") as string;
        }
      }
      return "";
    }
  }
}
