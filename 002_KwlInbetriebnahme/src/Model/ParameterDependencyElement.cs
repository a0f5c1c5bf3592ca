/*
 * Plain data holder for a Key, an Identifier and an IsEnabled flag, with no change notification
 * and no logic of its own.
 */
namespace KwlInbetriebnahme.Model
{
    public class ParameterDependencyElement
    {
        public string Key
        {
            get;
            set;
        }

        public string Identifier
        {
            get;
            set;
        }

        public bool IsEnabled
        {
            get;
            set;
        }
    }
}
