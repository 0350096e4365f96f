namespace LMServiceBlog.My {

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("My")]
    internal partial class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.ApplicationBase {
        
        [global::System.Diagnostics.DebuggerHiddenAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MyApplication() {
        }
    }
}
