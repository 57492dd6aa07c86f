/*
 * Tests a program and a web page. The first test runs the assembly holding MessageBox.Show under
 * mono with a temporary HOME, and waits for it to write a text file on that Desktop while it keeps
 * running. Three tests share one response for Default.aspx, fetched through a local FastCGI
 * server, and check its script blocks. The last test calls MsgBox on many Page objects in parallel
 * and reads each page's startup scripts back by reflection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web.UI;
using Xunit;

public class Tests
{
    /// <summary>
    /// env holds name/value pairs in turn, so an odd count throws at env[i + 1]; stdout is
    /// redirected so callers can read it.
    /// </summary>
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
        // This text is longer than the expected one, so the equality only passes if the program
        // replaces the file rather than overwriting its start.
        File.WriteAllText(file, "earlier content, longer than the new");
        var program = Start("mono", typeof(MessageBox.Show).Assembly.Location, "HOME", home, "MONO_IOMAP", "all");
        try
        {
            // Polls up to 100 times at 200 ms, about 20 seconds.
            for (int i = 0; i < 100 && File.ReadAllText(file) != "Testtestsetset"; i++)
                Thread.Sleep(200);
            Assert.Equal("Testtestsetset", File.ReadAllText(file));
            // The finally kills the program whether or not these asserts pass.
            Assert.False(program.HasExited);
        }
        finally { program.Kill(); }
    }

    // Default.aspx as the FastCGI host serves it, requested once for all the web tests.
    static readonly Lazy<string> Served = new Lazy<string>(() =>
    {
        // Port 0 lets the OS pick a free port, which is released so the server can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string socket = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string example = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../example");
        var server = Start("fastcgi-mono-server4", "/applications=/:" + example + " /socket=tcp:" + socket);
        string output = "";
        // Each try is a fresh request; output keeps the last response even if no try got 200 OK.
        for (int i = 0; i < 60 && !output.Contains("200 OK"); i++)
        {
            Thread.Sleep(500);
            output = Start("cgi-fcgi", "-bind -connect " + socket, "REQUEST_METHOD", "GET", "SCRIPT_NAME", "/Default.aspx",
                "SCRIPT_FILENAME", example + "/Default.aspx").StandardOutput.ReadToEnd();
        }
        server.Kill();
        return output;
    });

    [Fact]
    public void AlertBoxRendersEncodedAlertOnlyWithText()
    {
        string alert = "<script language=javascript>var alertIf = 0;if(!alertIf) { alert('It\\u0027s here');alertIf = 1;}</script>";
        Assert.Contains(alert, Served.Value);
        // Equal first and last positions mean the alert block appears exactly once.
        Assert.Equal(Served.Value.IndexOf("alertIf = 0"), Served.Value.LastIndexOf("alertIf = 0"));
    }

    [Fact]
    public void MsgBoxQueuesEncodedAlert()
    {
        Assert.Contains("<script language='javascript'>\nalert('Say \\\"hi\\\"')\n</script>", Served.Value);
    }

    [Fact]
    public void MsgBoxKeepsPagesApartAcrossThreads()
    {
        var pages = Array.ConvertAll(new int[100000], i => new Page());
        Parallel.For(0, pages.Length, i => MessageBox.Show.MsgBox(pages[i], i.ToString()));
        var write = typeof(ClientScriptManager).GetMethod("WriteStartupScriptBlocks", BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < pages.Length; i++)
        {
            var text = new StringWriter();
            write.Invoke(pages[i].ClientScript, new object[] { new HtmlTextWriter(text) });
            // Each page must hold its own index, so no message was queued on another page.
            Assert.Contains("('" + i + "')", text.ToString());
        }
    }

    [Fact]
    public void JavaScriptQueuesScriptAsItStands()
    {
        Assert.Contains("<script language='javascript'>\ndocument.title = 'Shown';\n</script>", Served.Value);
    }
}
