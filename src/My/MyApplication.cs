namespace EtsyHeart.My {

    // The program's start, as Visual Basic's compiler makes it for a Windows Forms application.
    internal class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase {

        public MyApplication() {
            this.SaveMySettingsOnExit = true;
            this.ShutdownStyle = global::Microsoft.VisualBasic.ApplicationServices.ShutdownMode.AfterMainFormCloses;
        }

        [global::System.STAThread]
        internal static void Main(string[] args) {
            MyProject.Application.Run(args);
        }

        // The licence check runs first; without a valid licence the start is cancelled.
        protected override bool OnStartup(global::Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs) {
            return ModCrypt.CheckLicence() && base.OnStartup(eventArgs);
        }

        protected override void OnCreateMainForm() {
            this.MainForm = new global::System.Windows.Forms.Form();
        }
    }
}
