/*
 * Looks up user interface texts by key in one fixed German table; an unknown key comes back as
 * itself, so a missing entry shows its key instead of failing.
 */
using System;
using System.Collections.Generic;

namespace KWL_Update
{
    // texts of the user interface (German)
    public class TranslationManager
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so "update" misses "Update". The
        /// initializer calls Add, so a duplicated key throws ArgumentException when a
        /// TranslationManager is created.
        /// </summary>
        private Dictionary<String, String> Texte = new Dictionary<String, String>
        {
            { "Update", "Update" },
            { "Verbindungsfehler", "Verbindungsfehler" },
            { "UnbekanntesGeraet", "Das angeschlossene Gerät ist unbekannt." },
            { "NichtAlleVerbindungen", "Es wurde kein Gerät gefunden. Bitte die USB-Verbindung prüfen." },
            { "FehlerSeriennummer", "Die Updatedatei passt nicht zur Seriennummer des Geräts." },
            { "Dateifehler", "Dateifehler" },
            { "UpdateDateiFehlerhaft", "Die Updatedatei konnte nicht gelesen werden." },
            { "StarteUpdate", "Update wird gestartet" },
            { "LeseParameterDaten", "Parameterdaten werden gelesen und gesichert" },
            { "StarteBootloaderModus", "Bootloader-Modus wird gestartet" },
            { "PruefeKompatibilitaet", "Kompatibilität der Firmware wird geprüft" },
            { "LoescheFlash", "Flash-Speicher wird gelöscht" },
            { "UebertrageFirmware", "Firmware wird übertragen" },
            { "SchreibeFirmwareInformationen", "Firmware-Informationen werden geschrieben" },
            { "StarteFirmware", "Firmware wird gestartet" },
            { "WerkseinstellungenWerdenWiederhergestellt", "Werkseinstellungen werden wiederhergestellt" },
            { "ParameterdatenWerdenUebertragen", "Gesicherte Parameterdaten werden übertragen" },
            { "EinstellungenWerdenGespeichert", "Einstellungen werden gespeichert" },
            { "NeustartSystem", "System wird neu gestartet" },
            { "AppDatenWerdenGeloescht", "Alte App-Daten werden gelöscht" },
            { "NeueAppDatenWerdenUebertragen", "Neue App-Daten werden übertragen" },
            { "SystemNeustartWirdDurchgefuehrt", "System-Neustart wird durchgeführt" },
            { "UpdateAbgeschlossen", "Update abgeschlossen" }
        };

        /// <summary>
        /// GetString("StarteUpdate") gives "Update wird gestartet", GetString("Foo") gives "Foo"; a
        /// null key makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public String GetString(String key)
        {
            String text;
            if (Texte.TryGetValue(key, out text))
            {
                return text;
            }
            // The fallback returns the key unchanged, which also makes a typo in a key visible on
            // screen rather than raising an error.
            return key;
        }
    }
}
