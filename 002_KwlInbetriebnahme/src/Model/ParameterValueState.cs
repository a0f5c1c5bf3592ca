/*
 * Key and Value text pair; the edit classes put a mode number in Key and its display text in
 * Value.
 */
namespace KwlInbetriebnahme.Model
{
    public class ParameterValueState
    {        
        public string Key
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }
    }
}
