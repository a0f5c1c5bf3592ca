// Stand-in for the ventilation unit as KWL Update reaches it over TALTEDEX.Interface (see
// ../Unit/Interface.cs): its parameters and its answers to the commands written to it, in
// application mode and in bootloader mode (each with its description, Anwendung and Bootloader below). Commands complete
// at once (4 and 28 as in ../Unit/Commands.cs); 29 <- 1 restarts the unit into the bootloader. The bootloader (command parameter 20)
// erases and writes 512-byte flash pages, keeps the firmware info written to 10-15 (else the restart
// back to the application (20 <- 4) restores the old info) and checks whether a firmware fits the
// unit (20 <- 10 answers 0: fits, 1: product or hardware out of range, 2: serial does not match).
// App files go through 2010-2014: 2011 <- 10 start (name in 2010), 11 append 2013 bytes of 2012,
// 12 close, 13 CRC of the stored file into 2014, 14 delete all; 2011 then reads 0, or 255 on failure.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("KWL_Update.Tests")]

namespace TALTEDEX.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal partial class SimulatedUnit
    {
        private const String Anwendung = "DRATELIO KWL";

        private const String Bootloader = "KWL Bootloader";

        // the unit's product id and hardware version, checked against a firmware's ranges
        private const UInt32 ProduktId = 47115;

        private const UInt32 Hardware = 3;

        private const ParameterAccessMode Lesen = ParameterAccessMode.ReadUser;

        // user settings: Form1 writes saved values back where AccessModes & 42 (any write right)
        private const ParameterAccessMode Einstellung = ParameterAccessMode.ReadUser | ParameterAccessMode.WriteUser;

        // commands and transfer parameters: written by the tool only, never restored from a saved file
        private const ParameterAccessMode Befehl = ParameterAccessMode.ReadUser | ParameterAccessMode.WriteElse;

        // entries of the factory-settings list (2000-2002), as 2004 reports it
        private const int ListenLaenge = 20;

        private static readonly UInt16[] FirmwareInfo = { 10, 11, 12, 13, 14, 15 };

        // flash pages by address, app files by name
        internal readonly Dictionary<UInt32, byte[]> Flash = new Dictionary<UInt32, byte[]>();

        internal readonly Dictionary<String, byte[]> Dateien = new Dictionary<String, byte[]>();

        // a bootloader that leaves the firmware check unanswered
        internal bool PruefungStumm;

        private bool imBootloader;

        // the firmware info from before the bootloader started, until WRITE_FIRMWARE_INFO
        private String[] alteInfo;

        private String offenerName;

        private List<byte> offeneDatei;

        partial void Define()
        {
            this.Description = Anwendung;

            this.Add(1, Parameter.DataTypes.STRING, Lesen, "KWL", "W300");          // product name, device type
            this.Add(2, Parameter.DataTypes.UINT8, Lesen, 1);                       // software version 1.30
            this.Add(3, Parameter.DataTypes.UINT8, Lesen, 30);
            this.Add(4, Parameter.DataTypes.UINT32, Befehl, 0);                     // system command
            this.Add(10, Parameter.DataTypes.STRING, Lesen, "KWL-FW");              // firmware: name, CRC, size,
            this.Add(11, Parameter.DataTypes.UINT32, Lesen, 0x5E1F0C2A);            // version high, low,
            this.Add(12, Parameter.DataTypes.UINT32, Lesen, 1536);                  // update date (15.11.2023 10:30)
            this.Add(13, Parameter.DataTypes.UINT32, Lesen, 2);
            this.Add(14, Parameter.DataTypes.UINT32, Lesen, 3);
            this.Add(15, Parameter.DataTypes.UINT32, Lesen, 2122021534);
            this.Add(20, Parameter.DataTypes.UINT16, Befehl, 0);                    // bootloader: command,
            this.Add(21, Parameter.DataTypes.UINT32, Befehl, 0, 0);                 // block address (start, end),
            this.Add(22, Parameter.DataTypes.UINT32, Befehl, Nullen(128));          // block data (one page),
            this.Add(23, Parameter.DataTypes.UINT32, Befehl, 0, 0);                 // device CRC,
            this.Add(24, Parameter.DataTypes.UINT32, Befehl, 0);                    // product id range,
            this.Add(25, Parameter.DataTypes.UINT32, Befehl, 0);
            this.Add(26, Parameter.DataTypes.UINT32, Befehl, 0);                    // hardware range,
            this.Add(27, Parameter.DataTypes.UINT32, Befehl, 0);
            this.Add(30, Parameter.DataTypes.STRING, Befehl, "");                   // serial
            this.Add(28, Parameter.DataTypes.UINT32, Befehl, 0);                    // restart
            this.Add(29, Parameter.DataTypes.UINT32, Befehl, 0);                    // start the bootloader
            this.Add(94, Parameter.DataTypes.STRING, Lesen | ParameterAccessMode.WriteFactory, "W2410471151234525AEE"); // serial
            this.Add(96, Parameter.DataTypes.UINT16, Befehl, 0);                    // restore saved settings
            this.Add(225, Parameter.DataTypes.UINT8, Einstellung, 3);               // the user's settings: fan level,
            this.Add(400, Parameter.DataTypes.FLOAT, Einstellung, 180f);            // nominal air flow,
            this.Add(522, Parameter.DataTypes.UINT8, Einstellung, 2);               // operating mode,
            this.Add(550, Parameter.DataTypes.FLOAT, Einstellung, 22.5f);           // room temperature
            this.AddFactorySettingsList(ListenLaenge, Befehl);
            this.Add(2010, Parameter.DataTypes.STRING, Befehl, "");                 // app files: name,
            this.Add(2011, Parameter.DataTypes.UINT8, Befehl, 0);                   // command (0 idle),
            this.Add(2012, Parameter.DataTypes.UINT8, Befehl, Nullen(256));         // data, size of the data,
            this.Add(2013, Parameter.DataTypes.UINT32, Befehl, 0);                  // CRC of the stored file
            this.Add(2014, Parameter.DataTypes.UINT32, Befehl, 0);
            this.Dateien["F0:\\hilfe_alt.txt"] = System.Text.Encoding.ASCII.GetBytes("Hilfe zur Firmware 2.3");
        }

        // application mode: all but the bootloader's parameters; bootloader mode: its own and the firmware info
        partial void Shows(UInt16 id, ref bool shown)
        {
            bool bootloaderParameter = ((id >= 20) && (id <= 27)) || (id == 30);
            shown = this.imBootloader ? (bootloaderParameter || FirmwareInfo.Contains(id)) : (bootloaderParameter == false);
        }

        partial void Written(Parameter p, UInt16 sub)
        {
            switch (p.ParameterID)
            {
                case 29:
                    if (p.ReadFromDevice<UInt32>(0) == 1)
                    {
                        p.Set(0, 0);
                        this.alteInfo = FirmwareInfo.Select(id => this.Parameters[id].RawValue(0)).ToArray();
                        this.Starte(true);
                    }
                    break;
                case 20:
                    this.Bootloaderbefehl(p);
                    break;
                case 2011:
                    this.Dateibefehl(p);
                    break;
            }
        }

        private void Starte(bool bootloader)
        {
            this.imBootloader = bootloader;
            this.Description = bootloader ? Bootloader : Anwendung;
            this.Restart();
        }

        private void Bootloaderbefehl(Parameter p)
        {
            Parameter adresse = this.Parameters[21];
            switch (p.ReadFromDevice<UInt16>(0))
            {
                case 1:
                    foreach (UInt32 seite in this.Flash.Keys.Where(a => (a >= adresse.ReadFromDevice<UInt32>(0)) && (a <= adresse.ReadFromDevice<UInt32>(1))).ToList())
                    {
                        this.Flash.Remove(seite);
                    }
                    break;
                case 2:
                    this.Flash[adresse.ReadFromDevice<UInt32>(0)] = this.Parameters[22].ReadFromDevice<UInt32>().SelectMany(w => BitConverter.GetBytes(w)).ToArray();
                    break;
                case 3:
                    this.alteInfo = null;
                    break;
                case 4:
                    if (this.alteInfo != null)
                    {
                        for (int i = 0; i < FirmwareInfo.Length; i++)
                        {
                            this.Parameters[FirmwareInfo[i]].Set(0, this.alteInfo[i]);
                        }
                        this.alteInfo = null;
                    }
                    p.Set(0, 0);
                    this.Starte(false);
                    return;
                case 10:
                    if (this.PruefungStumm == false)
                    {
                        p.Set(0, this.Passt());
                    }
                    return;
                default:
                    return;
            }
            p.Set(0, 0);
        }

        // does the firmware whose ranges and serial were written to 24-27 and 30 fit the unit?
        private UInt32 Passt()
        {
            if ((ProduktId < this.Wert(24)) || (ProduktId > this.Wert(25)) || (Hardware < this.Wert(26)) || (Hardware > this.Wert(27)))
            {
                return 1;
            }
            return this.Parameters[94].RawValue(0).Contains(this.Parameters[30].RawValue(0)) ? 0u : 2u;
        }

        private UInt32 Wert(UInt16 id)
        {
            return this.Parameters[id].ReadFromDevice<UInt32>(0);
        }

        private void Dateibefehl(Parameter p)
        {
            String name = this.Parameters[2010].RawValue(0);
            bool ok = true;
            byte[] datei;
            switch (p.ReadFromDevice<Byte>(0))
            {
                case 10:
                    ok = name != "";
                    this.offenerName = name;
                    this.offeneDatei = ok ? new List<byte>() : null;
                    break;
                case 11:
                    ok = (this.offeneDatei != null) && (this.Wert(2013) <= 256);
                    if (ok)
                    {
                        this.offeneDatei.AddRange(this.Parameters[2012].ReadFromDevice<Byte>().Take((int)this.Wert(2013)));
                    }
                    break;
                case 12:
                    ok = this.offeneDatei != null;
                    if (ok)
                    {
                        this.Dateien[this.offenerName] = this.offeneDatei.ToArray();
                        this.offeneDatei = null;
                    }
                    break;
                case 13:
                    ok = this.Dateien.TryGetValue(name, out datei);
                    if (ok)
                    {
                        this.Parameters[2014].Set(0, Crc32(datei));
                    }
                    break;
                case 14:
                    this.Dateien.Clear();
                    break;
                default:
                    return;
            }
            p.Set(0, ok ? 0 : 255);
        }

        // CRC-32 as the tool computes it: each byte taken as a 32-bit word, from 0xFFFFFFFF
        private static UInt32 Crc32(byte[] daten)
        {
            UInt32 crc = 0xFFFFFFFF;
            foreach (byte b in daten)
            {
                UInt32 wort = b;
                for (int i = 0; i < 32; i++)
                {
                    crc = (((crc ^ wort) & 1) != 0) ? ((crc >> 1) ^ 0xEDB88320) : (crc >> 1);
                    wort >>= 1;
                }
            }
            return crc;
        }
    }
}
