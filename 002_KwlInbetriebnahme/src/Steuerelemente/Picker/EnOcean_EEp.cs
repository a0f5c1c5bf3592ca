/*
 * Holds the three byte values RORG, FUNC and TYP as one plain data object.
 */
using System.Xml.Serialization;

namespace KwlInbetriebnahme.Steuerelemente.Picker
{
    public class EnOcean_EEp
    {
        public byte RORG;
        public byte FUNC;
        public byte TYP;

        /// <summary>
        /// Sets all three fields to 0. The public parameterless constructor and public fields are
        /// what XmlSerializer needs to create and fill an instance.
        /// </summary>
        public EnOcean_EEp()
        {
            RORG = 0;
            FUNC = 0;
            TYP = 0;
        }
        public EnOcean_EEp(byte rorg, byte func, byte typ)
        {
            RORG = rorg;
            FUNC = func;
            TYP = typ;
        }
    }
}
