/*
 * Numeric codes for talking to the unit: ParameterIDs addresses its parameters, and three classes
 * hold command values, each class using one integer type (Byte, UInt16 or UInt32) for all of its
 * values.
 */
using System;

namespace KWL_Update
{
    // parameter numbers of the unit (the 2000s are the ones 002 uses as well)
    public static class ParameterIDs
    {
        /// <summary>
        /// As const fields the numbers are copied into every caller at compile time, so a changed
        /// value only takes effect in code built again against it.
        /// </summary>
        public const UInt16 PARAMETER_FILE_NAME = 1;
        public const UInt16 FIRMWARE_IDENTIFIKATION = 10;
        public const UInt16 FIRMWARE_CRC32 = 11;
        public const UInt16 FIRMWARE_GROESSE = 12;
        public const UInt16 FIRMWARE_VERSION_HIGH = 13;
        public const UInt16 FIRMWARE_VERSION_LOW = 14;
        public const UInt16 FIRMWARE_UPDATE_DATE_TIME = 15;
        public const UInt16 BOOTLOADER_BEFEHL = 20;
        public const UInt16 BOOTLOADER_BLOCK_ADR = 21;
        public const UInt16 BOOTLOADER_BLOCK_DATA = 22;
        public const UInt16 BOOTLOADER_FIRMWARE_CRC32 = 23;
        public const UInt16 BOOTLOADER_PRODUKT_ID_BEGIN = 24;
        public const UInt16 BOOTLOADER_PRODUKT_ID_END = 25;
        public const UInt16 BOOTLOADER_HARDWARE_BEGIN = 26;
        public const UInt16 BOOTLOADER_HARDWARE_END = 27;
        public const UInt16 BOOTLOADER_SERIAL_STRING = 30;
        public const UInt16 SERIAL_NR = 94;
        /// <summary>
        /// The transfer parameters form two runs, 2000 to 2004 and 2010 to 2014.
        /// </summary>
        public const UInt16 TRANSFER_PARAMETER_MENU = 2000;
        public const UInt16 TRANSFER_PARAMETER_SUB = 2001;
        public const UInt16 TRANSFER_WERKSEINSTELLUNG = 2002;
        public const UInt16 TRANSFER_INDEX = 2003;
        public const UInt16 TRANSFER_ANZAHL = 2004;
        public const UInt16 TRANSFER_CMD = 2010;
        public const UInt16 TRANSFER_CONTROL = 2011;
        public const UInt16 TRANSFER_DATA = 2012;
        public const UInt16 TRANSFER_SIZE = 2013;
        public const UInt16 TRANSFER_STATE = 2014;
    }

    public static class KWL1SystemCommand
    {
        // commands to parameter 29 (BOOTLOADER_ON) and TRANSFER_CONTROL; TRANSFER_CONTROL reads 0 when idle
        public static class SystemCommands
        {
            /// <summary>
            /// Nested one level deeper, so callers write
            /// KWL1SystemCommand.SystemCommands.BOOTLOADER_ON.
            /// </summary>
            public const Byte BOOTLOADER_ON = 1;
            public const Byte APP_STORE_FILE_START = 10;
            public const Byte APP_STORE_FILE_PROCEED = 11;
            public const Byte APP_STORE_FILE_END = 12;
            public const Byte APP_STORE_FILE_CRC32 = 13;
            public const Byte APP_DELETE_FILES = 14;
            /// <summary>
            /// 255 is the largest Byte value, well apart from the run 10 to 14 of the app file
            /// commands.
            /// </summary>
            public const Byte APP_COMMAND_ACK_ERROR = 255;
        }
    }

    // commands to BOOTLOADER_BEFEHL (RESTORE_PARA_INIT goes to parameter 96)
    public static class BootLoaderCommand
    {
        public const UInt16 BL_CMD_NONE = 0;
        public const UInt16 BL_CMD_ERASE_FLASH = 1;
        public const UInt16 BL_CMD_WRITE_FLASH_PAGE = 2;
        public const UInt16 BL_CMD_WRITE_FIRMWARE_INFO = 3;
        public const UInt16 BL_CMD_RESET_MYAPP = 4;
        public const UInt16 BL_CMD_RESTORE_PARA_INIT = 5;
    }

    // commands to the system command parameters (4, BOOTLOADER_BEFEHL)
    public static class SystemBEFEHL
    {
        /// <summary>
        /// WRITE_ALL_FACTORY_SETTINGS needs a wider type than Byte, since 12345 exceeds 255. The
        /// value 10 of CHECK_FWSUPPORT_INIT is also that of APP_STORE_FILE_START, so only the class
        /// a constant comes from tells the two commands apart.
        /// </summary>
        public const UInt32 WRITE_ALL_FACTORY_SETTINGS = 12345;
        // BOOTLOADER_BEFEHL then answers 0 (compatible), 1 or 2 (not compatible)
        public const UInt32 CHECK_FWSUPPORT_INIT = 10;
    }
}
