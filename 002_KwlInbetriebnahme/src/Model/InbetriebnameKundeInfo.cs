/*
 * Each customer info object has its contact fields filled from the customer entries in the .NET
 * application settings. StoreDefaultValue writes the fields back and saves them, so later
 * instances start with these values.
 */
namespace KwlInbetriebnahme.Model
{
    public class InbetriebnameKundeInfo : InbetriebnameInfoElements
    {
        /// <summary>
        /// Writes all eight fields to the Kunde settings entries and then saves. The same Save call
        /// also persists any other pending setting change, including installer values.
        /// </summary>
        public void StoreDefaultValue()
        {
            Properties.Settings.Default.KundeFirma = Firma;
            Properties.Settings.Default.KundeStrasse = Straße;
            Properties.Settings.Default.KundePlzOrt = PlzOrt;
            Properties.Settings.Default.KundeLand = Land;
            Properties.Settings.Default.KundeName = Name;
            Properties.Settings.Default.KundeVorname = Vorname;
            Properties.Settings.Default.KundeTelefon = Telefon;
            Properties.Settings.Default.KundeEmail = eMail;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The Straße field maps to the KundeStrasse entry; the setting name and the field name are
        /// spelled differently.
        /// </summary>
        public InbetriebnameKundeInfo()
        {
            Firma = Properties.Settings.Default.KundeFirma;
            Straße = Properties.Settings.Default.KundeStrasse;
            PlzOrt = Properties.Settings.Default.KundePlzOrt;
            Land = Properties.Settings.Default.KundeLand;
            Name = Properties.Settings.Default.KundeName;
            Vorname = Properties.Settings.Default.KundeVorname;
            Telefon = Properties.Settings.Default.KundeTelefon;
            eMail = Properties.Settings.Default.KundeEmail;
        }
    }
}
