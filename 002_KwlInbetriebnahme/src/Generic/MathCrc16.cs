/*
 * Computes a bitwise, reflected CRC-16 over a byte array by feeding each byte through Add, low bit
 * first. Calc takes a start value, so a CRC can be carried on across several buffers.
 */
namespace KwlInbetriebnahme.Generic
{
    using System.Xml.Serialization;

    class MathCrc16
    {
        private const ushort CRC16POLYREV = 0x8048;

        public static ushort Add(ushort crc, ushort data)
        {
            for (ushort j = 0; j <= 16; j++)
            {
                ushort DataBit = (ushort)(data & 0x1);
                ushort CrcBit = (ushort)(crc & 0x1);

                // When the lowest bits of crc and data differ, crc shifts right and is XORed with
                // the reversed polynomial; otherwise it only shifts.
                if (CrcBit != DataBit)
                {
                    crc = (ushort)((crc >> 1) ^ CRC16POLYREV);
                }
                else
                {
                    crc >>= 1;
                }
                data >>= 1;
            }
            return crc;
        }

        /// <summary>
        /// Reads the first length bytes of Adr; a length beyond the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static ushort Calc(ushort StartValue, byte[] Adr, uint length)
        {
            ushort value;

            /* calculate crc */
            for (uint i=0; i < length; i++)
            {
                value = Adr[i];
                StartValue = Add(StartValue, value);
            }

            return StartValue;
        }
    }
}
