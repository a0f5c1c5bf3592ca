/*
 * Holds the data of the commissioning completion step: project, planner, installer and customer
 * info, notes, a view state and a commissioning flag. ReadFromDevice and WriteToDevice do nothing
 * here, so these values live only in this object. Every setter raises a change notification, even
 * when the value is unchanged.
 */
using KwlInbetriebnahme.Generic;
using HERMES.Interface;
using System;

namespace KwlInbetriebnahme.Model
{
    [Serializable()]
    public class ParameterInbetriebnahmeAbschluss : ParameterVirtualMultiState
    {
        public InbetriebnameProjekt Projekt { get; set; }
        public InbetriebnamePlanerInfo Planer { get;set;} 
        public InbetriebnameInstallateurInfo Installateur { get; set; }
        public InbetriebnameKundeInfo Kunde { get; set; }

        private string _Notizen;
        public string Notizen
        {
            get { return _Notizen; }
            set { _Notizen = value;  OnPropertyChanged("Notizen"); }
        }

        private bool _IstInbetriebnahme;
        public bool IstInbetriebnahme
        {
            get { return _IstInbetriebnahme; }
            set { _IstInbetriebnahme = value; OnPropertyChanged("IstInbetriebnahme"); }
        }

        private int _ViewStateAsInt;
        public int ViewStateAsInt
        {
            get { return _ViewStateAsInt; }
            set { _ViewStateAsInt = value; OnPropertyChanged("ViewStateAsInt"); }
        }

        private InbetriebnahmeViewState _ViewState;
        public InbetriebnahmeViewState ViewState
        {
            get { return _ViewState; }
            // Keeps ViewStateAsInt in step with ViewState, and both raise a notification.
            set { _ViewState = value; ViewStateAsInt = (int)value; OnPropertyChanged("ViewState"); }
        }
        

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            
        }

        public override void WriteToDevice(Device dev)
        {
            
        }

        /// <summary>
        /// Starts with fresh info objects, notes taken from the NotizenIBS application setting, the
        /// Auswahl view state, and IstInbetriebnahme set to true.
        /// </summary>
        public ParameterInbetriebnahmeAbschluss()
        {
            Projekt = new InbetriebnameProjekt();
            Planer = new InbetriebnamePlanerInfo();
            Installateur = new InbetriebnameInstallateurInfo();
            Kunde = new InbetriebnameKundeInfo();
            Notizen = KwlInbetriebnahme.Properties.Settings.Default.NotizenIBS;
            ViewState = InbetriebnahmeViewState.InbetriebnahmeViewState_Auswahl;
            IstInbetriebnahme = true;
        }
    }
}
