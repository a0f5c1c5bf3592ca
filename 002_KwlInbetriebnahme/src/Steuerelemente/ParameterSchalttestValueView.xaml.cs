/*
 * Code-behind for a user control that loads its XAML markup and exposes ItemIndex and EnabledStyle
 * as dependency properties for the surrounding list or template to set or bind. The class adds no
 * behaviour of its own beyond storing these two values.
 */
using Dratelio.Interface.Gruppen;
using System;
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ParameterSchalttestValueView.xaml
    /// </summary>
    public partial class ParameterSchalttestValueView : UserControl
    {
        /// <summary>
        /// No metadata is given, so the defaults are 0 for ItemIndex and false for EnabledStyle.
        /// </summary>
        public static readonly DependencyProperty ItemIndexProperty = DependencyProperty.Register("ItemIndex", typeof(int), typeof(ParameterSchalttestValueView));
        public static readonly DependencyProperty EnabledStyleProperty = DependencyProperty.Register("EnabledStyle", typeof(bool), typeof(ParameterSchalttestValueView));

        /// <summary>
        /// Der Index des Items in der ListBox.
        /// Daraus wird die Zebrastreifen Hintergrundfarbe bestimmt.
        /// </summary>
        public int ItemIndex
        {
            // The int cast holds because the registration restricts the property to int values.
            get { return (int)GetValue(ItemIndexProperty); }
            set { SetValue(ItemIndexProperty, value); }
        }
        public bool EnabledStyle
        {
            get { return (bool)GetValue(EnabledStyleProperty); }
            set { SetValue(EnabledStyleProperty, value); }
        }

        public ParameterSchalttestValueView()
        {
            InitializeComponent();
        }
    }
}
