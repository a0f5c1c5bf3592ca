/*
 * User-scoped settings: every property reads and writes the settings store under its own name as
 * key and starts as an empty string. Default is one synchronized instance for the whole program;
 * values persist between runs only after Save is called on it.
 */
using System.Configuration;

namespace KwlInbetriebnahme.Properties
{
    /// <summary>
    /// The user's own entries for the commissioning protocol, kept between runs.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a SettingsBase wrapper whose access is synchronized, hence the cast
        /// back to Settings; the static initializer builds it on first use of the class.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The key string must equal the property name: the store lists one setting per property,
        /// and an indexer key without a matching setting throws SettingsPropertyNotFoundException.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ProjektBezeichnung { get { return (string)this["ProjektBezeichnung"]; } set { this["ProjektBezeichnung"] = value; } }

        /// <summary>
        /// DefaultSettingValue("") makes a first run, or a user with nothing saved, read "" rather
        /// than null.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ProjektNummer { get { return (string)this["ProjektNummer"]; } set { this["ProjektNummer"] = value; } }

        /// <summary>
        /// Planer, Installateur and Kunde each hold the same eight fields in the same order: Firma,
        /// Strasse, PlzOrt, Land, Name, Vorname, Telefon, Email.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string PlanerFirma { get { return (string)this["PlanerFirma"]; } set { this["PlanerFirma"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PlanerStrasse { get { return (string)this["PlanerStrasse"]; } set { this["PlanerStrasse"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PlanerPlzOrt { get { return (string)this["PlanerPlzOrt"]; } set { this["PlanerPlzOrt"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PlanerLand { get { return (string)this["PlanerLand"]; } set { this["PlanerLand"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PlanerName { get { return (string)this["PlanerName"]; } set { this["PlanerName"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PlanerVorname { get { return (string)this["PlanerVorname"]; } set { this["PlanerVorname"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PlanerTelefon { get { return (string)this["PlanerTelefon"]; } set { this["PlanerTelefon"] = value; } }

        /// <summary>
        /// Strings are stored as given; nothing here checks the format of an e-mail address or
        /// phone number.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string PlanerEmail { get { return (string)this["PlanerEmail"]; } set { this["PlanerEmail"] = value; } }

        /// <summary>
        /// Each property needs its UserScopedSetting attribute, since ApplicationSettingsBase only
        /// treats properties marked with a scope attribute as settings.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string InstallateurFirma { get { return (string)this["InstallateurFirma"]; } set { this["InstallateurFirma"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string InstallateurStrasse { get { return (string)this["InstallateurStrasse"]; } set { this["InstallateurStrasse"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string InstallateurPlzOrt { get { return (string)this["InstallateurPlzOrt"]; } set { this["InstallateurPlzOrt"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string InstallateurLand { get { return (string)this["InstallateurLand"]; } set { this["InstallateurLand"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string InstallateurName { get { return (string)this["InstallateurName"]; } set { this["InstallateurName"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string InstallateurVorname { get { return (string)this["InstallateurVorname"]; } set { this["InstallateurVorname"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string InstallateurTelefon { get { return (string)this["InstallateurTelefon"]; } set { this["InstallateurTelefon"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string InstallateurEmail { get { return (string)this["InstallateurEmail"]; } set { this["InstallateurEmail"] = value; } }

        /// <summary>
        /// UserScopedSetting keeps each value per Windows user and lets it be written at run time,
        /// unlike an application-scoped setting, which is read-only.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string KundeFirma { get { return (string)this["KundeFirma"]; } set { this["KundeFirma"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KundeStrasse { get { return (string)this["KundeStrasse"]; } set { this["KundeStrasse"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KundePlzOrt { get { return (string)this["KundePlzOrt"]; } set { this["KundePlzOrt"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KundeLand { get { return (string)this["KundeLand"]; } set { this["KundeLand"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KundeName { get { return (string)this["KundeName"]; } set { this["KundeName"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KundeVorname { get { return (string)this["KundeVorname"]; } set { this["KundeVorname"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KundeTelefon { get { return (string)this["KundeTelefon"]; } set { this["KundeTelefon"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string KundeEmail { get { return (string)this["KundeEmail"]; } set { this["KundeEmail"] = value; } }

        /// <summary>
        /// The free note text uses the same string pattern, so no length limit applies here.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string NotizenIBS { get { return (string)this["NotizenIBS"]; } set { this["NotizenIBS"] = value; } }
    }
}
