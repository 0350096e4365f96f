/*
 * Runs OBJServiceBlog and its tab against the served blog service. xUnit creates one BlogService
 * for the whole class and passes it to each test's constructor. The constructor clears the static
 * tab cache, so each test builds its tab anew. ShowTab and Pump wait for the background loads,
 * which report back through the kernel's ObjectChanged event on the UI thread. Some tests change
 * the static service address and restore it in a finally block.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using KernelManageObject;
using LMHypKernelWrp11;
using LMServiceBlog.Model;
using LMServiceBlog.ViewModel;
using LMWebCreatorKernelRes11;
using Newtonsoft.Json;
using Xunit;

namespace LMServiceBlog.Tests
{
    public class ServiceTests : IClassFixture<BlogService>
    {
        private readonly BlogService m_service;

        public ServiceTests(BlogService service)
        {
            this.m_service = service;
            // m_tabelems holds tabs by dll name across objects. Without clearing it, a tab from an
            // earlier test, bound to another object, would come back.
            CLMManageObject.m_tabelems.Clear();
        }

        private Blog ServedBlog(OBJServiceBlog obj, int id)
        {
            // Asks the live service for its blogs and picks one by id. Single throws if the id is
            // missing or repeated.
            return obj.WebService.GetBlogs().Single(b => b.id == id);
        }

        // Shows the object's tab as the host does and waits for the blog list and the snapshot worker.
        private static ComboBox ShowTab(OBJServiceBlog obj, CLMKernel kernel)
        {
            int seen = 0;
            // The counter is hooked up before the tab is shown, so neither event can be missed. It
            // stays attached afterwards.
            kernel.ObjectChanged += name => seen++;
            TabPage page = new TabPage();
            obj.ShowTabElement(page);
            ComboBox combo = (ComboBox)page.Controls.Find("cbxInstances", true).Single();
            BlogService.Pump(() => seen >= 2);
            return combo;
        }

        [Fact]
        public void TheTabListsTheBlogsWithTheCurrentOneSelected()
        {
            OBJServiceBlog obj = Host.Insert(out CLMKernel kernel);
            obj.CurrentBlog = this.ServedBlog(obj, 2);
            ComboBox combo = ShowTab(obj, kernel);
            // The first entry is the "none" choice, with ID -1 and no name. The served blogs
            // follow in order, so blog 2 sits at index 2.
            Assert.Equal(new[] { -1, 1, 2 }, combo.Items.Cast<BlogViewModel>().Select(b => b.ID));
            Assert.Equal(new[] { null, "Travel notes", "Kitchen diary" }, combo.Items.Cast<BlogViewModel>().Select(b => b.Name));
            Assert.Equal(2, combo.SelectedIndex);
            Assert.Equal("Manage blogs...", combo.Parent.Controls.Find("btnManage", false).Single().Text);

            // The tab is made once per dll name; another object of the same dll gets it back, reset.
            OBJServiceBlog other = Host.Insert(out CLMKernel otherKernel, "Blog2");
            TabPage page = new TabPage();
            other.ShowTabElement(page);
            // Getting the same combo instance back shows that the cached tab was reused. Its m_obj
            // now points at the second object.
            Assert.Same(combo, page.Controls.Find("cbxInstances", true).Single());
            Assert.Same(other, ((TabServiceBlog)page.Controls[0]).m_obj);
        }

        [Fact]
        public void ChoosingABlogDrawsItsSnapshotAndNoneClearsIt()
        {
            OBJServiceBlog obj = Host.Insert(out CLMKernel kernel);
            ComboBox combo = ShowTab(obj, kernel);
            // A fresh counter, started after ShowTab, counts only the events caused by the new
            // selection.
            int seen = 0;
            kernel.ObjectChanged += name => seen++;

            // Picking a blog sets it on the object and records one undo step. It also starts the
            // snapshot load, which is why the test waits for two more events.
            combo.SelectedIndex = 1;
            BlogService.Pump(() => seen >= 2);
            Assert.Equal(1, kernel.UndoSteps);
            Assert.Equal(1, obj.CurrentBlog.id);
            // The snapshot is read from the test output folder, which holds the same image the
            // server serves from its copy.
            using (Bitmap snapshot = new Bitmap(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "blogservice/blog/1/snapshot.png")))
            using (Bitmap page = new Bitmap(250, 250))
            using (Graphics g = Graphics.FromImage(page))
            {
                obj.Draw(g, 0, 0, 250, 250);
                Assert.Equal(snapshot.GetPixel(125, 125).ToArgb(), page.GetPixel(125, 125).ToArgb());
                Assert.Equal(snapshot.GetPixel(125, 80).ToArgb(), page.GetPixel(125, 80).ToArgb());

                // The thumbnail keeps the object's proportions: a square in the middle of 100 x 50.
                g.Clear(Color.Red);
                // A 250 x 250 object drawn into 100 x 50 becomes a 50 x 50 square at x 25 to 75.
                // So (20,25) keeps the red background, and (50,25) shows the snapshot's centre.
                obj.DrawThumbnail(g, 100, 50);
                Assert.Equal(Color.Red.ToArgb(), page.GetPixel(20, 25).ToArgb());
                Assert.Equal(snapshot.GetPixel(125, 125).ToArgb(), page.GetPixel(50, 25).ToArgb());
            }

            // Choosing "none" clears the blog right away, with no wait, and adds a second undo
            // step.
            combo.SelectedIndex = 0;
            Assert.Null(obj.CurrentBlog);
            Assert.Equal(2, kernel.UndoSteps);

            // A tab made anew for the object, whose list is loaded already, takes the choice too.
            CLMManageObject.m_tabelems.Clear();
            TabPage again = new TabPage();
            // The cache was cleared, so this builds a new tab, which finds the blog list already
            // loaded.
            obj.ShowTabElement(again);
            ((ComboBox)again.Controls.Find("cbxInstances", true).Single()).SelectedIndex = 2;
            // The choice takes effect at once, without pumping messages.
            Assert.Equal(2, obj.CurrentBlog.id);
        }

        [Fact]
        public void TheEditAddressCarriesTokenAndLocale()
        {
            OBJServiceBlog obj = Host.Insert(out CLMKernel kernel);
            kernel.ApplicationLanguage = "fr-CA";
            // The down/ prefix makes services/blog.json fail, so GetRequest gives "" and no
            // service is found. The edit address is then empty.
            WebServicesManager.ServiceAddress = this.m_service.Address + "down/";
            try
            {
                Assert.Equal("", obj.getInstancesEditURL());
            }
            finally
            {
                WebServicesManager.ServiceAddress = this.m_service.Address;
            }
            // With no blog, the service's general edit route is used. The token and the
            // application language are added as query arguments in that order.
            Assert.Equal(this.m_service.Address + "blog/edit.html?access_token=test-token&locale=fr-CA", obj.getInstancesEditURL());
            obj.CurrentBlog = this.ServedBlog(obj, 1);
            // Once a blog is chosen, its own edit route, blog/1/edit.html, takes the same token
            // and locale.
            Assert.Equal(this.m_service.Address + "blog/1/edit.html?access_token=test-token&locale=fr-CA", obj.getInstancesEditURL());
        }

        [Fact]
        public void SaveInAnotherPageLanguageTakesThatLanguagesRoutes()
        {
            OBJServiceBlog obj = Host.Insert(out CLMKernel kernel);
            obj.CurrentBlog = this.ServedBlog(obj, 2);
            Assert.Equal("en", obj.CurrentBlog.route.pageLang);
            // The blog was fetched for "en". Changing the page language before saving makes Save
            // take the routes served for "fr".
            kernel.PageLanguage = "fr";
            string file = Path.Combine(Host.TempDir(), "page.lmw");
            using (KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(file, true))
            {
                obj.Save(fio);
            }
            // The whole saved file parses as one Blog, so Save writes only the blog's JSON.
            Blog saved = JsonConvert.DeserializeObject<Blog>(File.ReadAllText(file));
            Assert.Equal("fr", saved.route.pageLang);
            Assert.Equal(this.m_service.Address + "blog/2/fr/preview.html", (string)saved.route.preview);
        }
    }
}
