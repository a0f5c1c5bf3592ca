// Stand-in for the Device class of the unit's USB parameter library (see Interface.cs): a connection
// to the simulated unit. Its parameters are the unit's own (SimulatedUnit.cs); a device read from a
// file holds its own copies. The file is XML: each parameter's ParameterID, DataType, AccessModes, Values.
namespace
#if HERMES
HERMES.Interface
#else
TALTEDEX.Interface
#endif
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class Device
    {
        public enum CommInterfaceType
        {
            NONE,
            USB
        }

        public CommInterfaceType ConnectionType { get; internal set; }

        public String Description { get; internal set; }

        public String Name
        {
            get { return this.Description; }
        }

        public bool isInitialized { get; private set; }

        public Dictionary<UInt16, Parameter> Parameters { get; } = new Dictionary<UInt16, Parameter>();

        public void DeviceInitialize(bool readInfo, bool readValues)
        {
            SimulatedUnit.Instance.Fill(this);
            this.isInitialized = true;
        }

        public bool ParameterExists(UInt16 id)
        {
            return this.Parameters.ContainsKey(id);
        }

        public void ReadAllParameterValues(bool all)
        {
            // the values are the unit's own: there is nothing to fetch
        }

        public void Disconnect()
        {
            this.ConnectionType = CommInterfaceType.NONE;
        }

        public bool WriteToDevice(UInt16 id, UInt16 sub, String value)
        {
            return this.Parameters[id].WriteToDevice<String>(value, sub);
        }

        public void WriteToFile(String path)
        {
            var root = new XElement("Device", new XAttribute("Description", this.Description ?? ""));
            foreach (Parameter p in this.Parameters.Values)
            {
                root.Add(new XElement("Parameter",
                    new XAttribute("ParameterID", p.ParameterID),
                    new XAttribute("DataType", p.DataType),
                    new XAttribute("AccessModes", p.AccessModes),
                    p.Values.Select(v => new XElement("Value", v))));
            }
            root.Save(path);
        }

        public static Device ReadFromFile(String path)
        {
            try
            {
                XElement root = XElement.Load(path);
                var dev = new Device { Description = (String)root.Attribute("Description") };
                foreach (XElement e in root.Elements("Parameter"))
                {
                    String[] values = e.Elements("Value").Select(v => v.Value).ToArray();
                    var p = new Parameter(
                        (UInt16)(int)e.Attribute("ParameterID"),
                        (Parameter.DataTypes)Enum.Parse(typeof(Parameter.DataTypes), (String)e.Attribute("DataType")),
                        (ParameterAccessMode)Enum.Parse(typeof(ParameterAccessMode), (String)e.Attribute("AccessModes")),
                        values);
                    dev.Parameters[p.ParameterID] = p;
                }
                return dev;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
