using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Xml;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace sysINI
{
    public partial class sysInstaller : Installer
    {
        /// <summary>
        /// Writes install-relative database and list paths into the two XML settings files.
        /// </summary>
        private void sysInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            string targetPath;
            string targetDir = Context.Parameters["targetDir"];
            // Drops the last character of targetDir, assumed to be a trailing separator, so the
            // appended "\file" names don't double it; e.g. "C:\Tool\" becomes "C:\Tool". An empty
            // or null value throws here, outside the try.
            targetDir = targetDir.Remove(Strings.Len(targetDir) - 1, 1);
            targetPath = targetDir;
            
            try
            {
                //修改附加文件
                var xdoc = new XmlDocument();
                // No resolver, so loading never fetches external DTDs or entities named in the
                // files.
                xdoc.XmlResolver = null;
                xdoc.Load(targetPath + @"\drawingSet.xml");
                // SelectSingleNode returns null when the node is absent, so a renamed node ends up
                // in the catch below, not silently skipped.
                xdoc.SelectSingleNode("descendant::" + @"bz/dbPath").InnerText = targetPath + @"\mdb\bzData.mdb";
                xdoc.Save(targetPath + @"\drawingSet.xml");
                // The same XmlDocument is reused; Load replaces the drawingSet.xml content, which
                // was already saved.
                xdoc.Load(targetPath + @"\formInfo.xml");
                xdoc.SelectSingleNode("descendant::" + @"tkForm/dbPath").InnerText = targetPath + @"\mdb\dwgTuku.mdb";
                xdoc.SelectSingleNode("descendant::" + @"xcListForm/dbPath").InnerText = targetPath + @"\xcList";
                xdoc.Save(targetPath + @"\formInfo.xml");
                // Failures only show a message and are never rethrown, so the install still
                // completes even when the settings are not written.
                Interaction.MsgBox("安装完成后，请运行\"加载设置\"进行初始设置!", MsgBoxStyle.Information, "系统提示");
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Interaction.MsgBox("设置失败!" + ex.Message, MsgBoxStyle.Exclamation, "系统提示");
                ProjectData.ClearProjectError();
            }
        }

        private void sysInstaller_BeforeInstall(object sender, InstallEventArgs e)
        {
            string targetDir = Context.Parameters["targetDir"];

            //检查AutoCAD是否己安装
            try
            {
                RegistryKey acad409Key = Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\AutoCAD\R18.2\ACAD-A001:409", true);
                RegistryKey acad804Key = Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\AutoCAD\R18.2\ACAD-A001:804", true);
                // The warning shows only when neither key exists.
                if (acad409Key == null && acad804Key == null)
                {
                    Interaction.MsgBox("本机未安AutoCAD2012!安装后将不能正常运行本软件!", MsgBoxStyle.Exclamation, "安装提示");
                }
                acad409Key?.Close();
                acad804Key?.Close();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Interaction.MsgBox(ex.Message, MsgBoxStyle.Exclamation, "系统提示");
                ProjectData.ClearProjectError();
            }
        }

        private void sysInstaller_BeforeUninstall(object sender, InstallEventArgs e)
        {
            string targetDir = Context.Parameters["targetDir"];
            string targetPath;
            targetDir = targetDir.Remove(Strings.Len(targetDir) - 1, 1);
            targetPath = targetDir;
            try
            {
                Interaction.MsgBox("卸载之前请先运行'豪典工具包－加载设置'取消加载!", MsgBoxStyle.Information, "系统提示");
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Interaction.MsgBox("设置失败!" + ex.Message, MsgBoxStyle.Exclamation, "系统提示");
                ProjectData.ClearProjectError();
            }
        }
    }
}
