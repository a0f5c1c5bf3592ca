/*
 * Holds eight contact text fields as plain auto-properties, with no validation and no change
 * notification. The class is abstract, so only a subclass such as InbetriebnamePlanerInfo can be
 * created, and that subclass loads and saves these values.
 */
namespace KwlInbetriebnahme.Model
{
    public abstract class InbetriebnameInfoElements
    {
        public string Firma
        {
            get;
            set;
        }

        public string Straße
        {
            get;
            set;
        }

        public string PlzOrt
        {
            get;
            set;
        }

        public string Land
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Vorname
        {
            get;
            set;
        }

        public string Telefon
        {
            get;
            set;
        }

        public string eMail
        {
            get;
            set;
        }
    }
}
