// Stand-in for the Normalize admin web service: serves the calls of the wizard under
// /soldera-admin/ on loopback, from a data file of settings and accounts. The licence call is a
// licence server that always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace NormalizeService
{
    /// <summary>
    /// The web service on http://127.0.0.1:PORT/soldera-admin/ (and localhost, also loopback).
    /// </summary>
    public class NormalizeServiceHost
    {
        private const string Root = "/soldera-admin/";
        private const string SessionCookie = "NormalizeSession";
        private const string DefaultDataFile = "NormalizeService.data.xml";

        private readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
        private readonly HashSet<string> sessions = new HashSet<string>();
        private HttpListener listener;
        private string authenticationType;
        private string settings;

        /// <summary>
        /// Reads the data file (null: the one beside this program) and serves on the port.
        /// </summary>
        public void Start(int port, string dataFile)
        {
            XmlDocument data = new XmlDocument();
            data.Load(dataFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultDataFile));
            authenticationType = data.SelectSingleNode("/NormalizeService/AuthenticationType").InnerText;
            settings = data.SelectSingleNode("/NormalizeService/Settings/*").OuterXml;
            foreach (XmlElement account in data.SelectNodes("/NormalizeService/Accounts/Account"))
                accounts[account.GetAttribute("User")] = account.GetAttribute("Password");

            listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                Answer(context.Request, context.Response);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            finally
            {
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            if (Is(path, "login.aspx") && request.HttpMethod == "POST")
            {
                Dictionary<string, string> form = ReadForm(request);
                string user, password;
                form.TryGetValue("UserName", out user);
                form.TryGetValue("Password", out password);
                if (!IsAccount(user, password))
                {
                    Write(response, 401, "Login failed");
                    return;
                }
                string session = Guid.NewGuid().ToString("N");
                lock (sessions)
                    sessions.Add(session);
                response.SetCookie(new Cookie(SessionCookie, session, "/soldera-admin"));
                Write(response, 200, "OK");
            }
            else if (Is(path, "Services/AdminConsoleService.asmx/GetAuthenticationConfig"))
            {
                Write(response, 200, Wrap(authenticationType));
            }
            else if (Is(path, "Services/UserRightService.asmx/GetAnalyzeSettings"))
            {
                if (IsAuthorized(request))
                {
                    Write(response, 200, Wrap(settings));
                    return;
                }
                response.AddHeader("WWW-Authenticate", "Basic realm=\"Normalize\"");
                Write(response, 401, "Unauthorized");
            }
            else if (Is(path, "Services/UserRightService.asmx/GetLicenseInfo"))
            {
                Write(response, 403, Wrap("Error: licence refused"));
            }
            else
            {
                Write(response, 404, "Not found");
            }
        }

        private static bool Is(string path, string page)
        {
            return string.Equals(path, Root + page, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsAccount(string user, string password)
        {
            string known;
            return user != null && accounts.TryGetValue(user, out known) && known == password;
        }

        /// <summary>
        /// A caller with a session cookie of a login, or with valid HTTP Basic credentials.
        /// </summary>
        private bool IsAuthorized(HttpListenerRequest request)
        {
            Cookie cookie = request.Cookies[SessionCookie];
            if (cookie != null)
            {
                lock (sessions)
                {
                    if (sessions.Contains(cookie.Value))
                        return true;
                }
            }
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return false;
            string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            int colon = pair.IndexOf(':');
            return colon > 0 && IsAccount(pair.Substring(0, colon), pair.Substring(colon + 1));
        }

        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                foreach (string field in reader.ReadToEnd().Split('&'))
                {
                    string[] parts = field.Split(new[] { '=' }, 2);
                    if (parts.Length == 2)
                        form[Unescape(parts[0])] = Unescape(parts[1]);
                }
            }
            return form;
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        /// <summary>
        /// The text as the answer of an .asmx method: an XML-escaped string element.
        /// </summary>
        private static string Wrap(string text)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<string xmlns=\"http://tempuri.org/\">" + SecurityElement.Escape(text) + "</string>";
        }

        private static void Write(HttpListenerResponse response, int status, string body)
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(body);
            response.StatusCode = status;
            response.ContentType = body.StartsWith("<") ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
