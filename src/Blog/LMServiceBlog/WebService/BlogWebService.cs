/*
 * Talks to the "blog" service through WebServicesManager. The service description is fetched once
 * with GetService and kept in serviceJson. GetBlogs requests its list route, with the access token
 * and page language added, and parses the JSON reply into Blog objects.
 */
using LMServiceBlog.Model;
using LMWebCreatorKernelRes11;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace LMServiceBlog.WebService
{
    public class BlogWebService : WebServicesManager
    {
        public BlogWebService(ref LMHypKernelWrp11.CLMKernel kernel) : base(ref kernel)
        {
            this.serviceName = "blog";
        }

        public List<Blog> GetBlogs()
        {
            List<Blog> instancesList = new List<Blog>();
            if (serviceJson == null) serviceJson = GetService(serviceName);
            // If no service description is found, no request is sent and the empty list is
            // returned; an empty reply also leaves it empty.
            if (serviceJson != null)
            {
                string response = WebRequestHelper.GetRequest(InjectPageLanguage(InjectAccessToken(serviceJson.route.list)));
                if (!string.IsNullOrEmpty(response))
                    instancesList = JsonConvert.DeserializeObject<List<Blog>>(response);
            }
            return instancesList;
        }

        public string GetDefaultEditRoute()
        {
            if (serviceJson == null) serviceJson = GetService(serviceName);
            // The edit route gets the locale, not the page language, added, and "" is returned
            // when the service is unavailable.
            if (serviceJson != null)
                return InjectLocale(InjectAccessToken(serviceJson.route.edit));
            return "";

        }
    }
}
