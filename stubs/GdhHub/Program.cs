// Stand-in for the GDH data hub web app, which is not available here.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace GdhHub
{
    /// <summary>
    /// Minimal HTTP server that imitates the GDH data hub submit endpoint.
    /// </summary>
    internal static class Program
    {
        #region Entry point

        /// <summary>
        /// Listens on http://127.0.0.1:&lt;args[0]&gt;/ until the process is killed.
        /// </summary>
        private static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("GdhHub listening on http://127.0.0.1:" + port + "/");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                int status = Handle(context);
                Console.WriteLine(context.Request.RawUrl + " -> " + status);
            }
        }

        #endregion

        #region Request handling

        /// <summary>
        /// Answers one request (the zip's entries, or 404) and returns the status code sent.
        /// </summary>
        private static int Handle(HttpListenerContext context)
        {
            string filePath = context.Request.QueryString["file_path"];
            string found = null;
            if (!string.IsNullOrEmpty(filePath))
            {
                string alt = filePath.Replace('\\', '/');
                found = File.Exists(filePath) ? filePath : File.Exists(alt) ? alt : null;
            }

            int status = 404;
            StringBuilder body = new StringBuilder();
            if (found == null)
            {
                body.AppendLine("Not found: " + (filePath ?? "(no file_path)"));
            }
            else
            {
                using (ZipArchive zip = ZipFile.OpenRead(found))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        body.AppendLine(entry.FullName);
                    }
                }
                status = 200;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
            return status;
        }

        #endregion
    }
}
