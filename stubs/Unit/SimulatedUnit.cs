// Stand-in for the ventilation unit itself (see Interface.cs): one unit per process, simulated in-process.
// This file is its connection: found on USB vendor id 0x1252, dropped off for a moment on a restart and
// found again as a new connection. Its parameter set and its answers to commands are the parts
// each program's stand-in adds (partial methods Define, Shows and Written; the commands both answer
// alike are in Commands.cs).
namespace
#if HERMES
HERMES.Interface
#else
TALTEDEX.Interface
#endif
{
    using System;
    using System.Collections.Generic;

    internal partial class SimulatedUnit
    {
        internal static readonly object Sync = new object();

        internal static readonly SimulatedUnit Instance = new SimulatedUnit();

        internal readonly Dictionary<UInt16, Parameter> Parameters = new Dictionary<UInt16, Parameter>();

        internal String Description = "";

        private Device current;

        private DateTime offlineUntil = DateTime.MinValue;

        private SimulatedUnit()
        {
            this.Define();
        }

        // fills Parameters and Description
        partial void Define();

        // which parameters the unit shows in its present mode
        partial void Shows(UInt16 id, ref bool shown);

        // the unit's answer to a written value
        partial void Written(Parameter p, UInt16 sub);

        internal void OnWritten(Parameter p, UInt16 sub)
        {
            this.SystemCommand(p);
            this.Written(p, sub);
        }

        internal Parameter Add(UInt16 id, Parameter.DataTypes type, ParameterAccessMode modes, params object[] values)
        {
            var p = new Parameter(id, type, modes, values) { Unit = this };
            this.Parameters[id] = p;
            return p;
        }

        internal Device Connect(int vid)
        {
            lock (Sync)
            {
                if ((vid != 0x1252) || (DateTime.Now < this.offlineUntil))
                {
                    return null;
                }
                if ((this.current == null) || (this.current.ConnectionType == Device.CommInterfaceType.NONE))
                {
                    this.current = new Device { Description = this.Description, ConnectionType = Device.CommInterfaceType.USB };
                }
                return this.current;
            }
        }

        internal void Fill(Device device)
        {
            lock (Sync)
            {
                device.Parameters.Clear();
                foreach (Parameter p in this.Parameters.Values)
                {
                    bool shown = true;
                    this.Shows(p.ParameterID, ref shown);
                    if (shown)
                    {
                        device.Parameters[p.ParameterID] = p;
                    }
                }
            }
        }

        // the unit restarts: the present connection ends, and it is found again a moment later
        internal void Restart()
        {
            if (this.current != null)
            {
                this.current.Disconnect();
            }
            this.current = null;
            this.offlineUntil = DateTime.Now.AddMilliseconds(500);
        }
    }
}
