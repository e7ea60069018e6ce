// Stand-in for the VSTA runtime and the RootPro CAD host: not the real product, only what src/cs calls.
using RootPro.RootProCAD.Command;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>
    /// ホストがアドインを開始・終了するための入口です。
    /// </summary>
    public interface IEntryPoint
    {
        void FinishInitialization();
        void OnShutdown();
    }
}

namespace RootPro.RootProCAD
{
    /// <summary>
    /// アドインの基底クラスです。ホストのコマンドと図面を持ちます。
    /// </summary>
    public abstract class ApplicationEntryPoint : Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint
    {
        public CommandManager CommandManager { get; } = new CommandManager();

        public Document ActiveDocument { get; } = new Document();

        protected abstract string PrimaryCookie { get; }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnShutdown()
        {
        }

        void Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint.FinishInitialization()
        {
            this.FinishInitialization();
        }

        void Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint.OnShutdown()
        {
            this.OnShutdown();
        }
    }
}
