/*
 * Splits a serial number of 17 to 20 characters into fixed-width fields and checks its trailing
 * checksum against a CRC-16 of the first 16 characters. The constructor does all the parsing, so
 * the fields and IsSerialValid are set once at construction. KwlDataset reads IsSerialValid and
 * PartNumberFromSerial from it to find a matching record.
 */
namespace KwlInbetriebnahme.Generic
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Xml.Serialization;

    class KwlSerial
    {
        /// <summary>
        /// The constructor does not set this property; it stays null unless a caller assigns it,
        /// and assigning it does not parse again.
        /// </summary>
        public String Serial { get; set; }

        public String SerialPrefix;
        public String PartNumberFromSerial;
        public String ProduktionYear;
        public String ProduktionWeek;
        public String RandomSerialPart;
        public String Checksum;
        /// <summary>
        /// True only when the length is in range and the checksum matches; when the length check
        /// fails, the other fields stay null.
        /// </summary>
        public bool IsSerialValid;

        private void CreateSerialInfoFromSerial(String serial)
        {
            IsSerialValid = false;
            if (serial == null) return;

            // These bounds leave the 16 fixed characters plus a checksum of 1 to 4 characters.
            if (serial.Length < 17)
                return;

            if (serial.Length > 20)
                return;

            // Layout: 1 prefix, 2 year, 2 week, 5 part number and 6 random characters, then the
            // rest as checksum; a 20-character serial, for example, leaves a 4-character checksum.
            String temp = String.Copy(serial);

            // Serial 17 Stellen
            // Prefix 1 Stelle
            this.SerialPrefix = temp.Substring(0, 1);                       // Serial Prefix
            temp = temp.Remove(0, 1);
            this.ProduktionYear = temp.Substring(0, 2);                     // Produktionsjahr
            temp = temp.Remove(0, 2);
            this.ProduktionWeek = temp.Substring(0, 2);                     // Produktionswoche
            temp = temp.Remove(0, 2);
            this.PartNumberFromSerial = temp.Substring(0, 5);               // Partnumber from Serial
            temp = temp.Remove(0, 5);
            this.RandomSerialPart = temp.Substring(0, 6);                   // Random serial part
            temp = temp.Remove(0, 6);
            this.Checksum = temp;

            this.IsSerialValid = CheckSerialChecksum(Checksum, serial);
        }

        private bool CheckSerialChecksum(String crc, String serial)
        {
            // Create CRC for serial
            String Serial16 = serial.Substring(0, 16);
            // The CRC starts at 0 and covers the UTF-8 bytes of the first 16 characters,
            // everything before the checksum; a non-ASCII character adds more than one byte.
            UInt16 serialCrc = 0;
            byte[] bytes = UTF8Encoding.UTF8.GetBytes(Serial16);
            serialCrc = MathCrc16.Calc(serialCrc, bytes, (uint)bytes.Length);

            // Hex formatting pads but never truncates and uses upper-case letters, so a CRC of
            // 0x0A4F gives "A4F" with X1, X2 and X3 and "0A4F" with X4; a short checksum matches
            // only a CRC small enough to fit, and lower-case hex never matches.
            switch (crc.Length)
            {
                case 0:
                    return false;

                case 1:
                    if (serialCrc.ToString("X1") == crc)
                        return true;
                    return false;

                case 2:
                    if (serialCrc.ToString("X2") == crc)
                        return true;
                    return false;

                case 3:
                    if (serialCrc.ToString("X3") == crc)
                        return true;
                    return false;

                case 4:
                    if (serialCrc.ToString("X4") == crc)
                        return true;
                    return false;
            }

            return false;
        }

        public KwlSerial(String serial)
        {
            this.CreateSerialInfoFromSerial(serial);
        }
    }
}
