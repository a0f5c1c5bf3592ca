/*
 * Root of the new schedule model: two ZeitprogrammNewType entries, each with seven
 * ZeitprogrammNewTag objects of six segments, 84 segments in all.
 */
namespace KwlInbetriebnahme.Model
{
    public class ZeitprogrammNew
    {
        public ZeitprogrammNewType[] ZpType;

        public ZeitprogrammNew()
        {
            ZpType = new ZeitprogrammNewType[2];
            for (int i = 0; i < ZpType.Length; i++)
                ZpType[i] = new ZeitprogrammNewType();
        }
    }
}
