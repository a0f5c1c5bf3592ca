/*
 * Runs the application's jobs against the unit found by USB lookup and checks the shipped
 * UserInterface.content. xUnit builds a new instance for each test, so the constructor's lookup,
 * device initialization and model setup happen again before every test. Tests write through the
 * model or the device and then read the result back from the device's parameters. The LeseZaehler
 * subclass counts poll reads during the factory upload. Zeitprogramm turns parameter 549 into
 * bytes for the schedule checks. The unit's state carries from test to test, so the schedule tests
 * first fill 549 with a known pattern.
 */
namespace KwlInbetriebnahme.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using HERMES.Interface;
    using KwlInbetriebnahme.Generic;
    using KwlInbetriebnahme.Model;
    using KwlInbetriebnahme.Steuerelemente.DataCatcher;
    using Xunit;
    using KwlModel = KwlInbetriebnahme.Model.Model;

    // The jobs of KWL Inbetriebnahme against the simulated unit (one per process, so these run in
    // one class, one after another), and the shipped UserInterface.content.
    public partial class UnitJobsTests
    {
        private readonly HERMESParaInterface _schnittstelle = new HERMESParaInterface();
        private readonly KwlModel _model = new KwlModel();
        /// <summary>
        /// Assigned only in the constructor; Single() throws unless the lookup found exactly one
        /// unit.
        /// </summary>
        private readonly Device _kwl;

        /// <summary>
        /// The steps run in a set order: lookup fills the device list, the one device is taken and
        /// initialized, and then the model is bound to the interface and that initialized device.
        /// </summary>
        public UnitJobsTests()
        {
            _schnittstelle.UsbLookForDevices(0x1252, -1);
            _kwl = _schnittstelle.Devices.Single();
            _kwl.DeviceInitialize(true, true);
            _model.Initialize(_schnittstelle, _kwl);
        }

        // a list entry that counts the poll's reads
        private class LeseZaehler : ParameterFloat
        {
            /// <summary>
            /// Marked volatile so the test thread sees increments made by the polling code when it
            /// reads the count.
            /// </summary>
            internal volatile int Anzahl;

            /// <summary>
            /// Each dependency list is set to an empty list, so the entry carries no visibility,
            /// enabled or style conditions.
            /// </summary>
            internal LeseZaehler()
            {
                VisibilityDependency = new List<ParameterVisibilityDependency>();
                EnabledDependency = new List<ParameterVisibilityDependency>();
                EnabledStyleDependency = new List<ParameterVisibilityDependency>();
            }

            /// <summary>
            /// Only counts the call and never touches the device, so the entry can sit in the poll
            /// list without reading anything.
            /// </summary>
            public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
            {
                Anzahl++;
            }
        }

        /// <summary>
        /// Copies the words of parameter 549 byte by byte in memory order, so byte k of word i
        /// lands at index 4i+k; 42 words give 168 bytes, and a word 0x09090909 gives four bytes of
        /// 9.
        /// </summary>
        private byte[] Zeitprogramm()
        {
            uint[] worte = _kwl.Parameters[549].ReadFromDevice<uint>();
            byte[] bytes = new byte[worte.Length * 4];
            Buffer.BlockCopy(worte, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        [Fact]
        public void InhaltHatJedeArtUndNurParameterDerEinheit()
        {
            KwlModel inhalt = KwlModel.ReadFromFile("UserInterface.content");
            int anzahl = inhalt.CompleteParameterList.Count;

            // each kind a job uses
            Type[] arten =
            {
                typeof(ParameterHomeRightGroup), typeof(ParameterGroup), typeof(ParameterFloat), typeof(ParameterFloatWithMinMaxDependency),
                typeof(ParameterVirtualFloat), typeof(ParameterBinary), typeof(ParameterMultiState), typeof(ParameterVirtualMultiState),
                typeof(ParameterVirtualMultiStateBetriebsart), typeof(ParameterVirtualMultiStateWithConfirmation), typeof(ParameterString),
                typeof(ParameterIpAdr), typeof(ParameterTime), typeof(ParameterDate), typeof(ParameterFerienDatum), typeof(ParameterCodeInput),
                typeof(ParameterScheduleOldEdit), typeof(ParameterScheduleOldZoneEdit), typeof(ParameterScheduleOldShow),
                typeof(ParameterScheduleOldZoneShow), typeof(ParameterScheduleOldCopy), typeof(ParameterScheduleNewEdit),
                typeof(ParameterScheduleNewZoneEdit), typeof(ParameterScheduleNewShow), typeof(ParameterScheduleNewZoneShow),
                typeof(ParameterScheduleNewCopy), typeof(ParameterEnOceanAnlernmodus), typeof(ParameterEnOceanDeviceEdit),
                typeof(ReadOnlyParameterEnOceanDeviceStatus), typeof(ReadOnlyParameterError), typeof(ParameterSingleError),
                typeof(ReadOnlyParameterHinweis), typeof(ParameterSchalttest), typeof(ParameterDataset), typeof(ParameterInbetriebnahmeAbschluss),
                typeof(ReadOnlyParameterFloat), typeof(ReadOnlyParameterMultiState), typeof(ReadOnlyParameterString), typeof(ReadOnlyParameterDatumUhrzeit),
                typeof(ParameterTimeZoneSelection)
            };
            // Except leaves the listed kinds that no entry has, so an empty result means each kind
            // appears at least once.
            Assert.Empty(arten.Except(inhalt.CompleteParameterList.Select(p => p.GetType())));
            string[] virtuelle = { "HomeBetriebsart", "HomeLuftstufe", "HomeJahreszeit", "Geraetefilter", "Werkseinstellung", "EnOceanDeleteAll" };
            Assert.Empty(virtuelle.Except(inhalt.CompleteParameterList.OfType<ParameterVirtualMultiState>().Select(p => p.Identifier)));
            foreach (ushort gruppe in new ushort[] { 1, 2, 3, 4 })
            {
                // Each of base groups 1 to 4 must hold at least one entry.
                Assert.Contains(inhalt.CompleteParameterList, p => p.BaseGroupId == gruppe);
            }
            Assert.Contains(inhalt.CompleteParameterList, p => p.GroupId == 10000);
            Assert.Contains(inhalt.CompleteParameterList, p => p.Name == "Lüftungsstufe");

            // Initialize drops every entry whose parameter (or sub index) the unit lacks
            inhalt.Initialize(_schnittstelle, _kwl);
            // An unchanged count after Initialize means no entry was dropped, so every entry
            // matches a parameter the unit has.
            Assert.Equal(anzahl, inhalt.CompleteParameterList.Count);
        }

        [Fact]
        public void WerkseinstellungenZurSerieWerdenGeladenUndDieEinheitStartetNeu()
        {
            // a new unit has no valid serial, so connecting opens the serial input (MainViewModel.Connect)
            Assert.False(new KwlSerial(_kwl.Parameters[94].RawValue()).IsSerialValid);
            // as after the serial input: the shipped dataset's record for the typed serial (part number 47115)
            string serie = "W2410471151234525AEE";
            var dataset = new KwlDataset();
            Assert.True(dataset.ReadDatasetFromFile("KWL_Werkseinstellungen.Dataset"));
            KwlDataset.ExportDataStructure daten = dataset.GetDatasetFromSerial(serie);
            // All ids are checked first, so a missing parameter fails here and not halfway through
            // the writes.
            Assert.All(daten.ParameterData, w => Assert.True(_kwl.ParameterExists(w.ParameterId)));
            foreach (KwlDataset.ExportParameterData w in daten.ParameterData)
            {
                // Each value is written as its factory value plus one, so the later read-back only
                // matches if the upload restored it.
                _kwl.Parameters[w.ParameterId].WriteToDevice(w.Werkseinstellungen + 1, w.ParameterSubId);
            }
            var zustaende = new List<FactorySettingsUpdateState>();
            var gelesen = new LeseZaehler();
            // Adding the counter to the model's list puts it in the poll, so its count shows
            // whether the poll ran.
            _model.CompleteParameterList.Add(gelesen);
            // The value -1 means the count has not been taken yet; the first progress callback
            // stores the count at upload start.
            int gelesenBeimStart = -1;
            _model.OnFactoryDatasetUploadProgressChange = (s, e) =>
            {
                zustaende.Add(((FactorySettingsUpdateProgress)s).State);
                if (gelesenBeimStart < 0) gelesenBeimStart = gelesen.Anzahl;
            };
            // Gets a handler that does nothing, because the restart ends the connection.
            _model.OnDeviceConnectionLost = (s, e) => { };

            Assert.True(_model.UploadFactorySettings(daten, serie));

            // the poll (every 500 ms) read nothing while the upload ran
            Assert.Equal(gelesenBeimStart, gelesen.Anzahl);
            // Distinct keeps the first occurrence of each state in order, so the states must first
            // appear in exactly this sequence.
            Assert.Equal(new[] { FactorySettingsUpdateState.UPLOADING_DATA, FactorySettingsUpdateState.SAVING_SETTINGS,
                FactorySettingsUpdateState.RESTORING_DEFAULT, FactorySettingsUpdateState.RESTARTING_DEVICE }, zustaende.Distinct().ToArray());
            // After the restart the device is gone from the interface's list and has no connection
            // type.
            Assert.Empty(_schnittstelle.Devices);
            Assert.Equal(Device.CommInterfaceType.NONE, _kwl.ConnectionType);

            // the restarted unit is found again and holds the factory values
            var neu = new HERMESParaInterface();
            // Looks up to 20 times, 100 ms apart, and stops as soon as a unit is found.
            for (int versuch = 0; versuch < 20 && neu.Devices.Count == 0; versuch++)
            {
                Thread.Sleep(100);
                neu.UsbLookForDevices(0x1252, -1);
            }
            Device wieder = neu.Devices.Single();
            // The found unit is a new Device object, not the one used before the restart.
            Assert.NotSame(_kwl, wieder);
            wieder.DeviceInitialize(true, true);
            Assert.All(daten.ParameterData, w => Assert.Equal(w.Werkseinstellungen.ToString(), wieder.Parameters[w.ParameterId].RawValue(w.ParameterSubId)));
            Assert.Equal("0", wieder.Parameters[4].RawValue());
            // the next connect finds the typed serial and goes to the home view
            Assert.Equal(serie, wieder.Parameters[94].RawValue());
            Assert.True(new KwlSerial(wieder.Parameters[94].RawValue()).IsSerialValid);
        }

        [Fact]
        public void SchalttestGruppeMeldetUndSchaltetBeimVerlassenAus()
        {
            KwlModel inhalt = KwlModel.ReadFromFile("UserInterface.content");
            // Single() requires exactly one group of this kind in the content.
            var gruppe = inhalt.CompleteParameterList.OfType<ParameterGroupWithMsgAndAction>().Single();
            Assert.Contains(inhalt.CompleteParameterList, p => p.GetType() == typeof(ParameterSchalttest) && p.GroupId == gruppe.GroupId);
            Assert.NotEmpty(gruppe.ActualMessage);
            // After switching to the leave view, the group must still show a message.
            gruppe.ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack;
            Assert.NotEmpty(gruppe.ActualMessage);
            // OK on the enter message reads the enter action
            Assert.NotNull(gruppe.ActionOnEnter);
            // Sets parameter 512 to 1 as the state the leave action must clear.
            _kwl.Parameters[512].WriteToDevice((byte)1);

            // OK on the leave message writes the leave action as MainViewModel does
            ParameterAction aktion = gruppe.ActionOnLeave;
            // ParaId and SubId come as strings and are parsed; the action's Value is passed on as
            // the raw value.
            _model.WriteParameterToDevice(new ParameterFloat { ParaId = ushort.Parse(aktion.ParaId), SubId = ushort.Parse(aktion.SubId), RawValue = aktion.Value });

            Assert.Equal("0", _kwl.Parameters[512].RawValue());
        }

        [Fact]
        public void ZuGrosserDatensatzWirdNichtGeschrieben()
        {
            // a list longer than the unit's (2004) is refused before anything is written
            var daten = new KwlDataset.ExportDataStructure();
            // The loop runs up to platz inclusive, giving one entry more than the unit has room
            // for; with platz 100 that is 101 entries.
            int platz = _kwl.Parameters[2004].ReadFromDevice<int>(0);
            for (int i = 0; i <= platz; i++)
            {
                daten.ParameterData.Add(new KwlDataset.ExportParameterData { ParameterId = 400, Werkseinstellungen = 90 });
            }
            // Parameter 2000's values are saved before the upload so the test can show afterwards
            // that nothing was written.
            string[] liste = _kwl.Parameters[2000].Values;
            _model.OnFactoryDatasetUploadProgressChange = (s, e) => { };

            Assert.False(_model.UploadFactorySettings(daten, "X"));

            Assert.Equal(liste, _kwl.Parameters[2000].Values);
            // The device is still listed, so a refused upload does not restart the unit.
            Assert.Single(_schnittstelle.Devices);
        }

        [Fact]
        public void AltesZeitprogrammSchreibtDieGewaehltenTageDerJahreszeit()
        {
            // Fills all 42 words with bytes of 9, so any byte the write leaves alone reads back as
            // 9.
            _kwl.Parameters[549].WriteToDevice(Enumerable.Repeat(0x09090909u, 42).ToArray());
            // Days at index 1 and 6 are selected.
            var zp = new ZeitprogrammOldEdit { AuswahlTage = new[] { false, true, false, false, false, false, true } };
            zp.Tag.Segment[0].StartZeit = 24;
            zp.Tag.Segment[0].EndZeit = 88;
            zp.Tag.Segment[0].Luftstufe = 3;
            zp.Tag.Segment[3].Luftstufe = 2;

            _model.WriteParameterToDevice(new ParameterScheduleOldEdit { Identifier = "Sommer", StoreZp = zp });

            // 4 segments (start, end, level) a day, 12 bytes; summer is the second half
            byte[] zpBytes = Zeitprogramm();
            // Three bytes per segment: segment 0 is 24, 88, 3, and segment 3 sits at bytes 9 to 11
            // as 0, 0, 2.
            byte[] tag = { 24, 88, 3, 0, 0, 0, 0, 0, 0, 0, 0, 2 };
            // The summer half starts at byte 84 of 168; day 1 starts at 84+12=96 and day 6 at
            // 84+72=156.
            Assert.Equal(tag, zpBytes.Skip(84 + 12).Take(12));
            Assert.Equal(tag, zpBytes.Skip(84 + 72).Take(12));
            // Bytes 0 to 95 (the first half plus summer day 0) and bytes 108 to 155 (summer days 2
            // to 5) must keep their 9s.
            Assert.All(zpBytes.Take(96).Concat(zpBytes.Skip(108).Take(48)), b => Assert.Equal(9, b));
        }

        [Fact]
        public void NeuesZeitprogrammSchreibtSechsAbschnitteJeTag()
        {
            _kwl.Parameters[549].WriteToDevice(Enumerable.Repeat(0x09090909u, 42).ToArray());
            // Only the day at index 2 is selected.
            var zp = new ZeitprogrammNewEdit { AuswahlTage = new[] { false, false, true, false, false, false, false } };
            zp.Tag.Segment[0].StartZeit = 24;
            zp.Tag.Segment[0].ZpModus = 3;
            zp.Tag.Segment[5].StartZeit = 88;
            zp.Tag.Segment[5].ZpModus = 8;

            _model.WriteParameterToDevice(new ParameterScheduleNewEdit { Identifier = "Regelzeitprogramm", StoreZp = zp });

            // 6 segments (start, mode) a day, 12 bytes; the rule program is the first half
            byte[] zpBytes = Zeitprogramm();
            // Day 2 covers bytes 24 to 35 at two bytes per segment, so segment 0 is bytes 0 and 1
            // (24, 3) and segment 5 is bytes 10 and 11 (88, 8).
            Assert.Equal(new byte[] { 24, 3, 0, 0, 0, 0, 0, 0, 0, 0, 88, 8 }, zpBytes.Skip(24).Take(12));
            // Every other byte, the second half included, must still be 9.
            Assert.All(zpBytes.Take(24).Concat(zpBytes.Skip(36)), b => Assert.Equal(9, b));
        }

        [Fact]
        public void IpAdresseWirdJeOktettGeschrieben()
        {
            _model.WriteParameterToDevice(new ParameterIpAdr { ParaId = 800, SelectedIp = new KwlIpAdr(192, 0, 2, 10) });

            Assert.Equal(new[] { "192", "0", "2", "10" }, _kwl.Parameters[800].Values);
        }

        [Fact]
        public void FehlerQuittierenLoeschtDenAktivenFehler()
        {
            var crawler = new ParameterCrawler(_kwl);
            var fehlerAktiv = new ParameterVisibilityDependency { Identifier = "IstFehlerAktiv" };
            fehlerAktiv.CheckDependency(crawler, _kwl, false, false);
            // The check must hold before acknowledging, so the unit starts with an active error.
            Assert.True(fehlerAktiv.State);

            _model.WriteParameterToDevice(new ParameterSingleError { ParaId = 300, ErrorParaId = 300, ErrorSubId = 305 });

            fehlerAktiv.CheckDependency(crawler, _kwl, false, false);
            Assert.False(fehlerAktiv.State);
            // After the acknowledge, parameter 313 must read back as "0".
            Assert.Equal("0", _kwl.Parameters[313].RawValue());
        }
    }
}
