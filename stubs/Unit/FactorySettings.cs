// Stand-in for the ventilation unit itself (see Interface.cs): its factory-settings list, the same on
// both programs' units. The tool sends the list through parameter 2000 (parameter id), 2001 (sub id)
// and 2002 (value), one entry per sub index, 2004 holding the list's size; command 12345 on
// parameter 4 stores each listed value into its parameter (each side's Written calls this).
namespace
#if HERMES
HERMES.Interface
#else
TALTEDEX.Interface
#endif
{
    using System;

    internal partial class SimulatedUnit
    {
        internal void ApplyFactorySettings()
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
    }
}
