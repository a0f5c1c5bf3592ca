/*
 * Mirrors the eight inherited contact fields to the application's Settings.Default store. The
 * constructor copies each stored Planer value into the matching property, and StoreDefaultValue
 * copies the values back and saves them. A new instance therefore starts with whatever the last
 * StoreDefaultValue call persisted.
 */
using KwlInbetriebnahme.Properties;

namespace KwlInbetriebnahme.Model
{
    public class InbetriebnamePlanerInfo : InbetriebnameInfoElements
    {
        public void StoreDefaultValue()
        {
            Settings.Default.PlanerFirma = this.Firma;
            Settings.Default.PlanerStrasse = this.Straße;
            Settings.Default.PlanerPlzOrt = this.PlzOrt;
            Settings.Default.PlanerLand = this.Land;
            Settings.Default.PlanerName = this.Name;
            Settings.Default.PlanerVorname = this.Vorname;
            Settings.Default.PlanerTelefon = this.Telefon;
            Settings.Default.PlanerEmail = this.eMail;
            // Save runs once, after all eight assignments, so the whole set is written together;
            // assignments to Settings.Default that are never followed by Save are not kept beyond
            // the running process.
            Settings.Default.Save();
        }

        public InbetriebnamePlanerInfo()
        {
            this.Firma = Settings.Default.PlanerFirma;
            this.Straße = Settings.Default.PlanerStrasse;
            this.PlzOrt = Settings.Default.PlanerPlzOrt;
            this.Land = Settings.Default.PlanerLand;
            this.Name = Settings.Default.PlanerName;
            this.Vorname = Settings.Default.PlanerVorname;
            this.Telefon = Settings.Default.PlanerTelefon;
            this.eMail = Settings.Default.PlanerEmail;
        }
    }
}
