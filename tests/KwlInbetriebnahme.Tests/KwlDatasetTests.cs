/*
 * Checks how KwlDataset reads encrypted factory dataset files and looks up a dataset by serial
 * number. Each test writes an AES-encrypted, XML-serialized file into its own temporary folder,
 * reads it back and asks for a serial. A known serial finds its device. A valid serial without a
 * dataset and an invalid serial give different errors. A file that cannot be read leaves the
 * earlier data in place.
 */
namespace KwlInbetriebnahme.Tests
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml.Serialization;
    using KwlInbetriebnahme.Generic;
    using Xunit;

    public class KwlDatasetTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test has its own folder, created in the
        /// constructor and deleted with its contents in Dispose.
        /// </summary>
        private readonly string _ordner = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public KwlDatasetTests()
        {
            Directory.CreateDirectory(_ordner);
        }

        public void Dispose()
        {
            Directory.Delete(_ordner, true);
        }

        // Writes a factory dataset file in the format KwlDataset.ReadDatasetFromFile decrypts.
        private string SchreibeDataset(KwlDataset.ExportDataset daten)
        {
            string pfad = Path.Combine(_ordner, "KWL_Werkseinstellungen.Dataset");
            // The key is the SHA-256 hash of a fixed ASCII text, 32 bytes, so AES runs with a
            // 256-bit key.
            byte[] key = SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes("DATASET_PASSWORD_PLACEHOLDER"));
            byte[] iv = new byte[16];
            // The IV is the first 16 bytes of that key.
            Array.Copy(key, iv, iv.Length);
            using (var aes = Aes.Create())
            using (var datei = File.Create(pfad))
            using (var cs = new CryptoStream(datei, aes.CreateEncryptor(key, iv), CryptoStreamMode.Write))
            {
                // The CryptoStream is disposed before the file, which writes the final padded
                // block; otherwise the file would end short and fail to decrypt.
                new XmlSerializer(typeof(KwlDataset.ExportDataset)).Serialize(cs, daten);
            }
            return pfad;
        }

        private static KwlDataset.ExportDataset EinGeraet()
        {
            // Part number 10001 matches the one in KwlSerialTests.GueltigeSerie, so that serial
            // finds this device.
            var ds = new KwlDataset.ExportDataStructure { GeraeteName = "KWL 300", ArtikelnummerAlsTeilDerSeriennummer = "10001" };
            ds.ParameterData.Add(new KwlDataset.ExportParameterData { ParameterId = 120, ParameterSubId = 1, Werkseinstellungen = 42 });
            var daten = new KwlDataset.ExportDataset();
            daten.Datensatz.Add(ds);
            return daten;
        }

        [Fact]
        public void BekannteSerieFindetIhrenDatensatz()
        {
            var dataset = new KwlDataset();

            Assert.True(dataset.ReadDatasetFromFile(SchreibeDataset(EinGeraet())));
            Assert.Equal(KwlDatasetError_e.ERROR_NONE, dataset.CheckSerialForKnownDataset(KwlSerialTests.GueltigeSerie));
            var gefunden = dataset.GetDatasetFromSerial(KwlSerialTests.GueltigeSerie);
            Assert.Equal("KWL 300", gefunden.GeraeteName);
            Assert.Equal(42u, gefunden.ParameterData[0].Werkseinstellungen);
        }

        [Fact]
        public void GueltigeSerieOhneDatensatzWirdGemeldet()
        {
            var dataset = new KwlDataset();
            dataset.ReadDatasetFromFile(SchreibeDataset(EinGeraet()));

            // part number 20002, CRC-16 DE64
            Assert.Equal(KwlDatasetError_e.ERROR_DATASET_NOT_FOUND, dataset.CheckSerialForKnownDataset("K241220002123456DE64"));
            Assert.Null(dataset.GetDatasetFromSerial("K241220002123456DE64"));
        }

        [Fact]
        public void UngueltigeSerieGehtVorDemDatensatz()
        {
            var dataset = new KwlDataset();
            dataset.ReadDatasetFromFile(SchreibeDataset(EinGeraet()));

            // BB24 instead of BB23 makes the serial invalid while part number 10001 has a dataset,
            // so ERROR_SERIAL shows the serial is checked first.
            Assert.Equal(KwlDatasetError_e.ERROR_SERIAL, dataset.CheckSerialForKnownDataset("K241210001123456BB24"));
        }

        [Fact]
        public void FehlendeOderUnverschluesselteDateiWirdNichtGelesen()
        {
            string klartext = Path.Combine(_ordner, "klartext.Dataset");
            File.WriteAllText(klartext, "<ExportDataset />");
            var dataset = new KwlDataset();
            dataset.ReadDatasetFromFile(SchreibeDataset(EinGeraet()));

            Assert.False(dataset.ReadDatasetFromFile(Path.Combine(_ordner, "fehlt.Dataset")));
            // Plain XML is rejected, because the reader expects encrypted content.
            Assert.False(dataset.ReadDatasetFromFile(klartext));
            // the dataset read before is kept
            Assert.Equal(KwlDatasetError_e.ERROR_NONE, dataset.CheckSerialForKnownDataset(KwlSerialTests.GueltigeSerie));
        }
    }
}
