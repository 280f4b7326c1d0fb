/*
 * Runs the sample's Main twice in this process with Console output captured. A stubs folder is
 * placed first on a colon-separated PATH, so schtasks and shutdown resolve there, and the test
 * expects the task record in schtasks.txt under the folder set as TMPDIR. TMPDIR, PATH and the
 * working directory are restored in finally blocks. Other tests cover CMDHelper's handling of
 * missing programs and large error output, and FileHelper's folder creation and deletion of a
 * missing file.
 */
using System;
using System.IO;
using System.Threading;
using RebootAutoRunSample.Helper;
using Xunit;

public class RebootAutoRunSampleTests
{
    static string NewFolder()
    {
        // The "N" format gives 32 hex digits without hyphens, so each call gets a new, unique
        // folder.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    static string RunMain()
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            typeof(FileHelper).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        }
        finally
        {
            // Console.Out is restored even when Main throws, which Invoke reports as a
            // TargetInvocationException.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void FirstRunSchedulesAndRestartsSecondRunCleansUp()
    {
        string folder = NewFolder();
        string tmp = Environment.GetEnvironmentVariable("TMPDIR");
        string path = Environment.GetEnvironmentVariable("PATH");
        string cwd = Environment.CurrentDirectory;
        // stubs/ first, so that no real shutdown is ever called.
        Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs")) + ":" + path);
        Environment.SetEnvironmentVariable("TMPDIR", folder);
        Environment.CurrentDirectory = folder;
        try
        {
            // Computes the folder the same way Main does, so the batch file path matches the one
            // Main uses.
            string programFolder = CommonHelper.Instance.GetExecutePath();
            string batchFile = Path.Combine(programFolder, "RebootAutoRun.bat");
            string tasks = Path.Combine(folder, "schtasks.txt");

            string first = RunMain();
            Assert.Contains("cd /d \"" + programFolder + "\"", File.ReadAllText(batchFile));
            Assert.StartsWith("RebootAutoRunSample\t", File.ReadAllText(tasks));
            Assert.Contains(batchFile, File.ReadAllText(tasks));
            Assert.Contains("A restart in 5 seconds", first);

            // The batch file left by the first run makes this run take the clean-up path: delete
            // the task, then the file.
            string second = RunMain();
            Assert.False(File.Exists(batchFile));
            Assert.Equal("", File.ReadAllText(tasks));
            Assert.Contains("SUCCESS", second);
            Assert.Contains("Auto run after the restart is done.", second);
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
            Environment.SetEnvironmentVariable("TMPDIR", tmp);
            Environment.SetEnvironmentVariable("PATH", path);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void ExecuteOfMissingProgramSetsErrorMessageAndLongErrorOutputDoesNotHang()
    {
        Assert.Equal("", CMDHelper.Instance.Execute("no-such-program-here"));
        Assert.NotEqual("", CMDHelper.Instance.ErrorMessage);

        string output = null;
        // This writes 1,000,000 bytes to stderr before printing "done". It runs as a background
        // thread joined for up to 30 seconds, so a hang fails the test instead of blocking the
        // process.
        var run = new Thread(() => output = CMDHelper.Instance.Execute("sh", "-c \"head -c 1000000 /dev/zero >&2; echo done\"")) { IsBackground = true };
        run.Start();
        Assert.True(run.Join(30000));
        Assert.Equal("done\n", output);
    }

    [Fact]
    public void CreateFileMakesFolderAndDeleteOfMissingFileSucceeds()
    {
        string folder = NewFolder();
        // The "new" folder does not exist yet, so CreateFile has to create it.
        string file = Path.Combine(folder, "new", "a.txt");
        string cwd = Environment.CurrentDirectory;

        Assert.True(FileHelper.Instance.CreateFile(file, "text"));
        Assert.Equal("text", File.ReadAllText(file));
        Environment.CurrentDirectory = folder;
        // A bare file name has no directory part and resolves against the working directory set
        // just above.
        bool bare = FileHelper.Instance.CreateFile("b.txt", "bare");
        Environment.CurrentDirectory = cwd;
        Assert.True(bare, FileHelper.Instance.ErrorMessage);
        Assert.Equal("bare", File.ReadAllText(Path.Combine(folder, "b.txt")));
        // Deleting a file that was never there must still report success.
        Assert.True(FileHelper.Instance.DeleteFile(Path.Combine(folder, "missing.txt")));
        Directory.Delete(folder, true);
    }
}
