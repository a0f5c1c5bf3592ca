/*
 * Runs KWL Update end to end against the simulated unit. Each test opens the window through
 * Oberflaeche and clicks through the intro, info and file panels. It then checks the panel texts,
 * the error messages collected on the way and the unit's state afterwards. Geraet() opens a
 * service view of the same unit, so a test can read or set parameters before and after the program
 * works on it. Tests that change the unit put it back in finally blocks, because the unit outlives
 * each test.
 */
namespace KWL_Update.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using TALTEDEX.Interface;
    using Xunit;

    // The simulated unit lasts for the whole test run: each test leaves it in application mode.
    public class UpdateTests : IDisposable
    {
        // settings go to a folder of the test's own, data files are read from the test's output
        private readonly string _einstellungen = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own GUID-named
        /// settings folder.
        /// </summary>
        public UpdateTests()
        {
            // On Linux the per-user application data folder is resolved from XDG_CONFIG_HOME, so
            // the program's saved settings land under _einstellungen, where the package update
            // test looks for them.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _einstellungen);
            // Path.GetFullPath in WaehleDatei resolves against the current directory, so a bare
            // name like "KWL_Beispiel.update" names the copy in the test output folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        public void Dispose()
        {
            // The folder exists only if a test or the program created it, so it may be missing
            // here.
            if (Directory.Exists(_einstellungen))
            {
                Directory.Delete(_einstellungen, true);
            }
        }

        // the unit as a service tool sees it
        private static Device Geraet()
        {
            // A new interface starts with an empty Devices list, so after one lookup it holds at
            // most the one simulated connection.
            var ifc = new TALTEDEXParaInterface();
            ifc.UsbLookForDevices(0x1252, -1);
            // Single() throws if the unit is not found, for example in the 500 ms after a
            // simulated restart, when Connect returns null.
            Device geraet = ifc.Devices.Single();
            geraet.DeviceInitialize(true, true);
            return geraet;
        }

        private static string Version(Device geraet)
        {
            // Joins parameters 13 and 14 as text: values 2 and 5 give "Version: 2.5", the form the
            // panels print, so the result can be searched for in panel text.
            return "Version: " + geraet.Parameters[13].RawValue(0) + "." + geraet.Parameters[14].RawValue(0);
        }

        // intro, Next, the update file on the info panel, Next: the panel that shows both firmwares
        private static FileOpenPanel WaehleDatei(Oberflaeche ui, string datei)
        {
            ui.Klicke(ui.Warte<IntroPanel>(), "Weiter");
            InfoPanel info = ui.Warte<InfoPanel>();
            ui.Eingabe(info, Path.GetFullPath(datei));
            ui.Klicke(info, "Weiter");
            // Warte waits up to 60 s and closes error messages meanwhile, so a failure ends in a
            // TimeoutException that lists them.
            return ui.Warte<FileOpenPanel>();
        }

        [Fact]
        public void NachDemVerbindenZeigtDasInfoPanelDieFirmwareDesGeraets()
        {
            Device geraet = Geraet();
            using (var ui = new Oberflaeche())
            {
                ui.Klicke(ui.Warte<IntroPanel>(), "Weiter");

                string text = ui.Text(ui.Warte<InfoPanel>());
                Assert.Contains("Firmware: KWL-FW", text);
                Assert.Contains(Version(geraet), text);
                // The CRC is formatted as eight uppercase hex digits after "0x", to match the
                // panel's form.
                Assert.Contains("CRC32: 0x" + geraet.Parameters[11].ReadFromDevice<UInt32>(0).ToString("X8"), text);
            }
        }

        [Theory]
        [InlineData("KWL_Beispiel.firmware")]
        [InlineData("KWL_Beispiel.update")]
        public void UpdateDateiWirdGeladenUndNebenDemGeraetGezeigt(string datei)
        {
            // Both file kinds must give the same version, size and CRC lines on the file panel.
            using (var ui = new Oberflaeche())
            {
                string text = ui.Text(WaehleDatei(ui, datei));

                Assert.Contains("Version: 2.5", text);
                Assert.Contains("Größe: 1300 Bytes", text);
                Assert.Contains("CRC32: 0xA27350DB", text);
            }
        }

        [Fact]
        public void DefekteUpdateDateiEndetAufDemFehlerPanelUndLaesstDieAppDateienDesGeraets()
        {
            // The folder is created here because the broken file is written into it; Dispose
            // removes it.
            Directory.CreateDirectory(_einstellungen);
            string datei = Path.Combine(_einstellungen, "defekt.update");
            File.WriteAllText(datei, "kein Update-Paket");
            // The unit's app file names are kept before the attempt and compared after the window
            // closes, showing nothing was added or removed.
            var dateien = SimulatedUnit.Instance.Dateien.Keys.ToList();
            using (var ui = new Oberflaeche())
            {
                ui.Klicke(ui.Warte<IntroPanel>(), "Weiter");
                InfoPanel info = ui.Warte<InfoPanel>();
                ui.Eingabe(info, datei);
                ui.Klicke(info, "Weiter");

                ui.Warte<ErrorPanel>();
                // The message is in Meldungen because Warte closes each error box while waiting
                // and records its label text.
                Assert.Contains(ui.Meldungen, m => m.Contains("Die Updatedatei konnte nicht gelesen werden."));
            }
            Assert.Equal(dateien, SimulatedUnit.Instance.Dateien.Keys.ToList());
        }

        [Fact]
        public void UpdateMitPaketErneuertFirmwareUndAppDateienUndBehaeltDieEinstellungen()
        {
            Device geraet = Geraet();
            string vorher = Version(geraet);
            // A user value that the update must carry across; it is checked at the end.
            geraet.Parameters[550].WriteToDevice<Single>(23.5f, 0);
            using (var ui = new Oberflaeche())
            {
                ui.Klicke(WaehleDatei(ui, "KWL_Beispiel.update"), "Update starten");

                // The update goes through the bootloader, so the wait is 180 s instead of the
                // default 60.
                string text = ui.Text(ui.Warte<UpdateSummayPanel>(180));
                Assert.Contains(vorher, text);
                Assert.Contains("Version: 2.5", text);
            }

            // A fresh lookup reads the unit as it is after the update, not through the Device
            // obtained before it.
            geraet = Geraet();
            Assert.Equal("Version: 2.5", Version(geraet));
            Assert.Equal(0xA27350DBu, geraet.Parameters[11].ReadFromDevice<UInt32>(0));
            Assert.Equal(new[] { 0x4000u, 0x4200u, 0x4400u }, SimulatedUnit.Instance.Flash.Keys.OrderBy(a => a));
            Assert.Equal(new[] { "F0:\\hilfe_hilfe_de.txt", "F0:\\sprache_de.txt" }, SimulatedUnit.Instance.Dateien.Keys.OrderBy(n => n));
            // the factory dataset sets 21 °C; the user's value is back, and the saved settings file is gone
            Assert.Equal(23.5f, geraet.Parameters[550].ReadFromDevice<Single>(0));
            // Directory.GetFiles throws if the folder is missing, so this also requires the
            // program to have created it.
            Assert.Empty(Directory.GetFiles(Path.Combine(_einstellungen, "HERMESelectronic")));
        }

        [Fact]
        public void GeraetMitUnbekannterSerieEndetAufDemFehlerPanel()
        {
            Device geraet = Geraet();
            // The original serial is kept so the finally block can write it back for later tests.
            string serie = geraet.Parameters[94].RawValue(0);
            geraet.Parameters[94].WriteToDevice<String>("W2410999991234522946", 0); // valid serial, part number 99999
            try
            {
                using (var ui = new Oberflaeche())
                {
                    ui.Klicke(ui.Warte<IntroPanel>(), "Weiter");

                    ui.Warte<ErrorPanel>();
                    Assert.Contains(ui.Meldungen, m => m.Contains("Das angeschlossene Gerät ist unbekannt."));
                }
            }
            finally
            {
                geraet.Parameters[94].WriteToDevice<String>(serie, 0);
            }
        }

        [Fact]
        public void BootloaderOhneAntwortAufDiePruefungGiltAlsNichtKompatibel()
        {
            // The unit stops answering the compatibility check; the finally block resets this.
            SimulatedUnit.Instance.PruefungStumm = true;
            try
            {
                using (var ui = new Oberflaeche())
                {
                    ui.Klicke(WaehleDatei(ui, "KWL_Beispiel.firmware"), "Update starten");

                    // Waiting for either end panel lets the test fail at once on the wrong one,
                    // instead of timing out.
                    Assert.IsType<ErrorPanel>(ui.Warte<PanelBase>(90, p => p is ErrorPanel || p is UpdateSummayPanel));
                    Assert.Contains(ui.Meldungen, m => m.Contains("Die Firmware passt nicht zu diesem Gerät."));
                }
            }
            finally
            {
                // back to the application from the bootloader, as the update would have done it
                SimulatedUnit.Instance.PruefungStumm = false;
                Parameter befehl;
                // The device lists only the parameters the unit shows in its present mode, so
                // parameter 20 may be absent.
                if (Geraet().Parameters.TryGetValue(20, out befehl))
                {
                    befehl.WriteToDevice<UInt16>(4, 0);
                    // Waits longer than the 500 ms in which the simulated unit cannot be found
                    // after a restart, so the next lookup succeeds.
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
