/*
 * Keeps Bezeichnung and Nummer in step with Settings.Default. The constructor loads the stored
 * pair, and StoreDefaultValue writes both back and then calls Save once so that they persist
 * together.
 */
using KwlInbetriebnahme.Properties;

namespace KwlInbetriebnahme.Model
{
    public class InbetriebnameProjekt
    {
        public string Bezeichnung
        {
            get;
            set;
        }

        public string Nummer
        {
            get;
            set;
        }        

        public void StoreDefaultValue()
        {
            Settings.Default.ProjektBezeichnung = this.Bezeichnung;
            Settings.Default.ProjektNummer = this.Nummer;
            Settings.Default.Save();
        }

        public InbetriebnameProjekt()
        {
            this.Bezeichnung = Settings.Default.ProjektBezeichnung;
            this.Nummer = Settings.Default.ProjektNummer;
        }
    }
}
