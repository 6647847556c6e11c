// Stand-in for the Windows Installer running sysINI's custom actions: not the real host.
// Setup.exe [/u] <install folder> raises the install steps (or, with /u, the uninstall steps)
// on the real sysINI.sysInstaller, with targetDir set to the folder exactly as typed.
using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;

static class Setup
{
    static void Main(string[] args)
    {
        bool uninstall = args[0] == "/u";
        var installer = new sysINI.sysInstaller();
        installer.Context = new InstallContext();
        installer.Context.Parameters["targetDir"] = args[args.Length - 1];
        string[] steps = uninstall
            ? new[] { "OnBeforeUninstall", "OnAfterUninstall" }
            : new[] { "OnBeforeInstall", "OnAfterInstall" };
        foreach (string step in steps)
            typeof(Installer).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(installer, new object[] { new Hashtable() });
    }
}
