using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace sysINI
{
    [RunInstaller(true)]
    public partial class sysInstaller : Installer
    {
        // Installer 重写 dispose 以清理组件列表。
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        //需要 Windows 窗体设计器
        private System.ComponentModel.IContainer components;

        //注意: 以下过程是 Windows 窗体设计器所必需的

        //它可以使用 Windows 窗体设计器修改它。  
        //不要使用代码编辑器修改它。
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        public sysInstaller()
        {
            BeforeUninstall += new InstallEventHandler(sysInstaller_BeforeUninstall);
            AfterInstall += new InstallEventHandler(sysInstaller_AfterInstall);
            BeforeInstall += new InstallEventHandler(sysInstaller_BeforeInstall);

            //此调用是设计器所必需的。
            InitializeComponent();
        }
    }
}
