/*
 * Gives the tests the host's side of setup: a fresh kernel and a wrapped plug-in object per call,
 * blog models with fixed routes, and scratch folders. The assembly attribute makes all tests run
 * one after another, because they change static state.
 */
using System.IO;
using LMHypKernelWrp11;
using LMServiceBlog.Model;
using Xunit;

// The tests share the host's static settings (CoreCtx.IsMobile, the service's address, the tabs by dll name).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LMServiceBlog.Tests
{
    // Plays the host's part: a kernel, an object wrapper and the plug-in's object, initialised as the host does.
    internal static class Host
    {
        /// <summary>
        /// Every call makes a new kernel, so objects never share undo steps, events or languages.
        /// The 250 x 250 size is what the drawing and export tests measure against.
        /// </summary>
        public static OBJServiceBlog Insert(out CLMKernel kernel, string name = "Blog1")
        {
            kernel = new CLMKernel() { ApplicationLanguage = "en-US", PageLanguage = "en" };
            CLMObject wrapper = new CLMObject(kernel) { objectname = name, dllname = "LMServiceBlog", w = 250, h = 250 };
            OBJServiceBlog obj = new OBJServiceBlog();
            obj.Init(wrapper);
            return obj;
        }

        public static Blog NewBlog(int id, string pageLang)
        {
            Blog blog = new Blog() { id = id, name = "Blog " + id };
            blog.route.preview = "http://localhost/blog/" + id + "/" + pageLang + "/preview.html";
            blog.route.edit = "http://localhost/blog/" + id + "/edit.html";
            blog.route.image = "http://localhost/blog/" + id + "/snapshot.png";
            blog.route.pageLang = pageLang;
            return blog;
        }

        public static string TempDir()
        {
            // A random name keeps each test's files apart. The folder is not removed afterwards.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
