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

    // Default.aspx as the FastCGI host serves it, requested once for all the web tests.
    static readonly Lazy<string> Page = new Lazy<string>(() =>
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
        listener.Stop();
        string example = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../example");
        var server = Start("fastcgi-mono-server4", "/applications=/:" + example + " /socket=tcp:127.0.0.1:" + port);
        try
        {
            for (int i = 0; ; i++)
            {
                var request = Start("cgi-fcgi", "-bind -connect 127.0.0.1:" + port, "REQUEST_METHOD", "GET",
                    "SCRIPT_NAME", "/Default.aspx", "SCRIPT_FILENAME", example + "/Default.aspx");
                string output = request.StandardOutput.ReadToEnd();
                if (output.Contains("200 OK") || i == 60)
                    return output;
                Thread.Sleep(500);
            }
        }
        finally { server.Kill(); }
    });

    [Fact]
    public void AlertBoxRendersEncodedAlertOnlyWithText()
    {
        string alert = "<script language=javascript>var alertIf = 0;if(!alertIf) { alert('It\\u0027s here');alertIf = 1;}</script>";
        Assert.Contains(alert, Page.Value);
        Assert.Equal(Page.Value.IndexOf("alertIf = 0"), Page.Value.LastIndexOf("alertIf = 0"));
        Assert.DoesNotContain("<span", Page.Value);
    }

    [Fact]
    public void MsgBoxQueuesEncodedAlert()
    {
        Assert.Contains("<script language='javascript'>\nalert('Say \\\"hi\\\"')\n</script>", Page.Value);
    }

    [Fact]
    public void MsgBoxKeepsPagesApartAcrossThreads()
    {
        var pages = Array.ConvertAll(new int[100000], i => new System.Web.UI.Page());
        Parallel.For(0, pages.Length, i => MessageBox.Show.MsgBox(pages[i], i.ToString()));
        var write = typeof(ClientScriptManager).GetMethod("WriteStartupScriptBlocks", BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < pages.Length; i++)
        {
            var text = new StringWriter();
            write.Invoke(pages[i].ClientScript, new object[] { new HtmlTextWriter(text) });
            Assert.Contains("('" + i + "')", text.ToString());
        }
    }

    [Fact]
    public void JavaScriptQueuesScriptAsItStands()
    {
        Assert.Contains("<script language='javascript'>\ndocument.title = 'Shown';\n</script>", Page.Value);
    }
}
