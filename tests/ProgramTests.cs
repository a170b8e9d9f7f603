using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using FsTracker_Desktop;
using Xunit;

// One class: the tests share Program's static state and the SimConnect folder.
public class ProgramTests
{
    static readonly string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimConnect");

    static string Detect(params string[] folders)
    {
        if (Directory.Exists(Dir))
            Directory.Delete(Dir, true);
        foreach (string folder in folders)
            Directory.CreateDirectory(Path.Combine(Dir, folder));
        return (string)typeof(Program).GetMethod("DetectSimConnectPath", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    }

    // Process.GetProcessesByName sees a copy of sleep started under the simulator's name.
    static Process Simulator(string name)
    {
        string exe = Path.Combine(Path.GetTempPath(), name);
        File.Copy("/bin/sleep", exe, true);
        return Process.Start(exe, "60");
    }

    [Fact]
    public void VersionRules()
    {
        Assert.Equal(Path.Combine(Dir, "2020"), Detect("2020"));
        Assert.False(Program.IsMSFS2024);
        Assert.Equal(Path.Combine(Dir, "2024"), Detect("2020", "2024"));
        Assert.True(Program.IsMSFS2024);
        Assert.Equal(Dir, Detect());
        Assert.True(Program.IsMSFS2024);
        Process sim = Simulator("FlightSimulator");
        try
        {
            Assert.Equal(Path.Combine(Dir, "2020"), Detect("2020", "2024"));
        }
        finally
        {
            sim.Kill();
        }
    }

    [Fact]
    public void WindowShowsChosenVersion()
    {
        Detect("2020");
        Assert.Equal("MSFS 2020", new Form1().Text);
    }
}
