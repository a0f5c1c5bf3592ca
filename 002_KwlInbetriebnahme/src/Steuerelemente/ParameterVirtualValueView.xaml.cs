/*
 * Code-behind for a user control that loads its XAML markup and exposes ItemIndex and EnabledStyle
 * as dependency properties. Unlike the registered default of 0, the constructor sets ItemIndex to
 * 1 once the markup has loaded.
 */
using Dratelio.Interface.Gruppen;
using System;
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ParameterVirtualValueView.xaml
    /// </summary>
    public partial class ParameterVirtualValueView : UserControl
    {
        public static readonly DependencyProperty ItemIndexProperty = DependencyProperty.Register("ItemIndex", typeof(int), typeof(ParameterVirtualValueView));
        public static readonly DependencyProperty EnabledStyleProperty = DependencyProperty.Register("EnabledStyle", typeof(bool), typeof(ParameterVirtualValueView));

        /// <summary>
        /// Always returns the fixed text "test".
        /// </summary>
        public string Teststring
        {
            get { return "test"; }
        }
        /// <summary>
        /// Der Index des Items in der ListBox.
        /// Daraus wird die Zebrastreifen Hintergrundfarbe bestimmt.
        /// </summary>
        public int ItemIndex
        {
            get { return (int)GetValue(ItemIndexProperty); }
            set { SetValue(ItemIndexProperty, value); }
        }
        public bool EnabledStyle
        {
            get { return (bool)GetValue(EnabledStyleProperty); }
            set { SetValue(EnabledStyleProperty, value); }
        }

        public ParameterVirtualValueView()
        {
            InitializeComponent();

            // Sets 1 as a local value, so ItemIndex reads 1 instead of the registered default 0
            // until a later assignment or binding on the instance replaces it.
            ItemIndex = 1;
        }
    }
}
