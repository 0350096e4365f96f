/*
 * Implements a page object that shows one web-service blog: it keeps the chosen Blog, stores it as
 * one JSON string, previews it with a snapshot downloaded from the blog's route, and exports a div
 * holding an iframe. Init must run first; it takes the wrapper, reads the kernel from it and wires
 * the background worker. Load deserialises the blog and calls ReGenerate, which starts the worker.
 * The worker swaps m_snappyShot off the UI thread and asks the kernel to redraw, and its
 * completion handler disposes the old bitmap and reports a size change. Draw and GetAnchorFlags
 * read the flags the worker sets while a download runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using KernelManageObject;
using LMHypKernelWrp11;
using KernFileIO;
using LMWebCreatorKernelRes11;
using LMServiceBlog.Model;
using LMServiceBlog.WebService;

namespace LMServiceBlog
{
    public partial class OBJServiceBlog : CLMManageObject
    {

        /// <summary>
        /// Taken from the wrapper in Init and cleared in Destroy. ReGenerate does nothing while
        /// this is null.
        /// </summary>
        private CLMKernel m_kernel;
        private VBHelpers m_vbh;
        private WebServicesManager m_webservicesManager;
        /// <summary>
        /// Created in Init with the kernel. Save and getInstancesEditURL use it for the page
        /// language, the blog list and the edit routes.
        /// </summary>
        public BlogWebService WebService { get; set; }

        public ServiceBlogPropertyClass m_netcomclass;

        public Bitmap m_bmpDraw;
        public Bitmap m_bmpThumbnail;
        /// <summary>
        /// Written by the worker thread and read by Draw and DrawThumbnail. A replaced bitmap is
        /// handed on through e.Result and disposed in the completion handler.
        /// </summary>
        public Bitmap m_snappyShot;
        /// <summary>
        /// False from the start of a download until it succeeds, so during the download Draw shows
        /// the previous snapshot pixelated. It stays false after a failed download, which also
        /// clears the snapshot.
        /// </summary>
        private bool m_snappyShotIsReady;
        /// <summary>
        /// True from the start of a download until the completion handler or a failed download
        /// clears it. While it is set, GetAnchorFlags turns the four side anchors off and only
        /// moving stays allowed.
        /// </summary>
        private bool m_isLoadinSnappyShot;

        private ResourceManager m_ResMan;

        public Blog CurrentBlog { get; set; }

        public List<Blog> m_instancesItemsFromRespone;

        private BackgroundWorker bgWorkerGetSnappyShot;

        public OBJServiceBlog()
        {
            this.m_vbh = new VBHelpers();
            this.m_webservicesManager = null;
            this.m_snappyShot = null;
            this.m_snappyShotIsReady = false;
            this.m_isLoadinSnappyShot = false;
        }

        public void InitializeContent()
        {

        }

        /// <summary>
        /// Once the kernel and wrapper are cleared, ReGenerate starts nothing. A download that is
        /// still running skips its redraw calls, because both worker handlers return when the
        /// wrapper is null.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            this.m_kernel = null;
            this.m_privateobjectwrp = null;
        }

        public override void Init(object objet)
        {
            this.m_ResMan = new ResourceManager("LMServiceBlog.strings", base.GetType().Assembly);
            this.m_privateobjectwrp = objet;

            this.m_objectwrp.GetKernel(out object objWrapKRN);
            this.m_kernel = (LMHypKernelWrp11.CLMKernel)objWrapKRN;
            this.m_netcomclass = new ServiceBlogPropertyClass(this.m_objectwrp, this);

            this.WebService = new BlogWebService(ref this.m_kernel);

            // initialize worker to get snappy shot
            this.bgWorkerGetSnappyShot = new System.ComponentModel.BackgroundWorker();
            // Before Init, m_kernel is null, so ReGenerate returns before it touches this worker,
            // which does not exist yet.
            this.bgWorkerGetSnappyShot.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorkerGetSnappyShot_DoWork);
            this.bgWorkerGetSnappyShot.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorkerGetSnappyShot_RunWorkerCompleted);

            this.m_bmpDraw = this.m_ResMan.GetObject("ImageDraw") as Bitmap;
            this.m_bmpThumbnail = this.m_ResMan.GetObject("ImageThumbnail") as Bitmap;
            this.m_bmpThumbnail.MakeTransparent(Color.Magenta);

            this.SupportsApparition = true;
            // On mobile pages the object floats at full width, with 3-pixel top and bottom margins
            // and none at the sides. GetDefaultWH also makes it 300 high instead of 250.
            if (LMWebCreatorCommon.Context.CoreCtx.IsMobile)
            {
                this.m_objectwrp.floating = 1;
                this.m_objectwrp.IsFullWidth = 1;
                this.m_objectwrp.margin_top = 3;
                this.m_objectwrp.margin_bottom = 3;
                this.m_objectwrp.margin_left = 0;
                this.m_objectwrp.margin_right = 0;
            }
            InitializeContent();
        }

        public override string ObjectName
        {
            get
            {
                if (this.m_objectwrp == null)
                {
                    return "";
                }
                else
                {
                    return this.m_objectwrp.objectname;
                }
            }
        }

        public CLMObject m_objectwrp
        {
            get
            {
                return this.m_privateobjectwrp as CLMObject;
            }
        }

        /// <summary>
        /// Reads the one string that Save wrote. Any exception, such as bad JSON, gives false and
        /// leaves CurrentBlog as it was. A saved object with no blog reads back as the JSON null,
        /// so CurrentBlog becomes null, and the download started by ReGenerate then fails and
        /// clears the snapshot.
        /// </summary>
        public override bool Load(KernFileIO.KernFileIO fio)
        {
            try
            {
                string json = "";
                fio.LoadStringW(ref json);
                this.CurrentBlog = Newtonsoft.Json.JsonConvert.DeserializeObject<Blog>(json);
                this.ReGenerate();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        public override string SetPageMarkerTag()
        {
            return "ServiceBlog {";
        }
        public override bool Save(KernFileIO.KernFileIO fio)
        {
            // When the page language differs from the stored route's language, the route is
            // replaced by the route of the blog with the same id in the service's list, so the
            // saved routes follow the page. No match keeps the old route, and if several blogs
            // match, the last one wins.
            if (CurrentBlog != null && this.WebService.GetPageLanguage() != CurrentBlog.route.pageLang)
            {
                foreach (Blog blog in this.WebService.GetBlogs())
                {
                    if (blog.id == CurrentBlog.id)
                    {
                        this.CurrentBlog.route = blog.route;
                    }
                }
            }
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(CurrentBlog);
            fio.WriteString(json);
            return true;
        }

        /// <summary>
        /// Returns a new bitmap, which the caller disposes, in which each 20 x 10 block is filled
        /// with its average colour, alpha included. Edge blocks are cut to stop one pixel short.
        /// For a width of 250, the columns start at 0, 20, ..., 240, and the last one is 250 - 240
        /// - 1 = 9 pixels wide, so the final pixel column keeps its colour.
        /// </summary>
        private Bitmap PixelateImage(ref Bitmap originalBitmap)
        {
            Bitmap pixelatedBitmap = new Bitmap(originalBitmap);
            Graphics g = Graphics.FromImage(pixelatedBitmap);

            for (int x = 0; x <= originalBitmap.Width; x += 20)
            {
                for (int y = 0; y <= originalBitmap.Height; y += 10)
                {
                    int pixelWidth = 20;
                    int pixelHeight = 10;

                    int xx = x;
                    int yy = y;

                    if (xx < 0)
                        xx = 0;
                    if (xx + pixelWidth >= originalBitmap.Width)
                    {
                        pixelWidth = originalBitmap.Width - xx - 1;
                    }
                    if (pixelWidth <= 0)
                        continue;
                    if (yy < 0)
                        yy = 0;
                    if (yy + pixelHeight >= originalBitmap.Height)
                    {
                        pixelHeight = originalBitmap.Height - yy - 1;
                    }
                    if (pixelHeight <= 0)
                        continue;

                    Color pixelColor = default(Color);
                    // Each channel's sum covers at most 200 pixels, so it stays under 200 x 255 =
                    // 51000. The division below never meets zero, because empty blocks were
                    // skipped.
                    int actotal = 0;
                    int rtotal = 0;
                    int gtotal = 0;
                    int btotal = 0;
                    try
                    {
                        for (int yi = 0; yi <= pixelHeight - 1; yi++)
                        {
                            for (int xi = 0; xi <= pixelWidth - 1; xi++)
                            {
                                pixelColor = originalBitmap.GetPixel(xx + xi, yy + yi);
                                actotal += pixelColor.A;
                                rtotal += pixelColor.R;
                                gtotal += pixelColor.G;
                                btotal += pixelColor.B;
                            }
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }

                    //Average out the values
                    actotal /= (pixelWidth * pixelHeight);
                    rtotal /= (pixelWidth * pixelHeight);
                    gtotal /= (pixelWidth * pixelHeight);
                    btotal /= (pixelWidth * pixelHeight);

                    if (actotal > 255)
                        actotal = 255;
                    if (rtotal > 255)
                        rtotal = 255;
                    if (gtotal > 255)
                        gtotal = 255;
                    if (btotal > 255)
                        btotal = 255;

                    SolidBrush sb = new SolidBrush(Color.FromArgb(actotal, rtotal, gtotal, btotal));
                    g.FillRectangle(sb, xx, yy, pixelWidth, pixelHeight);

                    sb.Dispose();
                }
            }
            g.Dispose();

            return pixelatedBitmap;
        }

        /// <summary>
        /// There are three cases. A ready snapshot is drawn as it is; a snapshot being replaced is
        /// drawn pixelated; with no blog or no snapshot, a grey frame with the resource image is
        /// drawn.
        /// </summary>
        public override void Draw(Graphics graf, int xi, int yi, int wi, int hi)
        {
            if (this.CurrentBlog != null && this.m_snappyShot != null)
            {
                if (this.m_snappyShotIsReady)
                {
                    graf.DrawImage(this.m_snappyShot, xi, yi, wi, hi);
                }
                else
                {
                    // The pixelated copy is rebuilt on every paint while the download runs and is
                    // disposed right after drawing.
                    Bitmap pixelatedBitmap = this.PixelateImage(ref this.m_snappyShot);
                    graf.DrawImage(pixelatedBitmap, xi, yi, wi, hi);
                    pixelatedBitmap.Dispose();
                }
            }
            else
            {
                // Draw the frame
                using (SolidBrush frameBrush = new SolidBrush(Color.FromArgb(255, 200, 200, 200)))
                    graf.FillRectangle(frameBrush, xi, yi, wi, hi);
                graf.DrawRectangle(Pens.Black, xi, yi, wi - 1, hi - 1);
                // The image is centred in the wrapper's w and h, not in wi and hi. Convert.ToInt32
                // rounds halves to even: for w 250 and a 64-pixel image, (250 - 64) / 2.0 + 0.5 =
                // 93.5, which gives 94.
                int xc = Convert.ToInt32((this.m_objectwrp.w - this.m_bmpDraw.Width) / 2.0 + 0.5);
                int yc = Convert.ToInt32((this.m_objectwrp.h - this.m_bmpDraw.Height) / 2.0 + 0.5);
                graf.DrawImage(this.m_bmpDraw, xi + xc, yi + yc);
            }
        }

        public override void DrawThumbnail(Graphics graf, int wi, int hi)
        {
            // The snapshot is drawn whether or not it is ready, so the thumbnail keeps the
            // previous image during a download. Its placement comes from VBHelpers.GetBestFitRect
            // on the object's w and h.
            if (this.m_snappyShot != null)
            {
                int xi = 0;
                int yi = 0;
                int wo = 0;
                int ho = 0;

                VBHelpers.GetBestFitRect(this.m_objectwrp.w, this.m_objectwrp.h, wi, hi, ref xi, ref yi, ref wo, ref ho);
                
                graf.DrawImage(this.m_snappyShot, xi, yi, wo, ho);
            }
            else if (this.m_bmpThumbnail != null)
            {
                graf.DrawImage(this.m_bmpThumbnail, 0, 0, wi, hi);
            }
        }

        /// <summary>
        /// Appends to the given rule one that makes the iframe fill the object's div with a
        /// transparent background. For Blog1 its selector is #Blog1 .webservice-instance-container.
        /// </summary>
        public string BuildCSSString(string strCSSObj)

        {
            strCSSObj = strCSSObj + "#" + this.ObjectName + " .webservice-instance-container{height: 100%; width: 100%; background: transparent;}";
            return strCSSObj;
        }
        /// <summary>
        /// Only strCSSObj is used. The frame rule, user id, z-index, visibility and geometry
        /// arguments are ignored.
        /// </summary>
        public override bool ExportCSSObject(KernFileIO.KernFileIO fio, string strCSSObj, string strCSSFrame, string userid, int zindex, bool visible, int x, int y, int w, int h)
        {
            strCSSObj = BuildCSSString(strCSSObj);
            fio.WriteString(strCSSObj);
            return true;
        }

        /// <summary>
        /// Renders Draw's placeholder into a PNG in an images folder beside the page being exported
        /// and returns its web path, or an empty string when anything fails. For page.html and
        /// Blog1, images\page_Blog1tmp.png is written first, and OptimiseFileCompare then keeps or
        /// replaces images\page_Blog1.png from it.
        /// </summary>
        public string GetBidonImagePathForHTML()
        {
            string hashFileDest = "";
            FileInfo fileInfo = null;
            string newFileName = "";
            string tmpFileName = "";

            m_kernel.GetCurrentHTMLName(out newFileName);
            fileInfo = new FileInfo(newFileName);

            Directory.CreateDirectory(fileInfo.DirectoryName + "\\images");

            newFileName = fileInfo.DirectoryName + "\\images\\" + fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length) + "_" + this.m_objectwrp.objectname + ".png";
            tmpFileName = fileInfo.DirectoryName + "\\images\\" + fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length) + "_" + this.m_objectwrp.objectname + "tmp.png";
            hashFileDest = m_kernel.FileToRelatifPathWeb(newFileName);

            try
            {
                int objWidth = this.m_objectwrp.w;
                int objHeight = this.m_objectwrp.h;
                LMWebCreatorCommon.Context.Pages.CBmp objBmp = new LMWebCreatorCommon.Context.Pages.CBmp(objWidth, objHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                Graphics grf = objBmp.GetGraphics();
                this.Draw(grf, 0, 0, objWidth, objHeight);
                objBmp.Export(tmpFileName, System.Drawing.Imaging.ImageFormat.Png);
                objBmp.Clear();
                objBmp = null;

                hashFileDest = m_vbh.OptimiseFileCompare(m_kernel, newFileName, tmpFileName);
            }
            catch (Exception)
            {
                hashFileDest = "";
            }
            return hashFileDest;
        }
        /// <summary>
        /// The div id is ObjectName, the same name the CSS selectors use. With a blog, the iframe
        /// loads route.preview; without one, the placeholder image is used.
        /// </summary>
        public string BuildHTMLString()
        {
            string htmlString = "<div id='" + this.ObjectName + "'>";
            if (this.CurrentBlog != null)
            {
                htmlString += "<iframe src='" + this.CurrentBlog.route.preview + "' class='webservice-instance-container' frameborder='0' allowTransparency='true'></iframe>";
            }
            else
            {
                // Add default image
                string defaultImagePath = GetBidonImagePathForHTML();
                htmlString += "<img src='" + defaultImagePath + "'/>";
            }
            htmlString += "</div>";

            return htmlString;
        }
        public override bool ExportHTMLLayoutObjectPre(KernFileIO.KernFileIO fio, string strFrameStart, string strFrameEnd, string alt, string userid, ref int tab)
        {
            fio.WriteString(this.BuildHTMLString());
            return true;
        }

        public override bool ExportToDHTML(KernFileIO.KernFileIO fio, string userid, string strBaseParam)
        {
            return true;
        }

        public override string GetPresetName()
        {
            return this.m_ResMan.GetString("RES_ABRVNAME");
        }
        public override object GetPropertyClass()
        {
            return m_netcomclass;
        }
        /// <summary>
        /// One TabServiceBlog is kept per dll name, in a static dictionary shared by all objects of
        /// this type. The first call creates and initialises it; later calls Reset it to this
        /// object and its wrapper. Every call adds it to the given tab page.
        /// </summary>
        public override void ShowTabElement(TabPage tab)
        {
            TabServiceBlog pelem = null;

            if (!((Dictionary<string, object>)CLMManageObject.m_tabelems).ContainsKey(m_objectwrp.dllname))
            {
                pelem = new TabServiceBlog(this, m_objectwrp);
                pelem.BackColor = Color.FromKnownColor(KnownColor.Control);
                pelem.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
                pelem.Dock = DockStyle.Fill;
                pelem.Init();

                ((Dictionary<string, object>)CLMManageObject.m_tabelems).Add(m_objectwrp.dllname, pelem);
            }
            else
            {
                pelem = (TabServiceBlog)((Dictionary<string, object>)CLMManageObject.m_tabelems)[m_objectwrp.dllname];

                pelem.Reset(this, m_objectwrp);
            }
            tab.Controls.Add(pelem);
        }
        /// <summary>
        /// The tab is bound at run time, so it must offer an Init that takes the wrapper and a
        /// string, plus a settable Visible, or the call throws.
        /// </summary>
        public override void SetTabOptions(object tab)
        {
            ((dynamic)tab).Init(m_objectwrp, m_ResMan.GetString("RES_ABRVNAME"));
            ((dynamic)tab).Visible = true;
        }

        /// <summary>
        /// Copies through a JSON round trip, so the two objects share no Blog instance. When obj is
        /// not an OBJServiceBlog, the object's own blog is copied again, and a null blog stays
        /// null.
        /// </summary>
        public override void CopyFrom(CLMManageObject obj)
        {
            OBJServiceBlog objblog = obj as OBJServiceBlog;
            
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(objblog != null ? objblog.CurrentBlog : CurrentBlog);
            this.CurrentBlog = Newtonsoft.Json.JsonConvert.DeserializeObject<Blog>(json);
        }

        public override void GetDefaultWH(ref int w, ref int h)
        {
            if (!LMWebCreatorCommon.Context.CoreCtx.IsMobile)
            {
                w = 250;
                h = 250;
            }
            else
            {
                w = 250;
                h = 300;
            }
        }

        public override int WantLink()
        {
            return 0;
        }
        public override bool WantDefaultMouseEvents()
        {
            return false;
        }
        public override bool WantDefaultVisualActions()
        {
            return true;
        }
        public override bool WantDefaultControlBarActions()
        {
            return false;
        }

        public override void SetTabActions(object tab)
        {
            ((dynamic)tab).Visible = false;
        }
        public override void SetTabPosition(object tab)
        {
            ((dynamic)tab).InitTP(m_objectwrp, true, true, true, false, false, true, true, true, true);
            ((dynamic)tab).Visible = true;
        }

        /// <summary>
        /// For a blog whose edit route is not blank, returns that route with the access token and
        /// then the locale added. Otherwise it returns the service's default edit route.
        /// </summary>
        public string getInstancesEditURL()
        {
            if (CurrentBlog != null && !string.IsNullOrWhiteSpace(CurrentBlog.route.edit))
            {
                return this.WebService.InjectLocale(this.WebService.InjectAccessToken((string)CurrentBlog.route.edit));
            }
            else
            {
                return this.WebService.GetDefaultEditRoute();
            }
        }

        /// <summary>
        /// A call made while a download runs starts nothing, so the snapshot then matches the blog
        /// and size that were read when that download began.
        /// </summary>
        public override void ReGenerate()
        {

            if (this.m_kernel == null || this.m_objectwrp == null)
                return;

            if (!bgWorkerGetSnappyShot.IsBusy)
            {
                bgWorkerGetSnappyShot.RunWorkerAsync();
            }
        }

        public override void GetAnchorFlags(ref bool bMove, ref bool bForceProportional, ref bool bLeft, ref bool bTop, ref bool bRight, ref bool bBottom)
        {
            bMove = true;
            bForceProportional = false;
            bLeft = !m_isLoadinSnappyShot;
            bTop = !m_isLoadinSnappyShot;
            bRight = !m_isLoadinSnappyShot;
            bBottom = !m_isLoadinSnappyShot;
        }

        private void bgWorkerGetSnappyShot_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.m_isLoadinSnappyShot = true;
                this.m_snappyShotIsReady = false;
                // Throws when no blog is chosen, which leads to the catch below: the snapshot is
                // cleared, and Draw falls back to the frame.
                string snappyShotURL = getInstanceSnappyShotUrl();

                var client = new WebClient();
                e.Result = this.m_snappyShot; // the previous snapshot, released on the UI thread once the worker completes
                this.m_snappyShot = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(new System.IO.MemoryStream(client.DownloadData(snappyShotURL)));
                this.m_snappyShotIsReady = true;
            }
            catch
            {
                this.m_isLoadinSnappyShot = false;
                if (this.m_snappyShot != null)
                {
                    e.Result = this.m_snappyShot; // released on the UI thread, where Draw may still be using it
                }
                this.m_snappyShot = null;
                this.m_snappyShotIsReady = false;
            }
            if (this.m_objectwrp == null)
                return;

            try
            {
                // This runs on the worker thread, not the UI thread. Errors are ignored so the
                // worker still completes and its completion handler runs.
                this.m_kernel.ReflectPropertyChange(this.m_objectwrp.objectname);
            }
            catch { }
        }

        private void bgWorkerGetSnappyShot_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            (e.Result as Bitmap)?.Dispose();
            if (this.m_objectwrp == null)
                return;

            try
            {
                this.m_isLoadinSnappyShot = false;
                this.m_kernel.ReflectSizeChange(this.m_objectwrp.objectname);
            }
            catch { }
        }

        /// <summary>
        /// Builds the route's image address with the object's size. For a 250 x 250 object it ends
        /// in ?width=250px&amp;height=250px&amp;quality=0.
        /// </summary>
        private string getInstanceSnappyShotUrl()
        {
            if (CurrentBlog == null)
                throw new Exception("CurrentBlog is null");
            
            return string.Format(
                "{0}?width={1}px&height={2}px&quality=0",
                CurrentBlog.route.image,
                this.m_objectwrp.w.ToString(),
                this.m_objectwrp.h.ToString()
            );
        }
    }
    /// <summary>
    /// Property-grid class of the blog object. It hands the wrapper to the base and hides the
    /// inherited link, tooltip, rollover and action properties by shadowing them with read-only
    /// members marked not browsable.
    /// </summary>
    public class ServiceBlogPropertyClass : ClassBasePropertiesObject
    {
        public ServiceBlogPropertyClass(CLMObject objet, CLMManageObject manobjet)
        {
            this.m_obj = null;
            object objWrapObj = objet;
            base.SetObjectBase(ref objWrapObj);
            objet = (CLMObject)objWrapObj;
            this.m_obj = (OBJServiceBlog)manobjet;
        }

        private OBJServiceBlog m_obj;

        [Browsable(false)]
        public new CLink Link { get => base.Link; }
        [Browsable(false)]
        public new string ToolTip { get => base.ToolTip; }
        [Browsable(false)]
        public new string RollOver { get => base.RollOver; }
        [Browsable(false)]
        public new string Event_Action { get => base.Event_Action; }
    }
}
