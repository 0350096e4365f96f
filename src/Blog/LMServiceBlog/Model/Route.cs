/*
 * Holds a blog's edit, preview, image and posts values as HttpsString, plus a plain pageLang
 * string.
 */
using KernelManageObject;

namespace LMServiceBlog.Model
{
    public class Route
    {      
        public HttpsString edit { get; set; }        
        public HttpsString preview { get; set; }
        public HttpsString image { get; set; }
        public string pageLang { get; set; }
        public HttpsString posts { get; set; }
        
    }
}
