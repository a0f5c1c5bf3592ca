using System;
using System.Windows;
using KwlInbetriebnahme.ViewModel;

namespace KwlInbetriebnahme
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainViewModel();
        }

        /// <summary>
        /// A validation result of an input or a target update of a state text (NotifyOnTargetUpdated)
        /// can change whether OK is offered, so the view model is asked to check again.
        /// </summary>
        private void OkButtonPruefen(object sender, EventArgs e)
        {
            ((MainViewModel)DataContext).ChangeViewCommand.Execute("CheckIfOkButtonVisible");
        }
    }
}
