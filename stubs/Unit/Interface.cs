// Stand-in for the ventilation unit's USB parameter library (TALTEDEX.Interface for KWL Update,
// HERMES.Interface for KWL Inbetriebnahme; both are built from this one source, see the HERMES define).
// There is no USB here: UsbLookForDevices finds the one unit that SimulatedUnit simulates in-process.
namespace
#if HERMES
HERMES.Interface
#else
TALTEDEX.Interface
#endif
{
    using System;
    using System.Collections.Generic;

    [Flags]
    public enum ParameterAccessMode
    {
        None = 0,
        ReadUser = 1,
        WriteUser = 2,
        ReadOEM = 4,
        WriteOEM = 8,
        ReadFactory = 16,
        WriteFactory = 32,
        ReadElse = 64,
        WriteElse = 128
    }

#if HERMES
    public class HERMESParaInterface
#else
    public class TALTEDEXParaInterface
#endif
    {
        public List<Device> Devices { get; } = new List<Device>();

        public void UsbLookForDevices(int vid, short pid)
        {
            Device dev = SimulatedUnit.Instance.Connect(vid);
            if (dev != null && Devices.Contains(dev) == false)
            {
                Devices.Add(dev);
            }
        }

        public void DropDevice(int index)
        {
            Devices.RemoveAt(index);
        }

        public void DropDevice(Device device)
        {
            Devices.Remove(device);
        }
    }

    public class ParameterInfoLesenProgressEventArg : EventArgs
    {
        public int Maximum { get; set; }
        public int Value { get; set; }
    }
}
