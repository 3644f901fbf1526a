/*
 * Checks ProcessHelper's owner lookup and its name-based kill on real processes. The kill test
 * copies the system's sleep program under unique names into a temp folder, so only processes
 * started here carry those names.
 */
using System;
using System.Diagnostics;
using System.IO;
using Gallevio.Base.Util;
using Xunit;

public class ProcessHelperTests
{
    [Fact]
    public void GetUserByProcessID_GivesOwnerOrEmpty()
    {
        Assert.Equal(Environment.UserName, ProcessHelper.GetUserByProcessID(Process.GetCurrentProcess().Id));
        // An id with no process gives an empty string rather than throwing.
        Assert.Equal("", ProcessHelper.GetUserByProcessID(int.MaxValue));
    }

    [Fact]
    public void KillAllProcess_EndsOwnProcessesOfThatNameOnly()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The random name keeps other processes on the machine from matching; the second name
        // extends it by one character to show that the whole name must match, not a prefix.
        string name = "gv" + Guid.NewGuid().ToString("N").Substring(0, 10);
        Func<string, Process> start = n =>
        {
            string path = Path.Combine(dir, n);
            if (!File.Exists(path))
            {
                File.Copy("/bin/sleep", path);
            }
            // Each copy sleeps for 60 seconds, long enough to outlive the test.
            return Process.Start(path, "60");
        };
        Process a = start(name), b = start(name), other = start(name + "x");
        try
        {
            ProcessHelper.KillAllProcess(name);
            // Both processes with the name must end within five seconds, while the one with the
            // longer name must still be running after half a second.
            Assert.True(a.WaitForExit(5000) && b.WaitForExit(5000));
            Assert.False(other.WaitForExit(500));
        }
        finally
        {
            // Any process still running is killed and the folder removed even when an assertion
            // failed.
            foreach (Process p in new[] { a, b, other })
            {
                if (!p.HasExited)
                {
                    p.Kill();
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
