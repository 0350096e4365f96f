namespace LMServiceBlog.My {

    internal sealed class MyProject {

        [global::System.ThreadStatic()]
        private static MyApplication application;

        [global::System.ThreadStatic()]
        private static MyComputer computer;

        [global::System.ThreadStatic()]
        private static global::Microsoft.VisualBasic.ApplicationServices.User user;

        public static MyApplication Application {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            get {
                if (application == null) application = new MyApplication();
                return application;
            }
        }

        public static MyComputer Computer {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            get {
                if (computer == null) computer = new MyComputer();
                return computer;
            }
        }

        public static global::Microsoft.VisualBasic.ApplicationServices.User User {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            get {
                if (user == null) user = new global::Microsoft.VisualBasic.ApplicationServices.User();
                return user;
            }
        }
    }
}
