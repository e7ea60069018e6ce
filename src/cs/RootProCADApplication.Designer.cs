namespace RCAddInAllocationCS
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Applications.ProgrammingModel.dll", "9.0.0.0")]
    public sealed partial class RootProCADApplication : global::RootPro.RootProCAD.ApplicationEntryPoint, global::Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint
    {
        public event global::System.EventHandler Startup;

        public event global::System.EventHandler Shutdown;

        public RootProCADApplication()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void OnStartup()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void FinishInitialization()
        {
            base.FinishInitialization();
            this.OnStartup();
            this.InternalStartup();
            if (this.Startup != null)
            {
                this.Startup(this, global::System.EventArgs.Empty);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void OnShutdown()
        {
            if (this.Shutdown != null)
            {
                this.Shutdown(this, global::System.EventArgs.Empty);
            }
            base.OnShutdown();
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override string PrimaryCookie
        {
            get
            {
                return "RootProCADApplication";
            }
        }
    }
}
