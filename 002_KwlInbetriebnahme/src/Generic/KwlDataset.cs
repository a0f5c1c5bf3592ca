/*
 * Holds a list of device records loaded from an AES-encrypted XML file and finds them by serial
 * number. ReadDatasetFromFile decrypts the file with a key hashed from a fixed string and
 * deserializes it into Data. CheckSerialForKnownDataset and GetDatasetFromSerial parse a serial
 * with KwlSerial and compare its part-number field with each record's
 * ArtikelnummerAlsTeilDerSeriennummer. Lookups search whatever Data holds, which starts as an
 * empty list, so they report not found until a file has been read.
 */
namespace KwlInbetriebnahme.Generic
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;
    using System.Security.Cryptography;
    using System.Xml.Schema;

    /// <summary>
    /// This class is used to read/handle the Inbetriebnahme DataSet
    /// </summary>
    public class KwlDataset
    {
        /// <summary>
        /// Set to an empty dataset by the constructor and replaced as a whole by each successful
        /// ReadDatasetFromFile; as a public field, callers can also swap it directly.
        /// </summary>
        public ExportDataset Data;

        /// <summary>
        /// Tries to read an Dataset from the given Filename, returns true onsuccess
        /// </summary>
        /// <param name="Path">Path/Filename to Dataset</param>
        /// <returns>Returns true on sucess, else false</returns>
        public bool ReadDatasetFromFile(String Path)
        {
            // The FileInfo constructor runs outside the try, so a null or malformed path throws to
            // the caller instead of returning false; only a missing file returns false quietly.
            var File = new FileInfo(Path);
            if (File != null)
            {
                if (File.Exists)
                {
                    // Any failure while opening, decrypting or deserializing, such as a file
                    // encrypted with another key, a truncated file or XML that doesn't fit
                    // ExportDataset, is swallowed and ends in the false return below.
                    try
                    {
                        // Data is replaced only by a file that reads; a failed read keeps the data
                        // read before.
                        using (FileStream r = new FileStream(Path, FileMode.Open, FileAccess.Read))
                        {
                            using (HashAlgorithm shaM = new SHA256CryptoServiceProvider())
                            {
                                // create key based on Password
                                byte[] key = shaM.ComputeHash(System.Text.Encoding.ASCII.GetBytes("DATASET_PASSWORD_PLACEHOLDER"));
                                // The IV is the first 16 bytes of the 32-byte SHA-256 key, which
                                // fits the 128-bit block size set below; the file has to be
                                // encrypted with this same key and IV to decrypt.
                                byte[] iv = new Byte[key.Length / 2];
                                System.Array.ConstrainedCopy(key, 0, iv, 0, iv.Length);
                                // decrypt 
                                AesCryptoServiceProvider saes = new AesCryptoServiceProvider();
                                // AES with a 256-bit key; cipher mode and padding stay at the
                                // provider defaults, CBC and PKCS7.
                                saes.BlockSize = 128;
                                saes.KeySize = 256;
                                saes.Key = key;
                                saes.IV = iv;
                                CryptoStream cs = new CryptoStream(r, saes.CreateDecryptor(), CryptoStreamMode.Read);
                                // decode 
                                XmlSerializer Deserializer = new XmlSerializer(typeof(ExportDataset));
                                // The XML root has to map to ExportDataset, with element names
                                // taken from the public field names of the nested classes below.
                                Data = (ExportDataset)Deserializer.Deserialize(cs);

                                cs.Flush();
                                r.Flush();

                                return true;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Check Serial for valid dataset, read from the KnowKWLDataset
        /// </summary>
        /// <param name="Serial">Seria</param>
        /// <returns>Returns Errorcode (KwlDataset.DatasetError.NONE = Dataset found)</returns>
        public KwlDatasetError_e CheckSerialForKnownDataset(String Serial)
        {
            var Serobj = new KwlSerial(Serial);
            //First check for serial valid
            if (Serobj.IsSerialValid == false)
                return KwlDatasetError_e.ERROR_SERIAL;

            //Serial valid, check if we have a dataset
            foreach (ExportDataStructure Ds in Data.Datensatz)
            {
                // Exact, case-sensitive string comparison: a serial whose part number is "12345"
                // matches only a record holding "12345", and the first match ends the search.
                if (Ds.ArtikelnummerAlsTeilDerSeriennummer == Serobj.PartNumberFromSerial)
                    return KwlDatasetError_e.ERROR_NONE;
            }

            // Also returned for a valid serial when Data holds no records at all.
            return KwlDatasetError_e.ERROR_DATASET_NOT_FOUND;
        }

        /// <summary>
        /// Returns the first record whose part-number field equals the serial's, or null when the
        /// serial is invalid or nothing matches; the serial is parsed twice and the list scanned
        /// twice, once inside CheckSerialForKnownDataset.
        /// </summary>
        public ExportDataStructure GetDatasetFromSerial(String Serial)
        {
            var Serobj = new KwlSerial(Serial);
            if (Serobj.IsSerialValid == true)
                if (this.CheckSerialForKnownDataset(Serial) == KwlDatasetError_e.ERROR_NONE)
                {
                    foreach (ExportDataStructure Ds in Data.Datensatz)
                        if (Ds.ArtikelnummerAlsTeilDerSeriennummer == Serobj.PartNumberFromSerial)
                            return Ds;
                }
            return null;
        }

        public KwlDataset()
        {
            Data = new ExportDataset();
        }

        /// <summary>
        /// Root type for XmlSerializer, which needs its public parameterless constructor; the list
        /// it creates is what a fresh KwlDataset searches.
        /// </summary>
        public class ExportDataset
        {
            // Associations
            public List<ExportDataStructure> Datensatz;

            public ExportDataset()
            {
                Datensatz = new List<ExportDataStructure>();
            }
        }

        /// <summary>
        /// One device record: names, article number, the five-character part number that appears
        /// inside serials, a serial prefix, and its parameter entries.
        /// </summary>
        public class ExportDataStructure
        {
            //Attribute
            public String GeraeteName;
            public String ArtikelNummer;
            public String ArtikelnummerAlsTeilDerSeriennummer;
            public String SeriennummerPraefix;
            //Assoziationen
            public List<ExportParameterData> ParameterData;

            /// <summary>
            /// The strings start empty so a record missing those elements holds empty strings
            /// rather than null; SeriennummerPraefix is not set here and stays null unless the XML
            /// provides it.
            /// </summary>
            public ExportDataStructure()
            {
                GeraeteName = "";
                ArtikelNummer = "";
                ArtikelnummerAlsTeilDerSeriennummer = "";
                this.ParameterData = new List<ExportParameterData>();
            }
        }

        /// <summary>
        /// One parameter entry keyed by ParameterId and ParameterSubId, with a 32-bit
        /// Werkseinstellungen value.
        /// </summary>
        public class ExportParameterData
        {
            //Attribute
            public UInt16 ParameterId;
            public UInt16 ParameterSubId;
            public UInt32 Werkseinstellungen;

            public ExportParameterData()
            {
            }
        }
    }
}
