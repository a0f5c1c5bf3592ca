// Stand-in for the Parameter class of the unit's USB parameter library (see Interface.cs). A parameter
// holds its sub values boxed in its own type (Data); reading and writing go to the simulated unit,
// which reacts to the written commands (SimulatedUnit.Written). Values turn into text and back in the
// current culture, as the unit's library hands them to the program.
namespace
#if HERMES
HERMES.Interface
#else
TALTEDEX.Interface
#endif
{
    using System;
    using System.Globalization;
    using System.Linq;

    public class Parameter
    {
        public enum DataTypes
        {
            UINT8,
            INT8,
            UINT16,
            INT16,
            UINT32,
            INT32,
            FLOAT,
            STRING
        }

        private static readonly Type[] ClrTypes =
        {
            typeof(Byte), typeof(SByte), typeof(UInt16), typeof(Int16), typeof(UInt32), typeof(Int32), typeof(Single), typeof(String)
        };

        internal SimulatedUnit Unit;

        public UInt16 ParameterID { get; private set; }

        public UInt16 SubIDCount { get; private set; }

        public DataTypes DataType { get; private set; }

        public ParameterAccessMode AccessModes { get; private set; }

        public object Data { get; private set; }

        public Parameter()
            : this(0, DataTypes.UINT8, ParameterAccessMode.None, new object[] { "0" })
        {
        }

        internal Parameter(UInt16 id, DataTypes type, ParameterAccessMode modes, object[] values)
        {
            this.ParameterID = id;
            this.DataType = type;
            this.AccessModes = modes;
            this.SubIDCount = (UInt16)values.Length;
            this.Data = values.Select(v => ToType(v, ClrTypes[(int)type])).ToArray();
        }

        private object[] Items
        {
            get { return (object[])this.Data; }
        }

        public String[] Values
        {
            get
            {
                lock (SimulatedUnit.Sync)
                {
                    return this.Items.Select(v => (String)ToType(v, typeof(String))).ToArray();
                }
            }
        }

        public String RawValue()
        {
            return this.RawValue(0);
        }

        public String RawValue(UInt16 sub)
        {
            return this.ReadFromDevice<String>(sub);
        }

        public String RawValue(UInt16 sub, bool useSubstitutionalText)
        {
            return this.RawValue(sub);
        }

        public String Value(UInt16 sub)
        {
            return this.RawValue(sub);
        }

        public bool ReadFromDevice()
        {
            return true;
        }

        public T ReadFromDevice<T>(UInt16 sub)
        {
            lock (SimulatedUnit.Sync)
            {
                return (T)ToType(this.Items[sub], typeof(T));
            }
        }

        public T[] ReadFromDevice<T>()
        {
            lock (SimulatedUnit.Sync)
            {
                return this.Items.Select(v => (T)ToType(v, typeof(T))).ToArray();
            }
        }

        public bool WriteToDevice<T>(T value)
        {
            return this.WriteToDevice<T>(value, 0);
        }

        public bool WriteToDevice<T>(T value, UInt16 sub)
        {
            lock (SimulatedUnit.Sync)
            {
                if (sub >= this.SubIDCount)
                {
                    return false;
                }
                this.Items[sub] = ToType(value, ClrTypes[(int)this.DataType]);
                this.Unit?.OnWritten(this, sub);
                return true;
            }
        }

        public bool WriteToDevice<T>(T[] values)
        {
            lock (SimulatedUnit.Sync)
            {
                for (int i = 0; i < values.Length && i < this.SubIDCount; i++)
                {
                    this.Items[i] = ToType(values[i], ClrTypes[(int)this.DataType]);
                }
                this.Unit?.OnWritten(this, 0);
                return true;
            }
        }

        // the unit's own update of a value: no command handling
        internal void Set(UInt16 sub, object value)
        {
            this.Items[sub] = ToType(value, ClrTypes[(int)this.DataType]);
        }

        private static object ToType(object value, Type type)
        {
            return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
        }
    }
}
