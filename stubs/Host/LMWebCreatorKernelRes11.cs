// Stand-in for the host's LMWebCreatorKernelRes11 library: its client of the maker's web services, and plain
// versions of its controls and of the host's own option, action and position tabs.
// The service's address and the access token are settings (LM_WEBSERVICES_URL, LM_WEBSERVICES_TOKEN);
// sign-in itself is not rebuilt.
using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using LMHypKernelWrp11;
using Newtonsoft.Json;

namespace LMWebCreatorKernelRes11
{
    public class WebServiceRoutes
    {
        public string list;
        public string edit;
    }

    public class WebServiceJson
    {
        public WebServiceRoutes route;
    }

    public class WebServicesManager
    {
        public static string ServiceAddress = Environment.GetEnvironmentVariable("LM_WEBSERVICES_URL") ?? "http://127.0.0.1:8091/";
        public static string AccessToken = Environment.GetEnvironmentVariable("LM_WEBSERVICES_TOKEN");

        protected CLMKernel m_kernel;
        public string serviceName;
        public WebServiceJson serviceJson;

        public WebServicesManager(ref CLMKernel kernel)
        {
            this.m_kernel = kernel;
        }

        // The service's description (its routes), or null when the service does not answer.
        public WebServiceJson GetService(string name)
        {
            string response = WebRequestHelper.GetRequest(ServiceAddress.TrimEnd('/') + "/services/" + name + ".json");
            return string.IsNullOrEmpty(response) ? null : JsonConvert.DeserializeObject<WebServiceJson>(response);
        }

        public bool CheckAccessToken()
        {
            return !string.IsNullOrEmpty(AccessToken);
        }

        public string GetPageLanguage()
        {
            return this.m_kernel.PageLanguage;
        }

        public string InjectAccessToken(string url)
        {
            return Inject(url, "access_token", AccessToken);
        }

        public string InjectPageLanguage(string url)
        {
            return Inject(url, "pageLang", this.GetPageLanguage());
        }

        public string InjectLocale(string url)
        {
            this.m_kernel.GetAppliactionLanguage(out string locale);
            return Inject(url, "locale", locale);
        }

        // Fills the address's {name} place, or else adds name=value to its query.
        private static string Inject(string url, string name, string value)
        {
            value = Uri.EscapeDataString(value ?? "");
            if (url.Contains("{" + name + "}"))
            {
                return url.Replace("{" + name + "}", value);
            }
            return url + (url.Contains("?") ? "&" : "?") + name + "=" + value;
        }
    }

    public static class WebRequestHelper
    {
        // An HTTP GET; the body as a string, or "" when the request fails.
        public static string GetRequest(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    return client.DownloadString(url);
                }
            }
            catch (WebException)
            {
                return "";
            }
        }
    }

    public class UCManageNameAndAlt : UserControl
    {
        private readonly Label m_label = new Label() { Dock = DockStyle.Fill };

        public UCManageNameAndAlt()
        {
            this.Controls.Add(this.m_label);
        }

        public void Init(CLMKernel kernel, CLMObject objwrp, string name)
        {
            this.m_label.Text = name + ": " + objwrp.objectname;
        }
    }

    public class UCWebServicesConnectionState : UserControl
    {
        private readonly Label m_label = new Label() { Dock = DockStyle.Fill };

        public UCWebServicesConnectionState()
        {
            this.Controls.Add(this.m_label);
        }

        public void Init(WebServicesManager manager)
        {
            this.m_label.Text = manager.CheckAccessToken() ? "Connected" : "Not signed in";
        }
    }

    // The host's browser of the web services' pages; this one shows the address it was opened on.
    public class FormWebServicesBrowser : Form
    {
        public string Address { get; private set; }

        public FormWebServicesBrowser(string url)
        {
            this.Address = url;
            this.Text = "Web services";
            this.Size = new System.Drawing.Size(500, 150);
            Button close = new Button() { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            this.CancelButton = close;
            this.Controls.Add(new TextBox() { Text = url, ReadOnly = true, Multiline = true, Dock = DockStyle.Fill });
            this.Controls.Add(close);
        }
    }

    public class TabOptions : UserControl
    {
        public void Init(CLMObject objwrp, string name)
        {
            this.Controls.Add(new Label() { Text = "Options: " + name + " " + objwrp.objectname, AutoSize = true });
        }
    }

    public class TabActions : UserControl
    {
    }

    public class TabPosition : UserControl
    {
        public void InitTP(CLMObject objwrp, params bool[] enabled)
        {
            this.Controls.Add(new Label() { Text = "Position: " + objwrp.w + " x " + objwrp.h, AutoSize = true });
        }
    }
}
