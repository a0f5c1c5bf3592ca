namespace KwlInbetriebnahme.Tests
{
    using System;
    using KwlInbetriebnahme.Model;
    using Xunit;

    public class ZeitprogrammEditTests
    {
        [Fact]
        public void OkOhneAenderungImZeiteditorBehaeltDieGezeigteZeit()
        {
            // a time typed for segment 1 (08:30), then the editor of segment 2 opened (06:00) and left with OK
            var alt = new ZeitprogrammOldEdit();
            alt.Tag.Segment[1].EndZeit = 24;
            alt.SelectedTime = new TimeSpan(8, 30, 0);
            alt.SetzeZeitImZeitprogramm();
            alt.SelectedElementType = ZpOldSelectedElementType.EndZeitSeg2;
            Assert.Equal(new TimeSpan(6, 0, 0), alt.SelectedTime);

            alt.SetzeZeitImZeitprogramm();

            Assert.Equal(34, alt.Tag.Segment[0].StartZeit);
            Assert.Equal(24, alt.Tag.Segment[1].EndZeit);

            var neu = new ZeitprogrammNewEdit();
            neu.Tag.Segment[5].StartZeit = 96;
            neu.SelectedTime = new TimeSpan(8, 30, 0);
            neu.SelectedElementType = ZpNewSelectedElementType.StartZeitSeg6;

            neu.SetzeZeitImZeitprogramm();

            Assert.Equal(96, neu.Tag.Segment[5].StartZeit);
        }
    }
}
