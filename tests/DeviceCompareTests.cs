/*
 * Drives a shown MainForm through its buttons and reads the results from its controls, found by
 * their designer names, and from the files beside the test binary. The constructor and Dispose
 * both call ResetAll, so each test starts and ends without the device list, delay file or log
 * folder. The tests share these files, and one collection per assembly runs them one at a time.
 * Wait pumps the message loop so the form's timer can fire.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeviceCompare;
using Xunit;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly)]

public class DeviceCompareTests : IDisposable
{
    /// <summary>
    /// These are the same paths MainForm uses, because Application.StartupPath is the same in this
    /// process.
    /// </summary>
    static readonly string DeviceList = Path.Combine(Application.StartupPath, "DeviceList.txt");
    static readonly string DelayTime = Path.Combine(Application.StartupPath, "DelayTime.txt");
    MainForm form;

    public DeviceCompareTests()
    {
        MainForm.ResetAll();
    }

    public void Dispose()
    {
        if (form != null)
            form.Close();
        MainForm.ResetAll();
    }

    T Find<T>(string name) where T : Control
    {
        // The lookup uses the Name set in the designer; a control of the wrong type makes the cast
        // throw.
        return (T)form.Controls[name];
    }

    void Open()
    {
        form = new MainForm();
        form.Show();
    }

    string Log
    {
        get { return Find<TextBox>("txtLog").Text; }
    }

    void Click(string name)
    {
        Find<Button>(name).PerformClick();
    }

    void Wait(int ms)
    {
        for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(20))
            Application.DoEvents();
    }

    [Fact]
    public void SyncThenStartPasses()
    {
        Open();
        Click("btnSync");
        // With DelayTime.txt deleted, the delay is 0, so the compare finishes inside this click.
        Click("btnStart");

        var shown = Find<ListBox>("lstDevices").Items.Cast<string>().ToArray();
        Assert.NotEmpty(shown);
        Assert.Equal(shown, File.ReadAllLines(DeviceList));
        Assert.Contains("Sync: " + shown.Length + " devices", Log);
        Assert.Contains("Compare PASS", Log);
    }

    [Fact]
    public void ChangedDevicesFail()
    {
        Open();
        Click("btnSync");
        var saved = File.ReadAllLines(DeviceList);
        // Dropping the first saved ID and adding a made-up one should produce one Missing line and
        // one New line.
        File.WriteAllLines(DeviceList, saved.Skip(1).Concat(new[] { @"MADE\UP" }));
        Click("btnStart");

        Assert.Contains(@"Missing: MADE\UP", Log);
        Assert.Contains("New: " + saved[0], Log);
        Assert.Contains("Compare FAIL", Log);
        Assert.DoesNotContain("Compare PASS", Log);
    }

    [Fact]
    public void StartWithoutSyncDoesNotCompare()
    {
        Open();
        Click("btnStart");

        Assert.Contains("run SYNC first", Log);
        // The check is case-sensitive, so it rules out any PASS or FAIL result but not the
        // lowercase "compare" in other Start messages.
        Assert.DoesNotContain("Compare", Log);
    }

    [Fact]
    public void StartWaitsForTheDelayAndStopCancels()
    {
        Open();
        Click("btnSync");
        // A one-second delay means nothing has happened after 300 ms, and the result is in after
        // 1800 ms in total.
        Find<NumericUpDown>("numDelay").Value = 1;
        Click("btnStart");
        Wait(300);
        Assert.DoesNotContain("Compare PASS", Log);
        Wait(1500);
        Assert.Contains("Compare PASS", Log);

        Click("btnStart");
        Click("btnStop");
        Wait(1500);
        // Stopping right after starting must leave exactly the one PASS line from the first run.
        Assert.Single(Log.Split('\n'), line => line.Contains("Compare PASS"));
    }

    [Fact]
    public void ScanShowsDevices()
    {
        Open();
        // The list is cleared first, so the count can only come from Scan.
        Find<ListBox>("lstDevices").Items.Clear();
        Click("btnScan");

        int count = Find<ListBox>("lstDevices").Items.Count;
        Assert.True(count > 0);
        Assert.Contains("Scan: " + count + " devices", Log);
    }

    [Fact]
    public void ResetClearsFilesAndDelay()
    {
        File.WriteAllText(DelayTime, "30");
        Open();
        // Shows that the constructor loaded DelayTime.txt, so the reset back to 0 can be seen.
        Assert.Equal(30, Find<NumericUpDown>("numDelay").Value);
        Click("btnSync");
        Click("btnReset");

        Assert.False(File.Exists(DeviceList));
        Assert.False(File.Exists(DelayTime));
        Assert.Equal(0, Find<NumericUpDown>("numDelay").Value);
        Assert.DoesNotContain("Sync:", Log);
    }

    [Fact]
    public void ResetArgumentRemovesFilesWithoutWindow()
    {
        File.WriteAllText(DeviceList, "X");
        File.WriteAllText(DelayTime, "5");
        // Runs the program's entry point with a RESET argument and checks only that both files are
        // gone.
        typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "RESET" } });

        Assert.False(File.Exists(DeviceList));
        Assert.False(File.Exists(DelayTime));
    }
}
