/*
 * Checks OBJServiceBlog on its own, with no web service running. It covers default size and
 * settings on desktop and mobile, hidden properties and tabs, placeholder drawing, the save/load
 * round trip through KernFileIO, HTML and CSS export with and without a blog, and CopyFrom. Every
 * test builds its objects through Host.Insert, so each has its own kernel. Only CoreCtx.IsMobile
 * is static, and the mobile case puts it back in a finally block.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using KernelManageObject;
using LMHypKernelWrp11;
using LMWebCreatorCommon.Context;
using LMWebCreatorKernelRes11;
using Newtonsoft.Json;
using Xunit;

namespace LMServiceBlog.Tests
{
    public class ObjectTests
    {
        [Fact]
        public void InsertOnDesktopAndOnMobile()
        {
            OBJServiceBlog obj = Host.Insert(out CLMKernel kernel);
            int w = 0, h = 0;
            // GetDefaultWH writes the size through its ref arguments, so the zeros are
            // overwritten.
            obj.GetDefaultWH(ref w, ref h);
            Assert.Equal("Blog", obj.GetPresetName());
            Assert.Equal("Blog1", obj.ObjectName);
            Assert.Equal(new Size(250, 250), new Size(w, h));
            Assert.Equal("ServiceBlog {", obj.SetPageMarkerTag());
            Assert.Equal(0, obj.m_objectwrp.floating);

            // Filtering on BrowsableAttribute.Yes leaves out properties marked not browsable. The
            // collection's indexer then gives null for each hidden name.
            PropertyDescriptorCollection shown = TypeDescriptor.GetProperties(obj.GetPropertyClass(), new[] { BrowsableAttribute.Yes });
            foreach (string hidden in new[] { "Link", "ToolTip", "RollOver", "Event_Action" })
            {
                Assert.Null(shown[hidden]);
            }

            // A control with no parent reports Visible as true unless it has been hidden. So these
            // asserts show that only SetTabActions hides its tab.
            TabOptions options = new TabOptions();
            TabActions actions = new TabActions();
            TabPosition position = new TabPosition();
            obj.SetTabOptions(options);
            obj.SetTabActions(actions);
            obj.SetTabPosition(position);
            Assert.True(options.Visible);
            Assert.False(actions.Visible);
            Assert.True(position.Visible);

            // After Destroy, the object has let go of its host wrapper.
            obj.Destroy();
            Assert.Null(obj.m_objectwrp);

            // IsMobile is read when the object is inserted, so it is set before Host.Insert. The
            // finally block resets it, so later tests see a desktop site even if an assert fails.
            CoreCtx.IsMobile = true;
            try
            {
                obj = Host.Insert(out kernel);
                obj.GetDefaultWH(ref w, ref h);
                // On mobile, the default height grows from 250 to 300, and the object is inserted
                // floating and full width with a top margin of 3.
                Assert.Equal(new Size(250, 300), new Size(w, h));
                Assert.Equal(1, obj.m_objectwrp.floating);
                Assert.Equal(1, obj.m_objectwrp.IsFullWidth);
                Assert.Equal(3, obj.m_objectwrp.margin_top);
            }
            finally
            {
                CoreCtx.IsMobile = false;
            }
        }

        [Fact]
        public void DrawWithNoBlogPaintsTheFrameAndThumbnailImage()
        {
            OBJServiceBlog obj = Host.Insert(out CLMKernel kernel);
            using (Bitmap page = new Bitmap(250, 250))
            using (Graphics g = Graphics.FromImage(page))
            {
                // With no blog chosen, the object paints a placeholder: a black edge at the
                // corner, grey 200,200,200 just inside it, and a white image at the centre.
                obj.Draw(g, 0, 0, 250, 250);
                Assert.Equal(Color.Black.ToArgb(), page.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(200, 200, 200).ToArgb(), page.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(125, 125).ToArgb());
            }
            using (Bitmap thumb = new Bitmap(64, 64))
            using (Graphics g = Graphics.FromImage(thumb))
            {
                // The blue background shows that the thumbnail leaves the corner at (1,1)
                // untouched while painting white at the centre.
                g.Clear(Color.Blue);
                obj.DrawThumbnail(g, 64, 64);
                Assert.Equal(Color.Blue.ToArgb(), thumb.GetPixel(1, 1).ToArgb());
                Assert.Equal(Color.White.ToArgb(), thumb.GetPixel(32, 32).ToArgb());
            }
        }

        [Fact]
        public void SaveThenLoadGivesBackTheBlog()
        {
            string file = Path.Combine(Host.TempDir(), "page.lmw");
            OBJServiceBlog saved = Host.Insert(out CLMKernel kernel);
            saved.CurrentBlog = Host.NewBlog(7, "en");
            // KernFileIO is opened with true for writing and false for reading, and it is disposed
            // before the file is read back.
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(file, true))
            {
                Assert.True(saved.Save(fio));
            }
            OBJServiceBlog loaded = Host.Insert(out kernel);
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(file, false))
            {
                Assert.True(loaded.Load(fio));
            }
            // Comparing the serialized JSON checks every field of the loaded copy, which is a
            // separate instance.
            Assert.Equal(JsonConvert.SerializeObject(saved.CurrentBlog), JsonConvert.SerializeObject(loaded.CurrentBlog));
            Assert.Equal("http://localhost/blog/7/en/preview.html", (string)loaded.CurrentBlog.route.preview);
        }

        [Fact]
        public void SavedEmptyObjectLoadsAsNoneAndBrokenDataFails()
        {
            string file = Path.Combine(Host.TempDir(), "page.lmw");
            // Saves an object that has no blog.
            OBJServiceBlog saved = Host.Insert(out CLMKernel kernel);
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(file, true))
            {
                saved.Save(fio);
            }
            OBJServiceBlog loaded = Host.Insert(out kernel);
            // The loading object is given a blog first, to show that Load replaces it with none
            // rather than keeping it.
            loaded.CurrentBlog = Host.NewBlog(1, "en");
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(file, false))
            {
                Assert.True(loaded.Load(fio));
            }
            Assert.Null(loaded.CurrentBlog);

            // Text that is not valid JSON makes Load report failure instead of throwing.
            File.WriteAllText(file, "{not json\n");
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(file, false))
            {
                Assert.False(loaded.Load(fio));
            }
        }

        [Fact]
        public void ExportWritesTheCssRuleAndTheIframe()
        {
            string dir = Host.TempDir();
            OBJServiceBlog obj = Host.Insert(out CLMKernel kernel);
            obj.CurrentBlog = Host.NewBlog(3, "en");
            int tab = 0;
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(Path.Combine(dir, "page.html"), true))
            {
                // The layout step and the DHTML step together write the div with the iframe on the
                // blog's preview route.
                Assert.True(obj.ExportHTMLLayoutObjectPre(fio, "", "", "", "", ref tab));
                Assert.True(obj.ExportToDHTML(fio, "", ""));
            }
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(Path.Combine(dir, "page.css"), true))
            {
                // The rule passed in comes out first and unchanged, followed by a rule that
                // stretches the iframe container to the whole div.
                Assert.True(obj.ExportCSSObject(fio, "#Blog1{left:0px;}", "", "", 1, true, 0, 0, 250, 250));
            }
            Assert.Equal("<div id='Blog1'><iframe src='http://localhost/blog/3/en/preview.html' class='webservice-instance-container' frameborder='0' allowTransparency='true'></iframe></div>",
                File.ReadAllText(Path.Combine(dir, "page.html")).Trim());
            Assert.Equal("#Blog1{left:0px;}#Blog1 .webservice-instance-container{height: 100%; width: 100%; background: transparent;}",
                File.ReadAllText(Path.Combine(dir, "page.css")).Trim());
        }

        [Fact]
        public void ExportWithNoBlogLinksTheFrameImage()
        {
            string dir = Host.TempDir();
            OBJServiceBlog obj = Host.Insert(out CLMKernel kernel);
            // CurrentHTMLName is where the page goes. The placeholder image is named from the page
            // and the object, here page_Blog1.png.
            kernel.CurrentHTMLName = Path.Combine(dir, "site", "page.html");
            Directory.CreateDirectory(Path.Combine(dir, "site"));
            int tab = 0;
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(kernel.CurrentHTMLName, true))
            {
                // With no blog, export writes a PNG of the placeholder and an img tag that points
                // at it, instead of an iframe.
                obj.ExportHTMLLayoutObjectPre(fio, "", "", "", "", ref tab);
            }
            Assert.Equal("<div id='Blog1'><img src='images/page_Blog1.png'/></div>", File.ReadAllText(kernel.CurrentHTMLName).Trim());
            // The host is a Windows program: the plug-in names the images folder with '\'.
            string[] written = Directory.GetFiles(dir, "*.png", SearchOption.AllDirectories);
            // Searching all folders finds the single PNG wherever the separator put it.
            Assert.Single(written);
            Assert.EndsWith("page_Blog1.png", written[0]);
            using (Bitmap png = new Bitmap(written[0]))
            {
                // The exported image has the object's 250 x 250 size and the same grey edge that
                // Draw paints.
                Assert.Equal(new Size(250, 250), png.Size);
                Assert.Equal(Color.FromArgb(200, 200, 200).ToArgb(), png.GetPixel(5, 5).ToArgb());
            }
        }

        [Fact]
        public void CopyFromGivesTheObjectItsOwnBlog()
        {
            OBJServiceBlog original = Host.Insert(out CLMKernel kernel);
            original.CurrentBlog = Host.NewBlog(5, "en");
            OBJServiceBlog copy = Host.Insert(out kernel, "Blog2");
            copy.CopyFrom(original);
            Assert.Equal(5, copy.CurrentBlog.id);
            Assert.NotSame(original.CurrentBlog, copy.CurrentBlog);
            // Changing the original's name and route afterwards must leave the copy as it was,
            // which shows that the route object is not shared either.
            original.CurrentBlog.name = "Renamed";
            original.CurrentBlog.route.preview = "http://localhost/other";
            Assert.Equal("Blog 5", copy.CurrentBlog.name);
            Assert.Equal("http://localhost/blog/5/en/preview.html", (string)copy.CurrentBlog.route.preview);
        }
    }
}
