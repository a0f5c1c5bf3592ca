/*
 * Two xUnit facts on the schedule editors of both layouts. The first drives each editor like its
 * dialog: it selects a segment's time or level, then confirms unchanged and checks that the value
 * shown is the one kept. The second writes schedule parameters to an empty Device and expects the
 * lookup failure to reach the caller.
 */
namespace KwlInbetriebnahme.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using HERMES.Interface;
    using KwlInbetriebnahme.Model;
    using Xunit;

    public class ZeitprogrammEditTests
    {
        [Fact]
        public void OkOhneAenderungImZeitOderStufeneditorBehaeltDenGezeigtenWert()
        {
            // a time typed for segment 1 (08:30), then the editor of segment 2 opened (06:00) and left with OK
            var alt = new ZeitprogrammOldEdit();
            // Times count four steps an hour, as the pair at 397 shows: 24 is shown as 06:00.
            alt.Tag.Segment[1].EndZeit = 24;
            alt.SelectedTime = new TimeSpan(8, 30, 0);
            alt.SetzeZeitImZeitprogramm();
            alt.SelectedElementType = ZpOldSelectedElementType.EndZeitSeg2;
            // Selecting a segment loads its stored time into SelectedTime, replacing what was
            // typed for the earlier segment.
            Assert.Equal(new TimeSpan(6, 0, 0), alt.SelectedTime);

            alt.SetzeZeitImZeitprogramm();

            // The first write stored 08:30 as 34 (8.5 × 4). The confirmed 06:00 went back into
            // segment 2 unchanged.
            Assert.Equal(34, alt.Tag.Segment[0].StartZeit);
            Assert.Equal(24, alt.Tag.Segment[1].EndZeit);

            var neu = new ZeitprogrammNewEdit();
            neu.Tag.Segment[5].StartZeit = 96;
            neu.SelectedTime = new TimeSpan(8, 30, 0);
            // The 08:30 set just before is overwritten on selection by this segment's stored 96,
            // so confirming must not write 08:30.
            neu.SelectedElementType = ZpNewSelectedElementType.StartZeitSeg6;

            neu.SetzeZeitImZeitprogramm();

            Assert.Equal(96, neu.Tag.Segment[5].StartZeit);

            // level editor of segment 3 (level 1) left with OK: first with nothing chosen before, then after level 3 was chosen for segment 2
            // the picker's list as the Fill methods key it (they read their texts from the WPF application)
            var stufen = Enumerable.Range(0, 12).Select(i => new ParameterValueState { Key = i.ToString() }).ToList();
            // Keys 0 to 11 stand for the levels. Find picks entries by key text, so the list needs
            // no display texts.
            alt.ParameterStates = stufen;
            alt.Tag.Segment[2].Luftstufe = 1;
            alt.SelectedElementType = ZpOldSelectedElementType.LuftstufeSeg3;
            alt.SetzeLuftstufeImZeitprogramm();
            alt.SelectedElementType = ZpOldSelectedElementType.LuftstufeSeg2;
            alt.SelectedParameterState = alt.ParameterStates.Find(x => x.Key == "3");
            alt.SetzeLuftstufeImZeitprogramm();
            // SelectedParameterState still holds level 3 from segment 2. Reselecting segment 3
            // must show its own level 1 instead.
            alt.SelectedElementType = ZpOldSelectedElementType.LuftstufeSeg3;

            alt.SetzeLuftstufeImZeitprogramm();

            // Segment 2 took the chosen 3, while segment 3 kept its 1 rather than the leftover
            // choice.
            Assert.Equal(3, alt.Tag.Segment[1].Luftstufe);
            Assert.Equal(1, alt.Tag.Segment[2].Luftstufe);

            neu.ParameterStates = stufen;
            neu.Tag.Segment[2].ZpModus = 1;
            neu.SelectedElementType = ZpNewSelectedElementType.ZpModusSeg3;
            neu.SetzeModusImZeitprogramm();
            neu.SelectedElementType = ZpNewSelectedElementType.ZpModusSeg2;
            neu.SelectedParameterState = neu.ParameterStates.Find(x => x.Key == "3");
            neu.SetzeModusImZeitprogramm();
            neu.SelectedElementType = ZpNewSelectedElementType.ZpModusSeg3;

            neu.SetzeModusImZeitprogramm();

            Assert.Equal(3, neu.Tag.Segment[1].ZpModus);
            Assert.Equal(1, neu.Tag.Segment[2].ZpModus);
        }

        [Fact]
        public void FehlerBeimSchreibenDesZeitprogrammsErreichtDenAufrufer()
        {
            // a unit whose schedule (549) can't be read: the edit and copy writes must not pass for done
            var ohneZeitprogramm = new Device();

            // A new Device has no parameters, so reading 549 fails, and WriteToDevice must let
            // KeyNotFoundException escape rather than return normally.
            Assert.Throws<KeyNotFoundException>(() => new ParameterScheduleOldEdit { Identifier = "Winter", StoreZp = new ZeitprogrammOldEdit() }.WriteToDevice(ohneZeitprogramm));
            Assert.Throws<KeyNotFoundException>(() => new ParameterScheduleNewEdit { Identifier = "Regelzeitprogramm", StoreZp = new ZeitprogrammNewEdit() }.WriteToDevice(ohneZeitprogramm));
            Assert.Throws<KeyNotFoundException>(() => new ParameterScheduleNewCopy { Identifier = "Regelzeitprogramm", StoreZp = new ZeitprogrammNewEdit() }.WriteToDevice(ohneZeitprogramm));
        }
    }
}
