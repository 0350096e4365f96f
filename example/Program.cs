/*
 * Runs a Windows Forms window that hosts one OBJServiceBlog through the calls a page editor makes
 * on it: Init, painting, property tabs, Save, Load, and the HTML and CSS export. The constructor
 * builds the kernel and the object wrapper and passes the wrapper to Init before any tab or paint
 * handler can reach the plug-in, because those handlers read the wrapper and kernel that Init
 * stores. The plug-in reports changes through the kernel's ObjectChanged event, and the form
 * answers by repainting the page and thumbnail panels.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LMHypKernelWrp11;
using LMServiceBlog;
using LMWebCreatorKernelRes11;

namespace Example
{
    // Does the host's part: one page with one blog object, its property tabs, and Save, Open and Export.
    // The page file and the export go to the folder given as the first argument (default: site).
    public class HostForm : Form
    {
        /// <summary>
        /// Offset of the object on the page panel. Paint draws the object here, and Export writes
        /// the same left and top into the CSS rule, so the preview and the export agree.
        /// </summary>
        private const int PageX = 20;
        private const int PageY = 20;

        private readonly string m_folder;
        private readonly CLMKernel m_kernel = new CLMKernel();
        private readonly CLMObject m_objwrp;
        private readonly OBJServiceBlog m_obj = new OBJServiceBlog();
        private readonly Panel m_page = new Panel() { Dock = DockStyle.Fill, BackColor = Color.White };
        /// <summary>
        /// The thumbnail sits below the object: a 250-high object drawn at y 20 ends at 270, so the
        /// 64 x 64 thumbnail at y 290 stays clear of it.
        /// </summary>
        private readonly Panel m_thumbnail = new Panel() { Location = new Point(PageX, 290), Size = new Size(64, 64) };
        private readonly TabPage m_tabBlog = new TabPage("Blog");
        private readonly Label m_status = new Label() { Dock = DockStyle.Bottom, Height = 20 };

        public HostForm(string folder)
        {
            this.m_folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(this.m_folder);
            // The name Blog1 becomes the div id in the exported HTML and must match the #Blog1
            // rule built in Export. The plug-in caches its Blog tab under dllname.
            this.m_objwrp = new CLMObject(this.m_kernel) { objectname = "Blog1", dllname = "LMServiceBlog", w = 250, h = 250 };
            this.m_obj.Init(this.m_objwrp);
            // The plug-in raises this event from its background worker thread, so Redraw is queued
            // onto the UI thread with BeginInvoke instead of touching the panels on that thread.
            this.m_kernel.ObjectChanged += name => this.BeginInvoke((Action)this.Redraw);

            this.Text = "LMServiceBlog example host";
            this.ClientSize = new Size(640, 420);
            this.m_page.Paint += (s, e) => this.m_obj.Draw(e.Graphics, PageX, PageY, this.m_objwrp.w, this.m_objwrp.h);
            this.m_thumbnail.Paint += (s, e) => this.m_obj.DrawThumbnail(e.Graphics, this.m_thumbnail.Width, this.m_thumbnail.Height);
            this.m_page.Controls.Add(this.m_thumbnail);

            TabControl tabs = new TabControl() { Dock = DockStyle.Right, Width = 320 };
            tabs.TabPages.Add(this.m_tabBlog);
            this.m_obj.ShowTabElement(this.m_tabBlog);
            // Each host tab is placed in the TabControl before the plug-in's setter runs, so a
            // setter such as SetTabActions, which hides the control, acts on a control that is
            // already in place.
            this.AddHostTab(tabs, "Options", new TabOptions(), this.m_obj.SetTabOptions);
            this.AddHostTab(tabs, "Actions", new TabActions(), this.m_obj.SetTabActions);
            this.AddHostTab(tabs, "Position", new TabPosition(), this.m_obj.SetTabPosition);

            FlowLayoutPanel buttons = new FlowLayoutPanel() { Dock = DockStyle.Top, Height = 32 };
            buttons.Controls.Add(this.NewButton("Save", this.Save));
            buttons.Controls.Add(this.NewButton("Open", this.Open));
            buttons.Controls.Add(this.NewButton("Export", this.Export));

            // The Fill panel is added first, which puts it at the front of the z-order. WinForms
            // docks it last, into the space that the right-hand tabs, the top buttons and the
            // bottom status label leave.
            this.Controls.Add(this.m_page);
            this.Controls.Add(tabs);
            this.Controls.Add(buttons);
            this.Controls.Add(this.m_status);
        }

        private void AddHostTab(TabControl tabs, string title, Control tab, Action<object> setTab)
        {
            TabPage page = new TabPage(title);
            tab.Dock = DockStyle.Fill;
            page.Controls.Add(tab);
            tabs.TabPages.Add(page);
            setTab(tab);
        }

        private Button NewButton(string text, Action action)
        {
            Button button = new Button() { Text = text };
            button.Click += (s, e) => action();
            return button;
        }

        private void Redraw()
        {
            this.m_page.Invalidate();
            this.m_thumbnail.Invalidate();
        }

        private string PageFile(string name)
        {
            return Path.Combine(this.m_folder, name);
        }

        private void Save()
        {
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(this.PageFile("page.lmw"), true))
            {
                this.m_obj.Save(fio);
            }
            this.m_status.Text = "Saved " + this.PageFile("page.lmw");
        }

        private void Open()
        {
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(this.PageFile("page.lmw"), false))
            {
                this.m_status.Text = (this.m_obj.Load(fio) ? "Opened " : "Could not open ") + this.PageFile("page.lmw");
            }
            // ShowTabElement reuses the cached tab control and resets it to this object, so the
            // tab page is emptied first and the control is added again showing the loaded blog.
            this.m_tabBlog.Controls.Clear();
            this.m_obj.ShowTabElement(this.m_tabBlog);
            this.Redraw();
        }

        private void Export()
        {
            // This is set before export because, when no blog is chosen, the plug-in reads this
            // name to put its placeholder image in an images folder beside page.html and to build
            // the image's relative path.
            this.m_kernel.CurrentHTMLName = this.PageFile("page.html");
            int tab = 0;
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(this.PageFile("page.html"), true))
            {
                fio.WriteString("<html><head><link rel='stylesheet' href='page.css'/></head><body>");
                this.m_obj.ExportHTMLLayoutObjectPre(fio, "", "", "", "", ref tab);
                this.m_obj.ExportToDHTML(fio, "", "");
                fio.WriteString("</body></html>");
            }
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(this.PageFile("page.css"), true))
            {
                // For the default object this gives #Blog1{position:absolute; left:20px; top:20px;
                // width:250px; height:250px;}, and the plug-in appends its own rule for the iframe
                // container.
                string rule = "#Blog1{position:absolute; left:" + PageX + "px; top:" + PageY + "px; width:" + this.m_objwrp.w + "px; height:" + this.m_objwrp.h + "px;}";
                this.m_obj.ExportCSSObject(fio, rule, "", "", 1, true, PageX, PageY, this.m_objwrp.w, this.m_objwrp.h);
            }
            this.m_status.Text = "Exported " + this.PageFile("page.html") + " and page.css";
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new HostForm(args.Length > 0 ? args[0] : "site"));
        }
    }
}
