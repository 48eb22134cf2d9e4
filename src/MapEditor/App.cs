using System;
using System.Windows;

namespace MapEditor
{
       public class App : System.Windows.Application {
        private bool _contentLoaded;

        /// <summary>
        /// <see cref="App"/> のメイン エントリ ポイントが存在しないため、インスタンスは開始時のウィンドウを使用して見つかり、
        /// <see cref="System.Windows.Application.LoadComponent"/> によってロードされます。
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            this.StartupUri = new System.Uri("Windows/MenuWnd.xaml", System.UriKind.Relative);
#line 5 "..\..\..\App.xaml"

            System.Uri resourceLocater = new System.Uri("/MapEditor;component/app.xaml", System.UriKind.Relative);
#line 1 "..\..\..\App.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Application のエントリ ポイントです。
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            MapEditor.App app = new MapEditor.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
