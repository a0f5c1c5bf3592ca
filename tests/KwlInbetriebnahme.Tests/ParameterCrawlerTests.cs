/*
 * Loads a unit's parameters from a written device file and checks ParameterCrawler's access to
 * them. It covers typed reads of single sub values and whole arrays and raw text. It also covers
 * the answers for a parameter the device lacks or a type that does not fit, and a visibility rule
 * that tests a hex text for zero.
 */
namespace KwlInbetriebnahme.Tests
{
    using System;
    using System.IO;
    using HERMES.Interface;
    using KwlInbetriebnahme.Generic;
    using Xunit;

    public class ParameterCrawlerTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file; the constructor overwrites it, and Dispose
        /// deletes it.
        /// </summary>
        private readonly string _datei = Path.GetTempFileName();
        private readonly Device _geraet;
        private readonly ParameterCrawler _crawler;

        public ParameterCrawlerTests()
        {
            // a unit's parameters as the stand-in writes them to a file (Device.WriteToFile)
            File.WriteAllText(_datei,
                "<Device Description='KWL'>" +
                "<Parameter ParameterID='94' DataType='STRING' AccessModes='ReadUser'><Value>K241210001123456BB23</Value></Parameter>" +
                "<Parameter ParameterID='982' DataType='UINT32' AccessModes='ReadUser'><Value>305419896</Value><Value>7</Value></Parameter>" +
                "<Parameter ParameterID='120' DataType='FLOAT' AccessModes='WriteUser'><Value>21,5</Value></Parameter>" +
                "<Parameter ParameterID='130' DataType='STRING' AccessModes='ReadUser'><Value>0x1A</Value></Parameter>" +
                "</Device>");
            _geraet = Device.ReadFromFile(_datei);
            _crawler = new ParameterCrawler(_geraet);
        }

        public void Dispose()
        {
            File.Delete(_datei);
        }

        [Fact]
        public void LiestWerteImTypDesParameters()
        {
            Assert.Equal(305419896u, _crawler.ReadFromDevice<UInt32>(982, 0));
            Assert.Equal(new UInt32[] { 305419896, 7 }, _crawler.ReadFromDevice<UInt32>(982));
            Assert.Equal(21.5f, _crawler.ReadFromDevice<float>(120, 0));
            Assert.Equal("K241210001123456BB23", _crawler.ReadFromDevice<string>(94, 0));
            // Sub 1 of 982 is the second Value element, read as "7".
            Assert.Equal("7", _crawler.RawValue(982, 1));
        }

        [Fact]
        public void FehlenderParameter()
        {
            // Parameter 5 is not in the file: RawValue gives "-", the untyped read null, a typed
            // single read the default 0 and an array read null.
            Assert.Equal("-", _crawler.RawValue(5));
            Assert.Null(_crawler.ReadFromDevice(5, 0));
            Assert.Equal(0u, _crawler.ReadFromDevice<UInt32>(5, 0));
            Assert.Null(_crawler.ReadFromDevice<UInt32>(5));
        }

        [Fact]
        public void FalscherTypGibtDenVorgabewert()
        {
            // 305419896 does not fit in a byte (maximum 255), so the crawler gives the type's
            // default 0 instead of failing.
            Assert.Equal(0, _crawler.ReadFromDevice<byte>(982, 0));
        }
    

        [Fact]
        public void HexwertIstNichtNull()
        {
            // Parameter 130 holds the text "0x1A", which the rule must take as a non-zero number,
            // so IsZero fails and IsNotZero holds.
            var abhaengigkeit = new ParameterVisibilityDependency { ParameterOperation = new ParameterVisibilityDependency.Operation { ParaId = 130, OperationInstruction = "IsZero" } };

            abhaengigkeit.CheckDependency(_crawler, _geraet, false, false);
            Assert.False(abhaengigkeit.State);
            abhaengigkeit.ParameterOperation.OperationInstruction = "IsNotZero";
            abhaengigkeit.CheckDependency(_crawler, _geraet, false, false);
            Assert.True(abhaengigkeit.State);
        }
    }
}
