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
  /// Shows the n-th active status hint, where n comes from Identifier and the order is the bit
  /// order of the hint word.
  /// </summary>
  [Serializable]
  public class ReadOnlyParameterHinweis : ReadOnlyParameterBase
  {
    public string FallbackValue;
    public string Identifier;

    public List<ParameterValueState> ParameterStates { get; set; }

    /// <summary>
    /// RawValue holds a hint number; it is looked up in ParameterStates by numeric key, and no
    /// match shows "-". Keys that fail to parse compare as 0.
    /// </summary>
    public override string Value
    {
      get {
        int val = 0;
        int.TryParse(RawValue, out val);
        foreach (ParameterValueState pair in ParameterStates)
        {
          int key = 0;
          int.TryParse(pair.Key, out key);
          if (val == key)
            return pair.Value;
        }
        return "-";
      }
    }

    public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
    {
      if (dev == null) return;

      UInt32 hints = 0;
      int hintToDisplay = 0;
      int prioHint = 0;

      // If the hint parameter does not exist, hints stay 0 and the result is "0", no hint.
      if (dev.ParameterExists(ParaId))
        hints = crawler.ReadFromDevice<UInt32>(ParaId, SubId);

      switch (Identifier)
          {
            case "Hinweis1":
              hintToDisplay = 0;
              break;
            case "Hinweis2":
              hintToDisplay = 1;
              break;
            case "Hinweis3":
              hintToDisplay = 2;
              break;
            case "Hinweis4":
              hintToDisplay = 3;
              break;
            case "Hinweis5":
              hintToDisplay = 4;
              break;
            // Unknown identifiers behave like "Hinweis1".
            default:
              hintToDisplay = 0;
              break;
      }

      // The two adjustments below change the bit mask before counting, so they also shift which
      // hint lands at each position.
      if ((hints & 2048) == 2048)
        hints &= ~32U; // Sommerbetrieb - Komforttemperatur kann nicht angesteuert werden

      // Bits 128 and 256 collapse into just 256, so both together count as one hint, not two.
      if ((hints & 128) == 128 || (hints & 256) == 256)
      {
        hints &= ~128U; // Bypass schließt - Passivkühlung gleichzeitig kann nicht angesteuert werden
        hints &= ~256U; // Bypass schließt - Passivkühlung gleichzeitig kann nicht angesteuert werden
        hints |= 256; // Dann nur ein Hinweis "Bypass offen" anzeigen 
      }

      // Bits are scanned from lowest to highest; prioHint counts only bits that have a case, so
      // set bits without one (e.g. 1, 2, 8, 16, bit 31) take no position.
      for (int b = 0; b < 32; b++)
      {
        // The shift goes through ulong so bit 31 can be tested without overflowing an int.
        UInt32 ActFlag = (UInt32)((ulong)hints & ((ulong)1 << b));
        switch (ActFlag)
        {
          case 0:
            break;
          case 4:   //Änderung Bypass holt Luft von extern (Außen)
            // When the running count reaches the requested position, that hint's number is written
            // and the scan stops; e.g. hints 32|1024 with Hinweis2 gives "6".
            if (prioHint == hintToDisplay) { WriteToRawValue("25"); return; }
            prioHint++;
              break;
          case 32:  //Komforttemperatur ist erreicht
            if (prioHint == hintToDisplay) { WriteToRawValue("2"); return; }
            prioHint++;
            break;
          case 64:  // KWL ist im Belüftungsbetrieb (off)
            if (prioHint == hintToDisplay) { WriteToRawValue("3"); return; }
            prioHint++;
            break;
          case 128: // Bypass ist 0 - 10 Minuten offen
          case 256: // Bypass ist offen
            if (prioHint == hintToDisplay) { WriteToRawValue("4"); return; }
            prioHint++;
            break;
          case 512: // Bypass schließt 
            if (prioHint == hintToDisplay) { WriteToRawValue("5"); return; }
            prioHint++;
            break;
          case 1024: // Sommerbetrieb ist aktiv, Bypass bleibt offen
            if (prioHint == hintToDisplay) { WriteToRawValue("6"); return; }
            prioHint++;
            break;
          case 2048: // Sommerbetrieb am nächsten Nachmittag deaktiviert (pos Temperaturdifferenz)
            if (prioHint == hintToDisplay) { WriteToRawValue("7"); return; }
            prioHint++;
            break;
          case 4096: // Bypass schließt nach Sommerbetrieb     
            if (prioHint == hintToDisplay) { WriteToRawValue("8"); return; }
            prioHint++;
            break;
          case 8192: // Sommerbetrieb wurde durch Bypass am Vortag unterbrochen
            if (prioHint == hintToDisplay) { WriteToRawValue("9"); return; }
            prioHint++;
            break;
          case 16384: // Sommerbetrieb wurde durch RLT am Vortag unterbrochen
            if (prioHint == hintToDisplay) { WriteToRawValue("10"); return; }
            prioHint++;
            break;
          case 32768: // Legionellenschutz ist aktiv
            if (prioHint == hintToDisplay) { WriteToRawValue("11"); return; }
            prioHint++;
            break;
          case 65536:
            if (prioHint == hintToDisplay) { WriteToRawValue("12"); return; }
            prioHint++;
            break;
          case 131072: // Bypass Funktion für Außenabschaltung                 
            if (prioHint == hintToDisplay) { WriteToRawValue("13"); return; }
            prioHint++;
            break;                 
          case 262144:
          case 524288:    // Anlage ist aus bzw. Feuer wurde erkannt
            if (prioHint == hintToDisplay) { WriteToRawValue("14"); return; } //Anlage in Ruhe
            prioHint++;
            break;
          case 1048576: // Differenzdruck-Wächter hat den Filter erkannt
            if (prioHint == hintToDisplay) { WriteToRawValue("15"); return; } // Filter getauscht, Reset im Parameter 829
            prioHint++;
            break;
          case 2097152: // RLT wird geöffnet damit die Frostschutz Funktion funktioniert
            if (prioHint == hintToDisplay) { WriteToRawValue("16"); return; }
            prioHint++;
            break;
          case 4194304: // Bypass Funktion direkt nach Montage                
            if (prioHint == hintToDisplay) { WriteToRawValue("17"); return; }
            prioHint++;
            break;
          case 8388608: // Bypass Klappe wird gerade motorisch gereinigt             
            if (prioHint == hintToDisplay) { WriteToRawValue("18"); return; }
            prioHint++;
            break;
          case 16777216: // Bypass Funktion auf Grund zu niedriger Abwasserkanaltemperatur
            if (prioHint == hintToDisplay) { WriteToRawValue("19"); return; }
            prioHint++;
            break;
          case 33554432: // Vorbereitung Abwasserkanaltemperatur-Abfrage
            if (prioHint == hintToDisplay) { WriteToRawValue("20"); return; }
            prioHint++;
            break;
          case 67108864: // Filterwechsel
            if (prioHint == hintToDisplay) { WriteToRawValue("21"); return; }
            prioHint++;
            break;
          case 134217728: // Änderung der Raumtemperatur für den Frostschutz (Zul) (108) oder Ablufttemperatur bzw. der Raumtemperatur für den Sommerbetrieb  
            // This bit shares hint number 5 with bit 512, so both can show the same text at two
            // positions.
            if (prioHint == hintToDisplay) { WriteToRawValue("5"); return; } // Bypass schließt
            prioHint++;
            break;         
          case 268435456: // Stosslüftung aktiv
            if (prioHint == hintToDisplay) { WriteToRawValue("22"); return; }
            prioHint++;
            break;
          case (1<<29): // Zugluftregulierung aktiv
            if (prioHint == hintToDisplay) { WriteToRawValue("23"); return; }
            prioHint++;
            break;
          case (1 << 30): // Reduzierung der Lüfterstufe während der Zugluftregulierung
            if (prioHint == hintToDisplay) { WriteToRawValue("24"); return; }
            prioHint++;
            break;
        }
      }

      // Fewer active hints than the requested position gives "0".
      WriteToRawValue("0");
    }

    /// <summary>
    /// Marshals the write to the UI thread and clears Name; failures are swallowed and leave the
    /// old value.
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
