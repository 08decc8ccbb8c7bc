using System.Windows;

namespace BSMSuche
{
    /// <summary>
    /// The search window. With one match from the command line, its view model writes the file
    /// and closes the window inside the constructor, before it is ever shown.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            DataContext = new BSMViewModel(this);
            InitializeComponent();
        }
    }
}
