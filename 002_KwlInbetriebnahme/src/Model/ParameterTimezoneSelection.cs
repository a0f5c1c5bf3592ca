/*
 * Editable parameter that lets the user pick an IANA time zone name and writes it to the device,
 * along with a base UTC offset and a 0/1 flag. The constructor converts every zone in a
 * TimeZoneSelection from its Windows id to an IANA name. It keeps two index-aligned lists of zone
 * info and name, and builds a sorted, de-duplicated list of choices whose key and text are both
 * the IANA name. ReadFromDevice fills RawValue from the crawler, and Value and ActualState look
 * RawValue up in the choices. WriteToDevice looks the name up in the aligned lists to derive the
 * extra values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HERMES.Interface;
using TimeZoneConverter;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterTimeZoneSelection : EditableParameterBase
    {
        /// <summary>
        /// Choices offered for selection. After construction each entry has Key equal to Value,
        /// both an IANA name, each name appears once, and the list is sorted by that name.
        /// </summary>
        public List<ParameterValueState> ParameterStates { get; set; }
        /// <summary>
        /// Source of the zones to convert; only its timeZoneInfo list is read, and only in the
        /// constructor.
        /// </summary>
        TimeZoneSelection timeZones;
        /// <summary>
        /// Zones that have an IANA mapping: timeZoneInfo[i] and IanaTimeZone[i] describe the same
        /// zone, which WriteToDevice relies on when it turns a found name index into an offset and
        /// a daylight-saving check.
        /// </summary>
        TimeZoneSelection ianaTimeZones;

        /// <summary>
        /// Returns the first choice whose Key equals RawValue, or null when RawValue is not among
        /// the choices; because keys and texts are the same names, this agrees with Value.
        /// </summary>
        public ParameterValueState ActualState()
        {
            return ParameterStates.FirstOrDefault(x => x.Key == RawValue);
        }

        /// <summary>
        /// Echoes RawValue when it is one of the offered names and shows "-" for anything else, for
        /// example a null RawValue or a name that is not in ParameterStates.
        /// </summary>
        public override string Value { 
            get 
            {
                foreach (ParameterValueState pvs in ParameterStates)
                {
                    if (RawValue == pvs.Value)
                        return pvs.Value;
                }
                
                return "-" ;
            }
        }

        /// <summary>
        /// dev only gates the call; the value comes from the crawler, which is asked to read ParaId
        /// before the text at ParaId/SubId is taken as RawValue.
        /// </summary>
        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
            if (dev == null)
                return;

            crawler.ReadFromDevice(ParaId);
            RawValue = crawler.RawValue(ParaId, SubId);
        }
        public override void WriteToDevice(Device dev)
        {
            if (dev == null)
                return;
            
           // Only the zone of exactly this name is used; an unknown or empty RawValue writes nothing.
           int index = ianaTimeZones.IanaTimeZone.FindIndex(x => x == RawValue);
           if (index >= 0)  
           {
			    // BaseUtcOffset leaves daylight saving out, so the minutes are the zone's standard
			    // offset, e.g. +05:30 gives 330 and -03:00 gives -180.
			    TimeSpan offset = ianaTimeZones.timeZoneInfo[index].BaseUtcOffset;
                int offsetMinutes = (int)offset.TotalMinutes;
                // The name is written first, then the minutes to parameter 5101, then a 0/1 flag
                // to parameter 5103; every branch below writes that flag exactly once.
                dev.WriteToDevice(ParaId, SubId, RawValue);
                dev.Parameters[5101].WriteToDevice<int>(offsetMinutes);


				// For each name in this chain the flag is forced to 0 whatever the zone's
				// daylight-saving support; the test is a substring match, so any name that
				// contains one of these entries also lands here.
				if(RawValue.Contains("Africa/Juba"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Africa/Khartoum"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Africa/Sao_Tome"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Africa/Tripoli"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Africa/Windhoek"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Araguaina"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Argentina/Buenos_Aires"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Bahia"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Cancun"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Caracas"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Cuiaba"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Mazatlan"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Mexico_City"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Montevideo"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Punta_Arenas"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Sao_Paulo"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("America/Whitehorse"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Amman"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Baghdad"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Baku"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Barnaul"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Chita"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Damascus"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Dhaka"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Hovd"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Irkutsk"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Kamchatka"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Karachi"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Krasnoyarsk"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Magadan"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Novosibirsk"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Omsk"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Pyongyang"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Qyzylorda"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Sakhalin"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Srednekolymsk"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Tehran"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Tomsk"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Ulaanbaatar"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Vladivostok"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Yakutsk"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Yekaterinburg"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Asia/Yerevan"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Australia/Perth"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Europe/Astrakhan"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Europe/Istanbul"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Europe/Kaliningrad"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Europe/Minsk"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Europe/Moscow"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Europe/Samara"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Europe/Saratov"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Europe/Volgograd"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Indian/Mauritius"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Pacific/Apia"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Pacific/Bougainville"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Pacific/Fiji"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else if (RawValue.Contains("Pacific/Tongatapu"))
                    dev.Parameters[5103].WriteToDevice<int>(0);
                else
				{
                    // Every other mapped zone gets 1 when its TimeZoneInfo reports daylight-saving
                    // support and 0 when it has a fixed offset.
                    if(ianaTimeZones.timeZoneInfo[index].SupportsDaylightSavingTime)
                        dev.Parameters[5103].WriteToDevice<int>(1);
                    else
						dev.Parameters[5103].WriteToDevice<int>(0);
                }
            }
        }
        public ParameterTimeZoneSelection()
        {
            // timeZones supplies the zones to convert; ianaTimeZones receives the subset that
            // converts, with zone info and IANA name added side by side.
            timeZones = new TimeZoneSelection();
            ianaTimeZones = new TimeZoneSelection();
            // Both parallel lists start empty; only the zones with an IANA name are added below.
            ianaTimeZones.timeZoneInfo.Clear();

            List<ParameterValueState> pvs = new List<ParameterValueState>();
            
            foreach (TimeZoneInfo display in timeZones.timeZoneInfo)
            {

                var windowsZone = display.Id;
                string olsonTimeZone;
                // Zones whose Windows id has no IANA mapping are skipped, so they appear neither
                // among the choices nor in the lookups used when writing; for example "W. Europe
                // Standard Time" becomes "Europe/Berlin".
                if (TZConvert.TryWindowsToIana(windowsZone, out olsonTimeZone))
                {
                    ianaTimeZones.timeZoneInfo.Add(display);
                    ianaTimeZones.IanaTimeZone.Add(olsonTimeZone);
                }
            }


            ParameterStates = new List<ParameterValueState>();
            

            foreach (TimeZoneInfo display in ianaTimeZones.timeZoneInfo)
            {
                ParameterValueState item = new ParameterValueState();
                // FindIndex returns the first zone with the same display name, so two zones that
                // share a display name both yield the first one's IANA name; the grouping below
                // then keeps that name once.
                int index = ianaTimeZones.timeZoneInfo.FindIndex(x => x.DisplayName == display.DisplayName);
                item.Value = ianaTimeZones.IanaTimeZone[index];
                item.Key = ianaTimeZones.IanaTimeZone[index];
                pvs.Add(item);
            }


            // Keeps the first choice of each IANA name and sorts with the default string comparer,
            // so the list reads alphabetically, e.g. Africa/... before America/... before
            // Europe/....
            this.ParameterStates = pvs.
                                GroupBy(g => g.Value)
                               .Select(s => s.First())
                               .ToList()
                               .OrderBy(o => { return o.Value; }).ToList();
        }
	}
}
