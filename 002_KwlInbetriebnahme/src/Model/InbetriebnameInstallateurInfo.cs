/*
 * Each time an installer info object is created, its contact fields are filled from the installer
 * entries in the .NET application settings. StoreDefaultValue writes the current fields back to
 * the same entries and saves them, so the next instance starts with these values.
 */
namespace KwlInbetriebnahme.Model
{
    public class InbetriebnameInstallateurInfo : InbetriebnameInfoElements
    {
        /// <summary>
        /// Copies all eight contact fields into the Installateur settings entries and then calls
        /// Save; an entry that is assigned but not saved only changes the in-memory settings
        /// object.
        /// </summary>
        public void StoreDefaultValue()
        {
            Properties.Settings.Default.InstallateurFirma = Firma;
            Properties.Settings.Default.InstallateurStrasse = Straße;
            Properties.Settings.Default.InstallateurPlzOrt = PlzOrt;
            Properties.Settings.Default.InstallateurLand = Land;
            Properties.Settings.Default.InstallateurName = Name;
            Properties.Settings.Default.InstallateurVorname = Vorname;
            Properties.Settings.Default.InstallateurTelefon = Telefon;
            Properties.Settings.Default.InstallateurEmail = eMail;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Street is read from the entry spelled InstallateurStrasse even though the field is named
        /// Straße, so keep both spellings when renaming.
        /// </summary>
        public InbetriebnameInstallateurInfo()
        {
            Firma = Properties.Settings.Default.InstallateurFirma;
            Straße = Properties.Settings.Default.InstallateurStrasse;
            PlzOrt = Properties.Settings.Default.InstallateurPlzOrt;
            Land = Properties.Settings.Default.InstallateurLand;
            Name = Properties.Settings.Default.InstallateurName;
            Vorname = Properties.Settings.Default.InstallateurVorname;
            Telefon = Properties.Settings.Default.InstallateurTelefon;
            eMail = Properties.Settings.Default.InstallateurEmail;
        }
    }
}
