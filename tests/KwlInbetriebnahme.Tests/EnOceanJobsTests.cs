/*
 * Drives the EnOcean entries of the content file through the model's write path and checks the
 * unit's parameters afterwards. Each test sets the licence and the contents of parameters 987 and
 * 991 directly, picks an entry of group 46 and sets its command or value. It then writes the entry
 * with _model.WriteParameterToDevice and reads the unit back. Visibility is judged as the
 * program's poll judges it, so a job runs only on an entry a user could reach.
 */
namespace KwlInbetriebnahme.Tests
{
    using System;
    using System.Linq;
    using KwlInbetriebnahme.Generic;
    using KwlInbetriebnahme.Model;
    using Xunit;
    using KwlModel = KwlInbetriebnahme.Model.Model;

    // The EnOcean jobs of the shipped content (group 46). They are licensed: the simulated unit
    // reports no licence (980), so each job test sets it in its own call and resets it after.
    public partial class UnitJobsTests
    {
        private void MitEnOceanLizenz(Action job)
        {
            // Writes sub 0, converted to the parameter's own type.
            _kwl.Parameters[980].WriteToDevice((byte)1);
            try
            {
                job();
            }
            finally
            {
                // The reset is in finally, so a failed assertion inside the job still leaves the
                // unit without a licence.
                _kwl.Parameters[980].WriteToDevice((byte)0);
            }
        }

        // as the program's poll decides: every visibility rule of the entry holds
        private bool Sichtbar(ParameterBase eintrag)
        {
            // A new crawler on each call, so the rules see the values just written.
            var crawler = new ParameterCrawler(_kwl);
            // All stops at the first rule that fails, so later rules are not checked; an entry
            // without rules counts as visible.
            return eintrag.VisibilityDependency.All(d =>
            {
                d.CheckDependency(crawler, _kwl, _model.IsService, _model.IsOem);
                return d.GetDependencyInfo();
            });
        }

        private static ParameterBase EnOceanGruppe(KwlModel inhalt)
        {
            // The exact type match keeps subclasses of ParameterGroup out; Single throws if there
            // is no group 46 or more than one.
            return inhalt.CompleteParameterList.Single(p => p.GetType() == typeof(ParameterGroup) && p.GroupId == 46);
        }

        // an entry of the EnOcean group, reached only while the group is shown
        private T EnOceanEintrag<T>() where T : ParameterBase
        {
            // The content is read anew for each entry, so changes to entry objects in earlier
            // calls do not carry over.
            KwlModel inhalt = KwlModel.ReadFromFile("UserInterface.content");
            Assert.True(Sichtbar(EnOceanGruppe(inhalt)));
            return inhalt.CompleteParameterList.OfType<T>().Single(p => p.GroupId == 46);
        }

        [Fact]
        public void OhneLizenzBleibtEnOceanVerborgenAuchImServicemodus()
        {
            ParameterBase gruppe = EnOceanGruppe(KwlModel.ReadFromFile("UserInterface.content"));
            Assert.False(Sichtbar(gruppe));

            // A code input with service mode enabled switches the model to service mode, and the
            // group must stay hidden all the same.
            _model.WriteParameterToDevice(new ParameterCodeInput { IsServiceModeEnabled = true });

            Assert.True(_model.IsService);
            Assert.False(Sichtbar(gruppe));
        }

        [Fact]
        public void EnOceanGeraetWirdAngelerntUndGespeichert()
        {
            MitEnOceanLizenz(() =>
            {
                // Clears all eight slots before learning.
                _kwl.Parameters[987].WriteToDevice(new uint[8]);
                var anlernen = EnOceanEintrag<ParameterEnOceanAnlernmodus>();

                anlernen.ParameterCommand = "SwitchLearnMode";
                _model.WriteParameterToDevice(anlernen);
                // After SwitchLearnMode, 981 reads "2" and 982 holds a non-zero received id.
                Assert.Equal("2", _kwl.Parameters[981].RawValue());
                uint empfangen = _kwl.Parameters[982].ReadFromDevice<uint>(0);
                Assert.NotEqual(0u, empfangen);

                anlernen.ParameterCommand = "SaveDeviceData";
                _model.WriteParameterToDevice(anlernen);
                // Saving puts the received id into slot sub 0 and returns 981 to "0".
                Assert.Equal(empfangen, _kwl.Parameters[987].ReadFromDevice<uint>(0));
                Assert.Equal("0", _kwl.Parameters[981].RawValue());
            });
        }

        [Fact]
        public void EnOceanGeraetWirdUmbenannt()
        {
            MitEnOceanLizenz(() =>
            {
                // An id in slot sub 0 makes the device edit entry visible.
                _kwl.Parameters[987].WriteToDevice(0x0581A001u, 0);
                var geraet = EnOceanEintrag<ParameterEnOceanDeviceEdit>();
                Assert.True(Sichtbar(geraet));
                geraet.SelectedSensorValue = geraet.SensorTypesListed.Single(s => s.Value == "Wohnzimmer");
                geraet.ParameterCommand = "SubmitSensorName";

                _model.WriteParameterToDevice(geraet);

                // The chosen name arrives in 991 sub 0 as "9".
                Assert.Equal("9", _kwl.Parameters[991].RawValue(0));
            });
        }

        [Fact]
        public void EnOceanGeraetWirdGeloescht()
        {
            MitEnOceanLizenz(() =>
            {
                // Two filled slots; only the first must be cleared.
                _kwl.Parameters[987].WriteToDevice(new uint[] { 0x0581A001, 0x0581A002, 0, 0, 0, 0, 0, 0 });
                var geraet = EnOceanEintrag<ParameterEnOceanDeviceEdit>();
                geraet.ParameterCommand = "DeleteDevice";

                _model.WriteParameterToDevice(geraet);

                // the entry is slot 1 (sub 0); the other slot stays
                Assert.Equal(new uint[] { 0, 0x0581A002 }, _kwl.Parameters[987].ReadFromDevice<uint>().Take(2));
            });
        }

        [Fact]
        public void AlleEnOceanGeraeteWerdenGeloescht()
        {
            MitEnOceanLizenz(() =>
            {
                _kwl.Parameters[987].WriteToDevice(new uint[] { 0x0581A001, 0, 0x0581A003, 0, 0, 0, 0, 0 });
                _kwl.Parameters[991].WriteToDevice(new byte[] { 4, 0, 7, 0, 0, 0, 0, 0 });
                var alle = EnOceanEintrag<ParameterVirtualMultiState>();
                // Writing "1" to the entry starts the job.
                alle.RawValue = "1";

                _model.WriteParameterToDevice(alle);

                // Values reads every sub value as text, so every id in 987 and every value in 991
                // must read "0".
                Assert.All(_kwl.Parameters[987].Values.Concat(_kwl.Parameters[991].Values), v => Assert.Equal("0", v));
            });
        }
    }
}
