/*
 * A text parameter whose Value is RawValue and whose WriteToDevice sends SelectedValue to the
 * device.
 */
using HERMES.Interface;
using System;

namespace KwlInbetriebnahme.Model
{
    [Serializable()]
    public class ParameterString : EditableParameterBase
    {
        public override string Value
        {
            get { return RawValue; }
        }

        public string SelectedValue {get;set;}

        public override void WriteToDevice(Device dev)
        {
            if (dev != null)
            {
                dev.Parameters[ParaId].WriteToDevice(SelectedValue, SubId);
                // The sub-parameter is read back after writing; the result is not used here, and
                // any read error is ignored.
                try
                {
						dev.Parameters[ParaId].ReadFromDevice<string>(SubId);
                }
                catch
                {
                    //nothing to do
                }
            }

        }
    }
}
