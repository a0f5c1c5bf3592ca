/*
 * Holds the firmware data of a unit or an update file and formats it as a German multi-line text;
 * ApplicationFile pairs a file's name and size with its bytes.
 */
using System;

namespace KWL_Update
{
    // firmware information of the unit or of an update file
    public class Device_Info
    {
        public String FirmwareName = "";
        public UInt32 FirmwareChecksum;
        public UInt32 FirmwareSize;
        public UInt32 FirmwareVersionHigh;
        public UInt32 FirmwareVersionLow;
        public UInt32 FirmwareUpdateDateTime;
        public String DeviceInfoText = "";
        public bool IsValidFirmwareInfo = true;

        public String GetInfoText()
        {
            // FirmwareUpdateDateTime: 12 bit year, 4 bit month, 5 bit day, 5 bit hour, 6 bit minute
            String Datum = DeviceInfoText;
            // Zero means no packed date, so the free text DeviceInfoText is shown instead.
            if (FirmwareUpdateDateTime != 0)
            {
                // Minute sits in bits 0 to 5, hour in 6 to 10, day in 11 to 15, month in 16 to 19
                // and year from bit 20 up; it is printed day first, with every field but the year
                // padded to two digits.
                Datum = String.Format("{0:00}.{1:00}.{2} {3:00}:{4:00}", (FirmwareUpdateDateTime >> 11) & 0x1F,
                    (FirmwareUpdateDateTime >> 16) & 0x0F, FirmwareUpdateDateTime >> 20,
                    (FirmwareUpdateDateTime >> 6) & 0x1F, FirmwareUpdateDateTime & 0x3F);
            }
            return "Firmware: " + FirmwareName
                + "\nVersion: " + FirmwareVersionHigh + "." + FirmwareVersionLow
                + "\nGröße: " + FirmwareSize + " Bytes"
                + "\nCRC32: 0x" + FirmwareChecksum.ToString("X8")
                + "\nDatum: " + Datum;
        }
    }

    public class ApplicationFile
    {
        public String FileName;
        public long FileSize;
        public byte[] FileData;
    }
}
