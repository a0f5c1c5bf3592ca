/*
 * Carries the outcome code of one update step and turns it into two German texts for the user: a
 * short title with the code as a number, and a sentence explaining which step failed.
 */
using System;

namespace KWL_Update
{
    // result of one step of the update process
    public class BackgroundWorkerInfo
    {
        /// <summary>
        /// Starts as NO_ERRORS, so a new instance reports success until a step sets another code.
        /// </summary>
        public ApplicationErrorCodes_e ErrorCode = ApplicationErrorCodes_e.NO_ERRORS;

        public String GetErrorText()
        {
            // Casting to Int32 prints the enum's number, not its name; a code whose value is 5
            // gives "Update-Fehler 5".
            return "Update-Fehler " + (Int32)ErrorCode;
        }

        public String GetErrorInfo()
        {
            switch (ErrorCode)
            {
                case ApplicationErrorCodes_e.NO_ERRORS: return "Kein Fehler.";
                case ApplicationErrorCodes_e.ERROR_READ_PARAMETER_DATA: return "Die Parameterdaten konnten nicht gelesen und gesichert werden.";
                case ApplicationErrorCodes_e.ERROR_START_BOOTLOADER: return "Der Bootloader konnte nicht gestartet werden.";
                case ApplicationErrorCodes_e.ERROR_FIRMWARE_NOT_COMPATIBLE: return "Die Firmware passt nicht zu diesem Gerät.";
                case ApplicationErrorCodes_e.ERROR_ERASE_FLASH_MEMORY: return "Der Flash-Speicher konnte nicht gelöscht werden.";
                case ApplicationErrorCodes_e.ERROR_WRITE_FIRMWARE: return "Die Firmware konnte nicht übertragen werden.";
                case ApplicationErrorCodes_e.ERROR_WRITE_FIRMWARE_INFO: return "Die Firmware-Informationen konnten nicht geschrieben werden.";
                case ApplicationErrorCodes_e.ERROR_RESTART_DEVICE: return "Das Gerät konnte nicht neu gestartet werden.";
                case ApplicationErrorCodes_e.ERROR_RESTORE_DEFAULTS: return "Die Werkseinstellungen konnten nicht wiederhergestellt werden.";
                case ApplicationErrorCodes_e.ERROR_UPLOAD_PARAMETER_DATA: return "Die gesicherten Parameterdaten konnten nicht übertragen werden.";
                case ApplicationErrorCodes_e.ERROR_DELETE_APPLICATION_DATA: return "Die alten App-Daten konnten nicht gelöscht werden.";
                case ApplicationErrorCodes_e.ERROR_WRITE_APPLICATION_FILES: return "Die neuen App-Daten konnten nicht übertragen werden.";
                // Reached by any value without its own case, including numbers cast into the enum
                // that none of its members has.
                default: return "Unbekannter Fehler.";
            }
        }
    }
}
