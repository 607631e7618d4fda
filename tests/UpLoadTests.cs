/*
 * Drives the UpLoad form through its static URL and program-name settings, then checks the results
 * on disk and in the form. A download that succeeds must close the form, save the served bytes and
 * start the saved program, which writes a log. A download that fails must leave the form open,
 * show 下载失败 in rtxtText and keep the old file. Loading the form must end a running process with
 * the configured name.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Update.Tests
{
    public class UpLoadTests
    {
        [Fact]
        public void DownloadsTheUpdateClosesAndStartsIt()
        {
            byte[] served = File.ReadAllBytes("ND_ZGMES_CS.exe");
            // Binding to port 0 lets the system pick a free port, and the listener is stopped at
            // once so that HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Serves exactly one request on a background thread, which cannot keep the test
            // process alive.
            new Thread(() =>
            {
                HttpListenerContext context = server.GetContext();
                context.Response.OutputStream.Write(served, 0, served.Length);
                context.Response.Close();
            }) { IsBackground = true }.Start();
            // Old results are deleted first, so the existence checks below can pass only from this
            // run.
            File.Delete("Downloaded.exe");
            File.Delete("Downloaded.exe.log");
            UpLoad.strUrl = "http://127.0.0.1:" + port + "/ND_ZGMES_CS.exe";
            UpLoad.strExeName = "Downloaded";

            UpLoad form = new UpLoad();
            form.Show();
            ((Button)form.Controls.Find("button1", false)[0]).PerformClick();
            Stopwatch watch = Stopwatch.StartNew();
            // No Application.Run loop is running here, so DoEvents pumps the form's messages until
            // the form is disposed or 30 seconds pass.
            while (!form.IsDisposed && watch.Elapsed.TotalSeconds < 30)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            // The started program runs separately, so its log can appear after the form closes;
            // this waits until 60 seconds after the click.
            while (!File.Exists("Downloaded.exe.log") && watch.Elapsed.TotalSeconds < 60)
            {
                Thread.Sleep(100);
            }
            server.Stop();

            Assert.True(form.IsDisposed);
            Assert.Equal(served, File.ReadAllBytes("Downloaded.exe"));
            Assert.Contains("ND_ZGMES_CS 2.0.0.0", File.ReadAllText("Downloaded.exe.log"));
        }

        [Fact]
        public void KeepsTheOldProgramAndShowsTheFailureWhenTheDownloadFails()
        {
            File.Copy("ND_ZGMES_CS.exe", "Kept.exe", true);
            // Port 1 on loopback normally has no listener, so the download fails.
            UpLoad.strUrl = "http://127.0.0.1:1/ND_ZGMES_CS.exe";
            UpLoad.strExeName = "Kept";

            using (UpLoad form = new UpLoad())
            {
                form.Show();
                Button button = (Button)form.Controls.Find("button1", false)[0];
                button.PerformClick();
                Stopwatch watch = Stopwatch.StartNew();
                while (!button.Enabled && !form.IsDisposed && watch.Elapsed.TotalSeconds < 30)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }

                Assert.False(form.IsDisposed);
                Assert.Contains("下载失败", form.Controls.Find("rtxtText", false)[0].Text);
                Assert.Equal(File.ReadAllBytes("ND_ZGMES_CS.exe"), File.ReadAllBytes("Kept.exe"));
            }
        }

        [Fact]
        public void LoadEndsTheRunningProgram()
        {
            string sleep = Path.Combine(Path.GetTempPath(), "UpdTestSleep");
            File.Copy("/bin/sleep", sleep, true);
            Process running = Process.Start(sleep, "5");
            UpLoad.strUrl = "http://127.0.0.1:1/ND_ZGMES_CS.exe";
            UpLoad.strExeName = "UpdTestSleep";

            using (UpLoad form = new UpLoad())
            {
                form.Show();
                // This is checked right after Show, so the process must be ended while the form
                // loads.
                Assert.True(running.HasExited);
                Assert.NotEqual(0, running.ExitCode);
            }
        }
    }
}
