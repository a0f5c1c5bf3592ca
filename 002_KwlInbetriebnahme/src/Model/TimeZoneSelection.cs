/*
 * Takes a list snapshot of the system's time zones at construction and records its count once.
 * timeZoneCount does not follow later changes to the public list, and IanaTimeZone starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace KwlInbetriebnahme.Model
{
    public class TimeZoneSelection
    {
        public List<TimeZoneInfo> timeZoneInfo;
        public int timeZoneCount;      

        public List<string> IanaTimeZone;

        public TimeZoneSelection()
        {
            timeZoneInfo = TimeZoneInfo.GetSystemTimeZones().ToList();
            timeZoneCount = timeZoneInfo.Count;
            IanaTimeZone = new List<string>();
        }
    }
}
