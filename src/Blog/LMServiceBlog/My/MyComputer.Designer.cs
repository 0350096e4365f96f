namespace LMServiceBlog.My {
    
    
    [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Computer")]
    internal partial class MyComputer : global::Microsoft.VisualBasic.Devices.Computer {
        [global::System.Diagnostics.DebuggerHiddenAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MyComputer() {
        }
    }
}
