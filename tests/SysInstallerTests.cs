using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;

// The message boxes block until closed, so all tests that raise steps stay in this one class.
public class SysInstallerTests
{
    const string AcadKey = @"Software\Autodesk\AutoCAD\R18.2\ACAD-A001:";

    // Raises one step of a new sysINI.sysInstaller as the Windows Installer would, and returns
    // the title and prompt of each box it showed; each box is closed as soon as it is seen.
    static List<string[]> Raise(string step, string targetDir)
    {
        var installer = new sysINI.sysInstaller { Context = new InstallContext() };
        installer.Context.Parameters["targetDir"] = targetDir;
        var boxes = new List<string[]>();
        // The box is modal, but its message loop still pumps this UI timer, so Tick runs while the
        // step is blocked and closes the box every 100 ms.
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                // OpenForms is copied first because Close removes forms from it during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Every open form is read as a message box with a private msgbox_text field
                    // holding the prompt; its Text is the title.
                    var prompt = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    boxes.Add(new[] { box.Text, (string)prompt.GetValue(box) });
                    box.Close();
                }
            };
            timer.Start();
            // The step methods are protected on Installer, so they are reached by reflection; the
            // call still runs the sysInstaller override, with an empty saved state.
            typeof(Installer).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(installer, new object[] { new Hashtable() });
        }
        return boxes;
    }

    static string NewFolder(params string[] shippedFiles)
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        foreach (string file in shippedFiles)
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
        return folder;
    }

    static string DbPath(string file, string node)
    {
        var xdoc = new XmlDocument();
        xdoc.Load(file);
        return xdoc.SelectSingleNode("descendant::" + node + "/dbPath").InnerText;
    }

    [Fact]
    public void BeforeInstall_WarnsOnlyWhenAutoCad2012IsMissing()
    {
        // Both keys are removed and missing ones are ignored, so the warning case starts with
        // neither present.
        Registry.CurrentUser.DeleteSubKeyTree(AcadKey + "409", false);
        Registry.CurrentUser.DeleteSubKeyTree(AcadKey + "804", false);
        var boxes = Raise("OnBeforeInstall", "/tmp/");
        Assert.Single(boxes);
        Assert.Equal("安装提示", boxes[0][0]);
        Assert.Contains("未安AutoCAD2012", boxes[0][1]);

        // One key alone is enough to suppress the warning.
        Registry.CurrentUser.CreateSubKey(AcadKey + "804").Close();
        try
        {
            Assert.Empty(Raise("OnBeforeInstall", "/tmp/"));
        }
        finally
        {
            Registry.CurrentUser.DeleteSubKeyTree(AcadKey + "804", false);
        }
    }

    [Fact]
    public void BeforeUninstall_RemindsToCancelLoading()
    {
        var boxes = Raise("OnBeforeUninstall", "/tmp/");
        Assert.Single(boxes);
        Assert.Equal("系统提示", boxes[0][0]);
        Assert.StartsWith("卸载之前", boxes[0][1]);
    }

    [Fact]
    public void AfterInstall_WritesInstallRelativePaths()
    {
        string folder = NewFolder("drawingSet.xml", "formInfo.xml");
        // The expected paths show the trailing "/" is dropped and a backslash joins the subfolder.
        var boxes = Raise("OnAfterInstall", folder + "/");
        Assert.Equal(folder + @"\mdb\bzData.mdb", DbPath(Path.Combine(folder, "drawingSet.xml"), "bz"));
        Assert.Equal(folder + @"\mdb\dwgTuku.mdb", DbPath(Path.Combine(folder, "formInfo.xml"), "tkForm"));
        Assert.Equal(folder + @"\xcList", DbPath(Path.Combine(folder, "formInfo.xml"), "xcListForm"));
        Assert.Single(boxes);
        Assert.Equal("系统提示", boxes[0][0]);
        Assert.StartsWith("安装完成后", boxes[0][1]);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void AfterInstall_WithoutFormInfo_ShowsFailureAfterSavingDrawingSet()
    {
        string folder = NewFolder("drawingSet.xml");
        var boxes = Raise("OnAfterInstall", folder + "/");
        Assert.Single(boxes);
        Assert.StartsWith("设置失败!", boxes[0][1]);
        // drawingSet.xml is still saved even though formInfo.xml is missing.
        Assert.Equal(folder + @"\mdb\bzData.mdb", DbPath(Path.Combine(folder, "drawingSet.xml"), "bz"));
        Directory.Delete(folder, true);
    }
}
