using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class Tests
{
    static Process Start(string file, string args, params string[] env)
    {
        var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
        for (int i = 0; i < env.Length; i += 2)
            info.EnvironmentVariables[env[i]] = env[i + 1];
        return Process.Start(info);
    }

    [Fact]
    public void ProgramWritesTextAndShowsBox()
    {
        string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string file = Path.Combine(home, "Desktop", "Text.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "earlier content, longer than the new");
        var program = Start("mono", typeof(MessageBox.Show).Assembly.Location, "HOME", home, "MONO_IOMAP", "all");
        try
        {
            for (int i = 0; i < 100 && File.ReadAllText(file) != "Testtestsetset"; i++)
                Thread.Sleep(200);
            Assert.Equal("Testtestsetset", File.ReadAllText(file));
            Assert.False(program.HasExited);
        }
        finally { program.Kill(); }
    }
}
