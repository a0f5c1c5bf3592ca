/*
 * Caches device parameters and keeps them current through repeated calls to
 * ParameterCrawlerDoWork. The first request for a parameter registers it and reads it from the
 * device at once; later requests return the values held since the last refresh, without a new
 * device read. Non-string parameters go into a list that every DoWork call re-reads in full, while
 * STRING parameters go into a slow list refreshed one entry per call. Every read method repeats
 * the same register-or-find step and then takes a string, a string array or a typed value from the
 * cached Parameter.
 */
namespace KwlInbetriebnahme.Generic
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    
    using HERMES.Interface;

    public class ParameterCrawler
    {
        /// <summary>
        /// Parameters taken from it are stored in the lists as returned, and the crawler never
        /// removes them.
        /// </summary>
        private HERMES.Interface.Device _device;

        /// <summary>
        /// Non-string parameters, all of them re-read on each ParameterCrawlerDoWork call; entries
        /// are only ever added.
        /// </summary>
        private List<HERMES.Interface.Parameter> CrawlerParaList;

        // Slow Parameter are only read one time in a while, eg. not all in one cycle
        // This is to reduce the protocoll stalling time
        private class SlowParaListElement
        {
            // Attributes
            public HERMES.Interface.Parameter SlowPara;

            /// <summary>
            /// Set once this entry has been refreshed in the current round; when every entry is
            /// set, the next DoWork call clears all flags to start a new round.
            /// </summary>
            public bool UpdateDone;

            public SlowParaListElement()
            {
                SlowPara = new HERMES.Interface.Parameter();
                UpdateDone = false;
            }
        }

        /// <summary>
        /// STRING parameters, refreshed one per DoWork call.
        /// </summary>
        List<SlowParaListElement> CrawlerSlowParaList;

        /// <summary>
        /// Returns "-" for a parameter the device lacks, and null when no cached parameter is found
        /// or any exception occurs; otherwise it returns the text for SubID from
        /// Parameter.RawValue, with or without substitutional text.
        /// </summary>
        public String RawValue(UInt16 ParaID, UInt16 SubID, bool UseSubstitutionalText)
        {
            HERMES.Interface.Parameter Para = null;
            SlowParaListElement SPara = null;

            if (_device.ParameterExists(ParaID) == false)
                return "-";

            try
            {
                // STRING parameters live in the slow list: an existing entry is used as cached,
                // and a new one is added and read once from the device so that the first call
                // already returns a value.
                if (_device.Parameters[ParaID].DataType == Parameter.DataTypes.STRING)
                {
                    SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);
                    if (SPara != null)
                    {
                        Para = SPara.SlowPara;
                    }
                    else
                    {
                        SPara = new SlowParaListElement();
                        SPara.SlowPara = _device.Parameters[ParaID];
                        SPara.UpdateDone = false;

                        CrawlerSlowParaList.Add(SPara);
                        // Searching again by ParameterID returns the first entry with that ID,
                        // which is the one just added unless an earlier entry has the same ID.
                        SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);

                        if (SPara != null)
                        {
                            SPara.SlowPara.ReadFromDevice();
                            Para = SPara.SlowPara;
                        }
                    }

                    if (Para != null)
                    {
                        return Para.RawValue(SubID, UseSubstitutionalText);
                    }
                    return null;
                }
                else
                {
                    // Contains relies on the Parameter's equality, while the lookup below goes by
                    // ParameterID; a newly added parameter is read at once, and a known one keeps
                    // the value from the last crawl.
                    if (this.CrawlerParaList.Contains(_device.Parameters[ParaID]))
                    {
                        Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                    }
                    else
                    {
                        CrawlerParaList.Add(_device.Parameters[ParaID]);
                        Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                        if (Para != null)
                        {
                            Para.ReadFromDevice();
                        }
                    }

                    if (Para != null)
                    {
                        return Para.RawValue(SubID, UseSubstitutionalText);
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }


        /// <summary>
        /// Shortcuts for sub-ID 0 and for plain text without substitution.
        /// </summary>
        public String RawValue(UInt16 ParaID)
        {
            return RawValue(ParaID, 0, false);
        }

        public String RawValue(UInt16 ParaID, UInt16 SubID)
        {
            return RawValue(ParaID, SubID, false);
        }

        /// <summary>
        /// Reads from the device only when the parameter is first registered; later calls return
        /// the Values array cached by the last crawl. Nothing is caught here, so an exception from
        /// the device read reaches the caller.
        /// </summary>
        public String[] ReadFromDevice(UInt16 ParaID)
        {
            HERMES.Interface.Parameter Para = null;

            if (_device.ParameterExists(ParaID) == false)
                return null;

            if (_device.Parameters[ParaID].DataType == Parameter.DataTypes.STRING)
            {
                SlowParaListElement SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);
                if (SPara != null)
                {
                    Para = SPara.SlowPara;
                }
                else
                {
                    SPara = new SlowParaListElement();
                    SPara.SlowPara = _device.Parameters[ParaID];
                    SPara.UpdateDone = false;

                    CrawlerSlowParaList.Add(SPara);
                    SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);

                    if (SPara != null)
                    {
                        SPara.SlowPara.ReadFromDevice();
                        Para = SPara.SlowPara;
                    }
                }

                if (Para != null)
                {
                    return Para.Values;
                }
                return null;
            }
            else
            {
                if (this.CrawlerParaList.Contains(_device.Parameters[ParaID]))
                {
                    Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                }
                else
                {
                    CrawlerParaList.Add(_device.Parameters[ParaID]);
                    Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                    if (Para != null)
                    {
                        Para.ReadFromDevice();
                    }
                }

                if (Para != null)
                {
                    return Para.Values;
                }
            }
            return null;
        }

        /// <summary>
        /// Same register-or-find step, returning the text of one sub-ID; an exception from Value
        /// becomes null for non-string parameters but reaches the caller for STRING parameters.
        /// </summary>
        public String ReadFromDevice(UInt16 ParaID, UInt16 SubID)
        {
            HERMES.Interface.Parameter Para =  null;

            if (_device.ParameterExists(ParaID) == false)
                return null;

            if (_device.Parameters[ParaID].DataType == Parameter.DataTypes.STRING)
            {
                SlowParaListElement SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);
                if (SPara != null)
                {
                    Para = SPara.SlowPara;
                }
                else
                {
                    SPara = new SlowParaListElement();
                    SPara.SlowPara = _device.Parameters[ParaID];
                    SPara.UpdateDone = false;

                    CrawlerSlowParaList.Add(SPara);
                    SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);

                    if (SPara != null)
                    {
                        SPara.SlowPara.ReadFromDevice();
                        Para = SPara.SlowPara;
                    }
                }

                if (Para != null)
                {
                    return Para.Value(SubID);
                }
                return null;
            }
            else
            {
                if (this.CrawlerParaList.Contains(_device.Parameters[ParaID]))
                {
                    Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                }
                else
                {
                    CrawlerParaList.Add(_device.Parameters[ParaID]);
                    Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                    if (Para != null)
                    {
                        Para.ReadFromDevice();
                    }
                }

                if (Para != null)
                {
                    try
                    {
                        return Para.Value(SubID);
                    }
                    catch
                    {
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns element SubID of the parameter's Data, which has to be an object array;
        /// ReadFromDevice&lt;UInt16&gt;(id, 2), for example, yields the third element. A wrong cast
        /// or index gives default(T) for non-string parameters and throws for STRING parameters.
        /// </summary>
        public T ReadFromDevice<T>(UInt16 ParaID, UInt16 SubID)
        {
            HERMES.Interface.Parameter Para = null;

            if (_device.ParameterExists(ParaID) == false)
                return default(T);

            if (_device.Parameters[ParaID].DataType == Parameter.DataTypes.STRING)
            {
                SlowParaListElement SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);
                if (SPara != null)
                {
                    Para = SPara.SlowPara;
                }
                else
                {
                    SPara = new SlowParaListElement();
                    SPara.SlowPara = _device.Parameters[ParaID];
                    SPara.UpdateDone = false;

                    CrawlerSlowParaList.Add(SPara);
                    SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);

                    if (SPara != null)
                    {
                        SPara.SlowPara.ReadFromDevice();
                        Para = SPara.SlowPara;
                    }
                }

                if (Para != null)
                {
                    // Unboxing needs the exact stored type, so a value boxed as UInt32 throws
                    // InvalidCastException when T is UInt16.
                    return (T)((Object[])Para.Data)[SubID];
                }
            }
            else
            {
                if (this.CrawlerParaList.Contains(_device.Parameters[ParaID]))
                {
                    Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                }
                else
                {
                    CrawlerParaList.Add(_device.Parameters[ParaID]);
                    Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                    if (Para != null)
                    {
                        Para.ReadFromDevice();
                    }
                }

                if (Para != null)
                {
                    try
                    {
                        return (T)((Object[])Para.Data)[SubID];
                    }
                    catch
                    {
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// Copies the first SubIDCount elements of Data into a new T array; nothing is caught here,
        /// so a Data that isn't an object array, a wrong T, or a SubIDCount larger than Data throws
        /// to the caller.
        /// </summary>
        public T[] ReadFromDevice<T>(UInt16 ParaID)
        {
            HERMES.Interface.Parameter Para = null;

            if (_device.ParameterExists(ParaID) == false)
                return null;

            if (_device.Parameters[ParaID].DataType == Parameter.DataTypes.STRING)
            {
                SlowParaListElement SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);
                if (SPara != null)
                {
                    Para = SPara.SlowPara;
                }
                else
                {
                    SPara = new SlowParaListElement();
                    SPara.SlowPara = _device.Parameters[ParaID];
                    SPara.UpdateDone = false;

                    CrawlerSlowParaList.Add(SPara);
                    SPara = CrawlerSlowParaList.Find(x => x.SlowPara.ParameterID == ParaID);

                    if (SPara != null)
                    {
                        SPara.SlowPara.ReadFromDevice();
                        Para = SPara.SlowPara;
                    }
                }

                if (Para != null)
                {
                    T[] ret = new T[Para.SubIDCount];
                    for (int i = 0; i < Para.SubIDCount; i++)
                    {
                        ret[i] = (T)((Object[])Para.Data)[i];
                    }

                    return ret;
                }
                return null;
            }
            else
            {
                if (this.CrawlerParaList.Contains(_device.Parameters[ParaID]))
                {
                    Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                }
                else
                {
                    CrawlerParaList.Add(_device.Parameters[ParaID]);
                    Para = CrawlerParaList.Find(x => x.ParameterID == ParaID);
                    if (Para != null)
                    {
                        Para.ReadFromDevice();
                    }
                }

                if (Para != null)
                {
                    T[] ret = new T[Para.SubIDCount];
                    for (int i = 0; i < Para.SubIDCount; i++)
                    {
                        ret[i] = (T)((Object[])Para.Data)[i];
                    }

                    return ret;
                }
            }
            return null;

        }

        public void ParameterCrawlerDoWork()
        {
            if (this.CrawlerParaList != null)
            {
                // Every fast parameter is re-read, each inside its own try, so one failing read
                // doesn't stop the rest.
                foreach (HERMES.Interface.Parameter Para in this.CrawlerParaList)
                {
                    try
                    {
                        Para.ReadFromDevice();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (this.CrawlerSlowParaList != null)
            {
                // Round-robin over the slow list: the first entry not yet updated is read and
                // marked, and when none is left all flags are cleared and no slow read happens in
                // that call; with three slow parameters, a full round takes four calls.
                SlowParaListElement SPara = CrawlerSlowParaList.Find(x => x.UpdateDone == false);
                if (SPara == null)
                {
                    foreach (SlowParaListElement l in this.CrawlerSlowParaList)
                        l.UpdateDone = false;
                }
                else 
                {
                    try
                    {
                        SPara.SlowPara.ReadFromDevice();
                        // A failed read leaves UpdateDone false, so the same entry is tried again
                        // on the next call and the entries after it wait.
                        SPara.UpdateDone = true;
                    }
                    catch
                    {
                    }
                }
            }
        }

        //Constructor
        public ParameterCrawler(HERMES.Interface.Device dev)
        {
            // Both lists start empty; parameters join them only through the read methods above.
            _device = dev;
            CrawlerParaList = new List<HERMES.Interface.Parameter>();
            CrawlerSlowParaList = new List<SlowParaListElement>();
        }

    }
}
