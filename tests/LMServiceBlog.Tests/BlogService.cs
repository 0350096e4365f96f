/*
 * Starts a python3 static file server on a free loopback port and serves a copy of the blogservice
 * folder, with its text files rewritten to name that port. It then points the static
 * WebServicesManager settings at the server and blocks until services/blog.json answers. As an
 * xUnit class fixture, one server is shared by every test in a class, and Dispose ends the
 * process. Pump is also used by the tests to wait for work that finishes on the UI thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using LMWebCreatorKernelRes11;

namespace LMServiceBlog.Tests
{
    // Serves a copy of stubs/blogservice with python3 -m http.server on a free loopback port,
    // and points the web services' address setting at it.
    public sealed class BlogService : IDisposable
    {
        public const string Token = "test-token";
        private readonly Process m_server;
        public readonly string Address;

        public BlogService()
        {
            // Port 0 lets the OS pick a free port. The listener is stopped again only to learn the
            // number, so that python can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "blogservice");
            string root = Host.TempDir();
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // Substring drops the source folder and its separator, giving the file's relative
                // path under the new root.
                string copy = Path.Combine(root, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                if (file.EndsWith(".png"))
                {
                    File.Copy(file, copy);
                }
                else
                {
                    File.WriteAllText(copy, File.ReadAllText(file).Replace("127.0.0.1:8091", "127.0.0.1:" + port));
                }
            }
            this.Address = "http://127.0.0.1:" + port + "/";
            this.m_server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + root)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            });
            // Starting the asynchronous reads keeps the redirected output pipes drained, so the
            // server is not blocked by a full buffer.
            this.m_server.BeginErrorReadLine();
            this.m_server.BeginOutputReadLine();
            // These are static settings, so they stay in force for every later test; that is why
            // the assembly turns off parallel tests.
            WebServicesManager.ServiceAddress = this.Address;
            WebServicesManager.AccessToken = Token;
            // GetRequest gives "" while the server is not yet listening, so this polls until a
            // non-empty body comes back, or times out.
            Pump(() => WebRequestHelper.GetRequest(this.Address + "services/blog.json") != "");
        }

        // Runs the window messages until done() holds (the background workers end on the UI thread).
        public static void Pump(Func<bool> done)
        {
            // Uses a 15-second deadline; past it, a TimeoutException fails the caller rather than
            // hanging.
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException();
                }
                // DoEvents runs the queued window messages, so completions posted to the UI thread
                // can change what done() sees. The sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            this.m_server.Kill();
        }
    }
}
