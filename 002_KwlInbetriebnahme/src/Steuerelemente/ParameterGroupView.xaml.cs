/*
 * Code-behind for a user control that loads its XAML markup and exposes two dependency properties,
 * ItemIndex and EnabledStyle, for a parent such as an item template to set or bind. The control
 * itself never reads or changes them; any effect comes from the markup that binds to them.
 */
using Dratelio.Interface.Gruppen;
using System;
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für ParameterGroupView.xaml
    /// </summary>
    public partial class ParameterGroupView : UserControl
    {
        /// <summary>
        /// Registered without metadata, so ItemIndex defaults to 0 and EnabledStyle defaults to
        /// false until a value or binding is set.
        /// </summary>
        public static readonly DependencyProperty ItemIndexProperty = DependencyProperty.Register("ItemIndex", typeof(int), typeof(ParameterGroupView));
        public static readonly DependencyProperty EnabledStyleProperty = DependencyProperty.Register("EnabledStyle", typeof(bool), typeof(ParameterGroupView));

        /// <summary>
        /// Der Index des Items in der ListBox.
        /// Daraus wird die Zebrastreifen Hintergrundfarbe bestimmt.
        /// </summary>
        public int ItemIndex
        {
            // The cast is safe because the property is registered with type int, so WPF rejects
            // values of any other type.
            get { return (int)GetValue(ItemIndexProperty); }
            set { SetValue(ItemIndexProperty, value); }
        }
        public bool EnabledStyle
        {
            get { return (bool)GetValue(EnabledStyleProperty); }
            set { SetValue(EnabledStyleProperty, value); }
        }

        public ParameterGroupView()
        {
            InitializeComponent();
        }
    }
}
