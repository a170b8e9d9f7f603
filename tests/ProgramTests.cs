/*
 * Tests Program's private static members through reflection. Each detection call rebuilds a
 * SimConnect folder under the test base directory with the given version subfolders, then checks
 * the chosen path and the IsMSFS2024 flag it leaves behind. A renamed copy of /bin/sleep poses as
 * a simulator process, which changes detection and lets the stub client connect.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using FsTracker_Desktop;
using Xunit;

public class ProgramTests
{
    static readonly string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimConnect");

    static object Call(string name, params object[] args)
    {
        return typeof(Program).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
    }

    static string Detect(params string[] folders)
    {
        // Folders from an earlier call are removed so only the listed versions exist.
        if (Directory.Exists(Dir))
            Directory.Delete(Dir, true);
        foreach (string folder in folders)
            Directory.CreateDirectory(Path.Combine(Dir, folder));
        return (string)Call("DetectSimConnectPath");
    }

    // Process.GetProcessesByName sees a copy of sleep under that name.
    static string WhileRunning(string name, Func<string> run)
    {
        string exe = Path.Combine(Path.GetTempPath(), name);
        // Needs a Unix host, since the fake process is a copy of /bin/sleep.
        File.Copy("/bin/sleep", exe, true);
        Process sim = Process.Start(exe, "60");
        try
        {
            return run();
        }
        finally
        {
            // Killed in finally so a failing assertion leaves no stray process named like the
            // simulator.
            sim.Kill();
        }
    }

    [Fact]
    public void VersionRules()
    {
        string path2020 = Path.Combine(Dir, "2020");
        Assert.Equal(path2020, Detect("2020"));
        Assert.False(Program.IsMSFS2024);
        Assert.Equal(Path.Combine(Dir, "2024"), Detect("2020", "2024"));
        Assert.True(Program.IsMSFS2024);
        Assert.Equal(Dir, Detect());
        Assert.True(Program.IsMSFS2024);
        Assert.Equal(path2020, WhileRunning("FlightSimulator", () => Detect("2020", "2024")));
    }

    [Fact]
    public void ResolveSimConnectLoadsFromChosenFolder()
    {
        string dll = "Microsoft.FlightSimulator.SimConnect.dll";
        string path = Detect("2020");
        // ResolveSimConnect looks up the DLL in this field, so it is set directly rather than
        // through Main.
        typeof(Program).GetField("simConnectPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, path);
        Func<string, object> resolve = name => Call("ResolveSimConnect", null, new ResolveEventArgs(name));
        // Null while the chosen folder has no copy of the DLL.
        Assert.Null(resolve(dll));
        File.Copy(dll, Path.Combine(path, dll));
        Assert.NotNull(resolve(dll));
        // Names other than the SimConnect assembly are not resolved.
        Assert.Null(resolve("Other"));
    }

    [Fact]
    public void WindowShowsVersionAndConnection()
    {
        Detect("2020");
        Form1 form = new Form1();
        Assert.Equal("MSFS 2020", form.Text);
        Assert.Equal("Simulator not running", form.Controls[0].Text);
        // The stub connects once a process named FlightSimulator2024 is running.
        Assert.Equal("Connected", WhileRunning("FlightSimulator2024", () => new Form1().Controls[0].Text));
    }
}
