/*
 * Code-behind for a user control that loads its XAML markup and exposes ItemIndex and EnabledStyle
 * as dependency properties. Reading ItemIndex through the CLR property maps any stored value above
 * 1000 to 1; other values pass through unchanged.
 */
using Dratelio.Interface.Gruppen;
using System;
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ParameterValueView.xaml
    /// </summary>
    public partial class ParameterValueView : UserControl
    {
        public static readonly DependencyProperty ItemIndexProperty = DependencyProperty.Register("ItemIndex", typeof(int), typeof(ParameterValueView));
        public static readonly DependencyProperty EnabledStyleProperty = DependencyProperty.Register("EnabledStyle", typeof(bool), typeof(ParameterValueView));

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
            get
            {
                // Stored values up to 1000 are returned as they are, while larger ones become 1;
                // for example, 1000 yields 1000 and 1500 yields 1. Code that reads
                // ItemIndexProperty directly, as WPF bindings do, sees the raw stored value.
                if ((int)GetValue(ItemIndexProperty) > 1000)
                    return 1;
                else
                    return (int)GetValue(ItemIndexProperty);
            }
            set { SetValue(ItemIndexProperty, value); }
        }

        public bool EnabledStyle
        {
            get { return (bool)GetValue(EnabledStyleProperty); }
            set { SetValue(EnabledStyleProperty, value); }
        }

        public ParameterValueView()
        {
            InitializeComponent();
        }
    }
}
