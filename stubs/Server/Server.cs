// Stand-in for the game's web server, which is not part of this project: it answers the launcher's
// patch, login and sign-up requests on this machine, from a folder of PatchN.zip files and the
// accounts registered while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Ravenous_Online.Stubs
{
    /// <summary>
    /// Answers one request at a time in a single HttpListener loop. The route is the URL path with
    /// the prefix's own path cut off, so with the default prefix "/Launcher/PatchVersion.txt"
    /// becomes "Launcher/PatchVersion.txt". That route reports the highest N among the PatchN.zip
    /// files, or 0 if there are none. Login.php answers "=" plus 32 hex characters, or "#" followed
    /// by an error text. Unknown routes get 404, and when Answer throws, its message is printed and
    /// the response is still closed.
    /// </summary>
    public static class Server
    {
        private static readonly Regex PatchName = new Regex(@"^Patch(\d+)\.zip$");
        private static readonly Dictionary<string, string> Accounts = new Dictionary<string, string>();

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Server PATCH_FOLDER [PREFIX]");
                Environment.Exit(2);
            }

            string PatchFolder = args[0];
            string Prefix = args.Length > 1 ? args[1] : "http://localhost:8080/";
            string BasePath = new Uri(Prefix).AbsolutePath;

            HttpListener Listener = new HttpListener();
            Listener.Prefixes.Add(Prefix);
            Listener.Start();
            Console.WriteLine("Serving " + PatchFolder + " on " + Prefix);

            while (true)
            {
                HttpListenerContext Context = Listener.GetContext();
                string Route = Context.Request.Url.AbsolutePath.Substring(BasePath.Length);
                Console.WriteLine(Context.Request.HttpMethod + " " + Context.Request.Url.PathAndQuery);
                try
                {
                    Answer(Context, Route, PatchFolder);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
                Context.Response.Close();
            }
        }

        private static void Answer(HttpListenerContext Context, string Route, string PatchFolder)
        {
            string Username = Context.Request.QueryString["username"];
            string Password = Context.Request.QueryString["password"];
            string PatchFile = Route.StartsWith("Launcher/Patches/") ? Route.Substring("Launcher/Patches/".Length) : "";

            if (Route == "Launcher/PatchVersion.txt")
            {
                int Newest = 0;
                foreach (string File in Directory.GetFiles(PatchFolder, "Patch*.zip"))
                {
                    Match M = PatchName.Match(Path.GetFileName(File));
                    if (M.Success)
                        Newest = Math.Max(Newest, int.Parse(M.Groups[1].Value));
                }
                Send(Context, Newest.ToString(), "text/plain");
            }
            else if (PatchName.IsMatch(PatchFile) && File.Exists(Path.Combine(PatchFolder, PatchFile)))
            {
                Send(Context, File.ReadAllBytes(Path.Combine(PatchFolder, PatchFile)), "application/zip");
            }
            else if (Route == "Register.php")
            {
                if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
                    Send(Context, "<html><body><form action=\"Register.php\" method=\"get\">"
                        + "Username <input name=\"username\"> Password <input name=\"password\" type=\"password\">"
                        + " <input type=\"submit\" value=\"Sign up\"></form></body></html>", "text/html");
                else if (Accounts.TryAdd(Username, Password))
                    Send(Context, "Account " + WebUtility.HtmlEncode(Username) + " registered.", "text/html");
                else
                    Send(Context, "Account " + WebUtility.HtmlEncode(Username) + " is already taken.", "text/html");
            }
            else if (Route == "Launcher/Login.php")
            {
                string Known;
                if (!string.IsNullOrEmpty(Username) && Accounts.TryGetValue(Username, out Known) && Known == Password)
                    Send(Context, "=" + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), "text/plain");
                else
                    Send(Context, "#Wrong username or password", "text/plain");
            }
            else
            {
                Context.Response.StatusCode = 404;
            }
        }

        private static void Send(HttpListenerContext Context, string Text, string ContentType)
        {
            Send(Context, Encoding.UTF8.GetBytes(Text), ContentType + "; charset=utf-8");
        }

        private static void Send(HttpListenerContext Context, byte[] Data, string ContentType)
        {
            Context.Response.ContentType = ContentType;
            Context.Response.ContentLength64 = Data.Length;
            Context.Response.OutputStream.Write(Data, 0, Data.Length);
        }
    }
}
