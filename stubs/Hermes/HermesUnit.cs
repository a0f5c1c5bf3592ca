// Stand-in for the ventilation unit as KWL Inbetriebnahme reaches it over HERMES.Interface (see
// ../Unit/Interface.cs): the parameters the program and its UserInterface.content use, and the unit's
// answers to the commands written to it. Commands complete at once (4 and 28 as in
// ../Unit/Commands.cs): 313 clears the active error, 981/1006/1007 teach in, store and delete an
// EnOcean device.
namespace HERMES.Interface
{
    using System;

    internal partial class SimulatedUnit
    {
        private const ParameterAccessMode Lesen = ParameterAccessMode.ReadUser;

        private const ParameterAccessMode Schreiben = ParameterAccessMode.ReadUser | ParameterAccessMode.WriteUser;

        // entries of the factory-settings list (2000-2002), as 2004 reports it
        private const int ListenLaenge = 50;

        private const int EnOceanPlaetze = 8;

        private UInt32 empfangeneGeraete;

        partial void Define()
        {
            this.Description = "DRATELIO KWL";
            DateTime jetzt = DateTime.Now;

            this.Add(2, Parameter.DataTypes.UINT8, Lesen, 2);                       // software version
            this.Add(3, Parameter.DataTypes.UINT8, Lesen, 10);
            this.Add(4, Parameter.DataTypes.UINT32, Schreiben, 0);                  // system command
            this.Add(28, Parameter.DataTypes.UINT32, Schreiben, 0);                 // restart
            this.Add(92, Parameter.DataTypes.UINT16, Schreiben,                     // year, month, day, hour, minute, second
                jetzt.Year, jetzt.Month, jetzt.Day, jetzt.Hour, jetzt.Minute, jetzt.Second);
            this.Add(94, Parameter.DataTypes.STRING, Schreiben, "");     // serial: none, a new unit
            this.Add(96, Parameter.DataTypes.UINT8, Schreiben, 0);                  // dataset transfer running
            this.Add(200, Parameter.DataTypes.FLOAT, Lesen, 8.5f);                  // outdoor air
            this.Add(201, Parameter.DataTypes.FLOAT, Lesen, 19.0f);                 // supply air
            this.Add(225, Parameter.DataTypes.UINT8, Schreiben, 2);                 // fan level set
            this.Add(226, Parameter.DataTypes.UINT8, Lesen, 2);                     // fan level running
            this.Add(229, Parameter.DataTypes.UINT8, Schreiben, 0);                 // boost
            this.Add(243, Parameter.DataTypes.UINT8, Schreiben, 1);                 // unit filter dirty
            this.Add(300, Parameter.DataTypes.UINT16, Lesen, 12);                   // active error and its sub code
            this.Add(305, Parameter.DataTypes.UINT16, Lesen, 1);
            this.Add(301, Parameter.DataTypes.UINT8, Lesen, 12, 3, 0);              // error stack: code, sub code, time, pending
            this.Add(302, Parameter.DataTypes.UINT8, Lesen, 1, 2, 0);
            this.Add(303, Parameter.DataTypes.UINT32, Lesen, 0, 0, 0);
            this.Add(304, Parameter.DataTypes.UINT16, Lesen, 1, 0, 0);
            this.Add(313, Parameter.DataTypes.UINT8, Schreiben, 0);                 // error reset
            this.Add(400, Parameter.DataTypes.FLOAT, Schreiben, 150f);              // nominal air flow
            this.Add(401, Parameter.DataTypes.FLOAT, Schreiben, 100f);              // reduced air flow
            this.Add(402, Parameter.DataTypes.FLOAT, Lesen, 60f);                   // least air flow
            this.Add(410, Parameter.DataTypes.UINT8, Schreiben, 1);                 // frost protection
            this.Add(485, Parameter.DataTypes.UINT16, Lesen, 0);                    // constant pressure
            this.Add(512, Parameter.DataTypes.UINT8, Schreiben, 0);                 // bypass (switch test)
            this.Add(521, Parameter.DataTypes.UINT32, Lesen, 64 | 1024);            // hints
            this.Add(522, Parameter.DataTypes.UINT8, Schreiben, 1);                 // operating mode
            this.Add(523, Parameter.DataTypes.UINT8, Schreiben, 0);                 // season
            this.Add(549, Parameter.DataTypes.UINT32, Schreiben, Nullen(42));       // schedules
            this.Add(550, Parameter.DataTypes.FLOAT, Schreiben, 21f);               // room temperature set, running
            this.Add(552, Parameter.DataTypes.FLOAT, Lesen, 21.3f);
            this.Add(560, Parameter.DataTypes.UINT32, Schreiben, 0);                // holiday start
            this.Add(800, Parameter.DataTypes.UINT8, Schreiben, 0, 0, 0, 0);        // IP address
            this.Add(801, Parameter.DataTypes.STRING, Schreiben, "KWL");            // unit name
            this.Add(830, Parameter.DataTypes.UINT16, Schreiben, 1);                // schedule kind: 1 old, 2 new
            this.Add(980, Parameter.DataTypes.UINT8, Lesen, 0);                     // EnOcean licence: none
            this.Add(981, Parameter.DataTypes.UINT8, Schreiben, 0);                 // learn state
            this.Add(982, Parameter.DataTypes.UINT32, Schreiben, 0);                // received device: id, EEP, name
            foreach (UInt16 id in new UInt16[] { 983, 984, 985, 986, 1006, 1007 })
            {
                this.Add(id, Parameter.DataTypes.UINT8, Schreiben, 0);
            }
            this.Add(987, Parameter.DataTypes.UINT32, Schreiben, Nullen(EnOceanPlaetze)); // stored devices
            foreach (UInt16 id in new UInt16[] { 988, 989, 990, 991, 992, 995 })
            {
                this.Add(id, Parameter.DataTypes.UINT8, Schreiben, Nullen(EnOceanPlaetze));
            }
            this.Add(993, Parameter.DataTypes.FLOAT, Lesen, Nullen(EnOceanPlaetze));
            this.Add(994, Parameter.DataTypes.FLOAT, Lesen, Nullen(EnOceanPlaetze));
            this.AddFactorySettingsList(ListenLaenge, Schreiben);
            // the list it left the works with: fan level, nominal air flow, operating mode, room temperature
            UInt16[] werkIds = { 225, 400, 522, 550 };
            UInt32[] werkWerte = { 2, 150, 1, 21 };
            for (UInt16 i = 0; i < werkIds.Length; i++)
            {
                this.Parameters[2000].Set(i, werkIds[i]);
                this.Parameters[2002].Set(i, werkWerte[i]);
            }
            this.Add(5100, Parameter.DataTypes.STRING, Schreiben, "Europe/Berlin"); // time zone, offset, daylight saving
            this.Add(5101, Parameter.DataTypes.INT32, Schreiben, 60);
            this.Add(5103, Parameter.DataTypes.INT32, Schreiben, 1);
        }

        partial void Written(Parameter p, UInt16 sub)
        {
            Int64 wert = (p.DataType == Parameter.DataTypes.STRING) ? 0 : p.ReadFromDevice<Int64>(sub);
            switch (p.ParameterID)
            {
                case 225:
                    this.Parameters[226].Set(0, wert);
                    break;
                case 313:
                    if (wert == 1)
                    {
                        this.Parameters[300].Set(0, 0);
                        this.Parameters[305].Set(0, 0);
                        Leeren(this.Parameters[304]);
                        p.Set(0, 0);
                    }
                    break;
                case 981:
                    if (wert == 1)
                    {
                        // a sensor answers at once: temperature sensor, EEP A5-02-05
                        this.empfangeneGeraete++;
                        p.Set(0, 2);
                        this.Parameters[982].Set(0, 0x0581A000 + this.empfangeneGeraete);
                        this.Parameters[983].Set(0, 0xA5);
                        this.Parameters[984].Set(0, 0x02);
                        this.Parameters[985].Set(0, 0x05);
                        this.Parameters[986].Set(0, 0);
                    }
                    break;
                case 1006:
                    if (wert == 1)
                    {
                        this.SpeichereGeraet();
                        p.Set(0, 0);
                    }
                    break;
                case 1007:
                    if ((wert >= 1) && (wert <= EnOceanPlaetze))
                    {
                        for (UInt16 id = 987; id <= 995; id++)
                        {
                            this.Parameters[id].Set((UInt16)(wert - 1), 0);
                        }
                    }
                    p.Set(0, 0);
                    break;
            }
        }

        // the received device goes to the first free slot of 987-995; learn mode ends
        private void SpeichereGeraet()
        {
            Parameter ids = this.Parameters[987];
            for (UInt16 platz = 0; platz < EnOceanPlaetze; platz++)
            {
                if (ids.ReadFromDevice<UInt32>(platz) == 0)
                {
                    for (UInt16 id = 982; id <= 986; id++)
                    {
                        this.Parameters[(UInt16)(id + 5)].Set(platz, this.Parameters[id].ReadFromDevice<UInt32>(0));
                        this.Parameters[id].Set(0, 0);
                    }
                    this.Parameters[992].Set(platz, 1);     // status OK
                    this.Parameters[993].Set(platz, 21.5f); // temperature
                    this.Parameters[995].Set(platz, 2);     // measurement 1: temperature
                    break;
                }
            }
            this.Parameters[981].Set(0, 0);
        }

        private static void Leeren(Parameter p)
        {
            for (UInt16 i = 0; i < p.SubIDCount; i++)
            {
                p.Set(i, 0);
            }
        }
    }
}
