using System;

namespace KwlInbetriebnahme.Steuerelemente.DataCatcher
{
    /// <summary>
    /// The four octets of an IPv4 address as the IP address view edits them.
    /// </summary>
    [Serializable]
    public class KwlIpAdr
    {
        public int IpAdr1 { get; set; }
        public int IpAdr2 { get; set; }
        public int IpAdr3 { get; set; }
        public int IpAdr4 { get; set; }

        public KwlIpAdr()
        {
        }

        public KwlIpAdr(int ipAdr1, int ipAdr2, int ipAdr3, int ipAdr4)
        {
            IpAdr1 = ipAdr1;
            IpAdr2 = ipAdr2;
            IpAdr3 = ipAdr3;
            IpAdr4 = ipAdr4;
        }
    }
}
