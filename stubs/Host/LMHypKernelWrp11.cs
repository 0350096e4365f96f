// Stand-in for the host's LMHypKernelWrp11 library (its kernel and its wrapper of one page object).
// Plain: it holds the settings that the plug-in reads and tells the example host when to redraw.
using System;
using System.IO;

namespace LMHypKernelWrp11
{
    public class CLMObject
    {
        private readonly CLMKernel m_kernel;

        public string objectname;
        public string dllname;
        public int w;
        public int h;
        public int floating;
        public int IsFullWidth;
        public int margin_top;
        public int margin_bottom;
        public int margin_left;
        public int margin_right;

        public CLMObject(CLMKernel kernel)
        {
            this.m_kernel = kernel;
        }

        public void GetKernel(out object kernel)
        {
            kernel = this.m_kernel;
        }
    }

    public class CLMKernel
    {
        // Settings: the application's language ("xx-YY"), the page's language and the page file being exported.
        public string ApplicationLanguage = Environment.GetEnvironmentVariable("LM_APP_LANGUAGE") ?? "en-US";
        public string PageLanguage = Environment.GetEnvironmentVariable("LM_PAGE_LANGUAGE") ?? "en";
        public string CurrentHTMLName = "";
        public int UndoSteps;

        // Raised when the host is told to redraw an object (by its name).
        public event Action<string> ObjectChanged;

        public void GetAppliactionLanguage(out string lang)
        {
            lang = this.ApplicationLanguage;
        }

        public void PushUndoModifyObject(ref object obj, bool group)
        {
            this.UndoSteps++;
        }

        public void ReflectPropertyChange(string objectname)
        {
            this.ObjectChanged?.Invoke(objectname);
        }

        public void ReflectSizeChange(string objectname)
        {
            this.ObjectChanged?.Invoke(objectname);
        }

        public void GetCurrentHTMLName(out string name)
        {
            name = this.CurrentHTMLName;
        }

        // The file's path relative to the exported page's folder, as a web path. The host is a Windows
        // program, so '\' counts as a separator too.
        public string FileToRelatifPathWeb(string file)
        {
            string page = Path.GetFullPath(this.CurrentHTMLName.Replace('\\', '/'));
            Uri relative = new Uri(page).MakeRelativeUri(new Uri(Path.GetFullPath(file.Replace('\\', '/'))));
            return Uri.UnescapeDataString(relative.ToString());
        }
    }
}
