/*
 * Turns the text typed into a password box into two bindable access flags, IsServiceModeEnabled
 * and IsOemModeEnabled, for the view's markup to bind to. OnPasswortChanged is the change handler:
 * on each change it compares the whole password with two fixed codes and sets both flags together.
 * The first code turns on both modes, the second turns on only service mode, and any other text,
 * including an empty box, clears both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;



namespace KwlInbetriebnahme.Views
{
    public partial class ParameterCodeView : UserControl
    {
        /// <summary>
        /// No metadata is given, so the default value is false and service mode starts off.
        /// </summary>
        public static readonly DependencyProperty IsServiceModeEnabledProperty = DependencyProperty.Register(
           "IsServiceModeEnabled",
           typeof (bool),
           typeof (ParameterCodeView)
           );

        /// <summary>
        /// Also defaults to false; it is set to true only together with service mode, never on its
        /// own.
        /// </summary>
        public static readonly DependencyProperty IsOemModeEnabledProperty = DependencyProperty.Register(
          "IsOemModeEnabled",
          typeof(bool),
          typeof(ParameterCodeView)
          );

        public bool IsServiceModeEnabled
        {
            get => (bool)GetValue(IsServiceModeEnabledProperty);
            set => SetValue(IsServiceModeEnabledProperty, value);
        }

        public bool IsOemModeEnabled
        {
            get => (bool)GetValue(IsOemModeEnabledProperty);
            set => SetValue(IsOemModeEnabledProperty, value);
        }


        /// <summary>
        /// Both flags are assigned in every branch, so a later mismatch revokes access that an
        /// earlier match granted. A sender that is not a PasswordBox is ignored and leaves both
        /// flags as they were.
        /// </summary>
        public void OnPasswortChanged(object sender, EventArgs e)
        {
            PasswordBox pw  = sender as PasswordBox;

            if (pw != null)
            {
                
                
                // This is an exact comparison of the full text. Typing the first code digit by
                // digit leaves both flags false until the last digit makes the whole string match.
                if (pw.Password == "7856")
                {
                    IsServiceModeEnabled = true;
                    IsOemModeEnabled = true;
                }
                else if (pw.Password == "6940")
                {
                    IsServiceModeEnabled = true;
                    IsOemModeEnabled = false;
                }
                else
                {
                    IsServiceModeEnabled = false;
                    IsOemModeEnabled = false;
                }
            }
        }

		public ParameterCodeView()
		{
			InitializeComponent();
		}
	}
}
