using System.Windows;

namespace KwlInbetriebnahme
{
    /// <summary>
    /// Interaktionslogik für App.xaml
    /// </summary>
    public partial class App : Application
    {
        public enum AppLanguages
        {
            DEUTSCH,
            ENGLISCH,
            FRANZÖSICH
        }

        // Also read by the poll thread, so it is set once before any window exists.
        public static App Instance { get; private set; }

        public static AppLanguages Language { get; set; } = AppLanguages.DEUTSCH;

        public App()
        {
            Instance = this;
        }
    }
}
