/*
 * Holds seven ZeitprogrammOldTag objects, which the constructor creates so that no entry starts
 * null.
 */
using System;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ZeitprogrammOldType
    {
        public ZeitprogrammOldTag[] Tag;

        public ZeitprogrammOldType()
        {
            Tag = new ZeitprogrammOldTag[7];
            for (int i = 0; i < Tag.Length; i++)
                Tag[i] = new ZeitprogrammOldTag();
        }
    }
}
