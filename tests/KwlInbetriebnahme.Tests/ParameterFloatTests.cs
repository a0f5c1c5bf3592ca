namespace KwlInbetriebnahme.Tests
{
    using System.ComponentModel;
    using KwlInbetriebnahme.Model;
    using Xunit;

    public class ParameterFloatTests
    {
        [Fact]
        public void EingabeOhneSchrittweiteWirdUebernommen()
        {
            // a float entry with no step set: a number within the limits is taken as typed
            var wert = new ParameterFloat { Format = "{0:0.0}", MinValue = 0, MaxValue = 100, InputValue = "21,5" };

            Assert.Null(((IDataErrorInfo)wert)["InputValue"]);
            Assert.Equal("21,5", wert.RawValue);
        }
    }
}
