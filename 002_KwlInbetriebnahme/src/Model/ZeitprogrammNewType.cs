/*
 * Holds seven ZeitprogrammNewTag objects, each created with six default segments, so a new
 * instance carries 42 segments, all at step 0 and mode 0.
 */
namespace KwlInbetriebnahme.Model
{
    public class ZeitprogrammNewType
    {
        public ZeitprogrammNewTag[] Tag;

        public ZeitprogrammNewType()
        {
            Tag = new ZeitprogrammNewTag[7];
            for (int i = 0; i < Tag.Length; i++)
                Tag[i] = new ZeitprogrammNewTag();
        }
    }
}
