/*
 * Checks how KwlSerial splits a 20-character serial into prefix, year, week, part number, random
 * part and checksum. It also checks that a changed random part, null, a missing checksum or an
 * extra character makes the serial invalid.
 */
namespace KwlInbetriebnahme.Tests
{
    using KwlInbetriebnahme.Generic;
    using Xunit;

    public class KwlSerialTests
    {
        // prefix K, year 24, week 12, part number 10001, random part 123456, CRC-16 BB23
        internal const string GueltigeSerie = "K241210001123456BB23";

        [Fact]
        public void GueltigeSerieWirdInIhreTeileZerlegt()
        {
            var serial = new KwlSerial(GueltigeSerie);

            Assert.True(serial.IsSerialValid);
            Assert.Equal("K", serial.SerialPrefix);
            Assert.Equal("24", serial.ProduktionYear);
            Assert.Equal("12", serial.ProduktionWeek);
            Assert.Equal("10001", serial.PartNumberFromSerial);
            Assert.Equal("123456", serial.RandomSerialPart);
            Assert.Equal("BB23", serial.Checksum);
        }

        [Fact]
        public void FalschePruefsummeIstUngueltig()
        {
            // Only the random part differs from GueltigeSerie (123457 instead of 123456), so the
            // kept checksum no longer fits.
            Assert.False(new KwlSerial("K241210001123457BB23").IsSerialValid);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("K241210001123456")]
        [InlineData("K241210001123456BB23X")]
        public void SerieOhnePruefsummeOderZuLangIstUngueltig(string serie)
        {
            Assert.False(new KwlSerial(serie).IsSerialValid);
        }
    }
}
