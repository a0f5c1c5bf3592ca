/*
 * Checks that Clear detaches the items of a FullObservableCollection: the handler is attached only
 * after Clear, so any count could come only from a change in a removed item.
 */
namespace KwlInbetriebnahme.Tests
{
    using KwlInbetriebnahme.Generic;
    using KwlInbetriebnahme.Model;
    using Xunit;

    public class FullObservableCollectionTests
    {
        [Fact]
        public void GeleerteEintraegeMeldenSichNichtMehr()
        {
            var liste = new FullObservableCollection<ParameterFloat>();
            var wert = new ParameterFloat();
            liste.Add(wert);
            liste.Clear();
            int meldungen = 0;
            liste.CollectionChanged += (s, e) => meldungen++;

            wert.RawValue = "2";

            Assert.Equal(0, meldungen);
        }
    }
}
