namespace EtsyHeart.My {

    // What Visual Basic's compiler makes for the My namespace: only the members the code uses.
    internal static class MyProject {

        private static readonly global::Microsoft.VisualBasic.Devices.Computer computer = new global::Microsoft.VisualBasic.Devices.Computer();

        private static readonly MyApplication application = new MyApplication();

        internal static global::Microsoft.VisualBasic.Devices.Computer Computer {
            get { return computer; }
        }

        internal static MyApplication Application {
            get { return application; }
        }
    }

    internal static class MySettingsProperty {

        internal static MySettings Settings {
            get { return MySettings.Default; }
        }
    }
}
