using System;
using System.Windows;

namespace BSMSuche
{
    public class App : Application
    {
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
        }
        
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            BSMSuche.App app = new BSMSuche.App();
            app.InitializeComponent();
            app.Run();
        }
    }

}
