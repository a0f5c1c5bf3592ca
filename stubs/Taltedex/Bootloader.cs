// Stand-in for the firmware file reader of the unit's USB library (TALTEDEX.Bootloader).
// It reads this stand-in's own ".firmware" text format:
//   Name=Value header lines, one per FwHeader field below (FirmwareSize and FirmwareCrc excepted),
//   then the firmware image as Intel HEX records (":LLAAAATT<data>CC"; types 00 data, 01 end,
//   04 extended linear address). FirmwareSize is the number of image bytes, FirmwareCrc their CRC-32
//   (reflected polynomial 0xEDB88320, start 0xFFFFFFFF, no final xor), and firmware holds the image
//   in 512-byte pages keyed by their address (bytes the image leaves out are 0xFF).
namespace TALTEDEX.Bootloader
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public class FirmwareHeader
    {
        public int FirmwareFileFormatVersion;
        public String DeviceIdentifikation = "";
        public UInt16 VersionHigh;
        public UInt16 VersionLow;
        public DateTime CreationDate;
        public String SerialNumber = "";
        public String DeviceSerialNumber = "";
        public UInt64 DeviceCRC;
        public UInt32 DeviceProductIdBegin;
        public UInt32 DeviceProductIdEnd;
        public UInt32 DeviceHardwareVersionBegin;
        public UInt32 DeviceHardwareVersionEnd;
        public UInt32 StartAdr;
        public UInt32 EndAdr;
        public UInt32 FirmwareSize;
        public UInt32 FirmwareCrc;
    }

    public class Bootloader
    {
        public const int PageSize = 512;

        public FirmwareHeader FwHeader = new FirmwareHeader();

        public Dictionary<UInt32, byte[]> firmware;

        public void LoadFirmwareStream(Stream stream)
        {
            var header = new FirmwareHeader();
            var image = new SortedDictionary<UInt32, byte>();
            UInt32 upper = 0;
            var reader = new StreamReader(stream);
            String line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.StartsWith(":"))
                {
                    byte[] rec = Enumerable.Range(0, (line.Length - 1) / 2).Select(i => Convert.ToByte(line.Substring(1 + 2 * i, 2), 16)).ToArray();
                    if ((rec.Length < 5) || (rec.Length != rec[0] + 5) || ((byte)rec.Sum(b => b) != 0))
                    {
                        throw new InvalidDataException("bad record: " + line);
                    }
                    UInt32 adr = (UInt32)((rec[1] << 8) | rec[2]);
                    if (rec[3] == 0x00)
                    {
                        for (int i = 0; i < rec[0]; i++)
                        {
                            image[upper + adr + (UInt32)i] = rec[4 + i];
                        }
                    }
                    else if (rec[3] == 0x04)
                    {
                        upper = (UInt32)((rec[4] << 24) | (rec[5] << 16));
                    }
                    else if (rec[3] == 0x01)
                    {
                        break;
                    }
                }
                else if (line.Contains("="))
                {
                    String name = line.Substring(0, line.IndexOf('='));
                    String value = line.Substring(line.IndexOf('=') + 1);
                    var field = typeof(FirmwareHeader).GetField(name);
                    field.SetValue(header, field.FieldType == typeof(DateTime)
                        ? DateTime.Parse(value, CultureInfo.InvariantCulture)
                        : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                }
            }

            var pages = new Dictionary<UInt32, byte[]>();
            UInt32 crc = 0xFFFFFFFF;
            foreach (KeyValuePair<UInt32, byte> b in image)
            {
                UInt32 page = b.Key - (b.Key % PageSize);
                if (pages.ContainsKey(page) == false)
                {
                    pages[page] = Enumerable.Repeat((byte)0xFF, PageSize).ToArray();
                }
                pages[page][b.Key - page] = b.Value;
                crc ^= b.Value;
                for (int k = 0; k < 8; k++)
                {
                    crc = ((crc & 1) != 0) ? ((crc >> 1) ^ 0xEDB88320) : (crc >> 1);
                }
            }
            header.FirmwareSize = (UInt32)image.Count;
            header.FirmwareCrc = crc;
            this.FwHeader = header;
            this.firmware = pages;
        }
    }
}
