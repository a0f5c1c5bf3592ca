// Stand-in for the ventilation unit itself (see Interface.cs): the commands both programs' units answer
// alike. Parameter 4 is the system command and reads 0 again after each; 4 <- 12345 stores the
// factory-settings list into the listed parameters: the tool sends it through 2000 (parameter id),
// 2001 (sub id) and 2002 (value), one entry per sub index, 2004 holding the list's size.
// 28 <- 336742804 restarts the unit.
namespace
#if HERMES
HERMES.Interface
#else
TALTEDEX.Interface
#endif
{
    using System;
    using System.Linq;

    internal partial class SimulatedUnit
    {
        private void SystemCommand(Parameter p)
        {
            switch (p.ParameterID)
            {
                case 4:
                    if (p.ReadFromDevice<UInt32>(0) == 12345)
                    {
                        this.ApplyFactorySettings();
                    }
                    p.Set(0, 0);
                    break;
                case 28:
                    if (p.ReadFromDevice<UInt32>(0) == 336742804)
                    {
                        p.Set(0, 0);
                        this.Restart();
                    }
                    break;
            }
        }

        // the list's parameters 2000-2003 with the given rights, 2004 read-only with the list's size
        private void AddFactorySettingsList(int length, ParameterAccessMode modes)
        {
            this.Add(2000, Parameter.DataTypes.UINT16, modes, Nullen(length));
            this.Add(2001, Parameter.DataTypes.UINT16, modes, Nullen(length));
            this.Add(2002, Parameter.DataTypes.UINT32, modes, Nullen(length));
            this.Add(2003, Parameter.DataTypes.UINT8, modes, 0);
            this.Add(2004, Parameter.DataTypes.UINT8, ParameterAccessMode.ReadUser, length);
        }

        private void ApplyFactorySettings()
        {
            Parameter ids = this.Parameters[2000];
            Parameter subs = this.Parameters[2001];
            Parameter values = this.Parameters[2002];
            for (UInt16 i = 0; i < ids.SubIDCount; i++)
            {
                Parameter p;
                if (this.Parameters.TryGetValue(ids.ReadFromDevice<UInt16>(i), out p))
                {
                    UInt16 sub = subs.ReadFromDevice<UInt16>(i);
                    if (sub < p.SubIDCount)
                    {
                        p.Set(sub, values.ReadFromDevice<UInt32>(i));
                    }
                }
            }
        }

        private static object[] Nullen(int anzahl)
        {
            return Enumerable.Repeat<object>(0, anzahl).ToArray();
        }
    }
}
