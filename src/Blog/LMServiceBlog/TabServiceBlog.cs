/*
 * Lets the user choose which blog an OBJServiceBlog object shows. The list comes from the object's
 * cached m_instancesItemsFromRespone or, if that is null, from WebService.GetBlogs run on a
 * BackgroundWorker. When the worker finishes, the list is cached, the combo box is filled and the
 * object is regenerated. The constructor reads the kernel language and wires the worker, and Init
 * then fills the tab once. Picking an entry pushes an undo step, sets CurrentBlog and regenerates,
 * but only after Init and a finished fill.
 */
using LMServiceBlog.Model;
using LMServiceBlog.ViewModel;
using LMWebCreatorKernelRes11;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace LMServiceBlog
{
    /// <summary>
    /// Object user control window
    /// </summary>
    public partial class TabServiceBlog : UserControl
    {
        public LMHypKernelWrp11.CLMObject m_objwrp;
        public OBJServiceBlog m_obj; //The OBJManage instance..
        public LMHypKernelWrp11.CLMKernel m_kernel;
        public string lang;
        public string slang;
        bool m_blnInitDone = false;
        /// <summary>
        /// Stays false from the start of a fetch until its fill ends; with m_blnInitDone it makes
        /// the selection handler ignore the SelectedIndexChanged events raised while DataSource and
        /// SelectedIndex are set in code.
        /// </summary>
        bool m_instancesListIsReady = false;

        /// <summary>
        /// The ResMan variable is for a localization porpouses.(from kernelRes11)
        /// Important: The Name of the Strings.resx namespace must to be the single name of the Library (Without .dll) 
        /// </summary>
        private System.Resources.ResourceManager ResMan;

        private FormWebServicesBrowser withEventsField_m_formWebServicesBrowser;

        private FormWebServicesBrowser m_formWebServicesBrowser
        {
            get
            {
                return withEventsField_m_formWebServicesBrowser;
            }
            // Moves the FormClosed handler from the old form to the new one, so only the current
            // browser form triggers a reload.
            set
            {
                if (withEventsField_m_formWebServicesBrowser != null)
                {
                    withEventsField_m_formWebServicesBrowser.FormClosed -= this.FormWebServicesBrowser_FormClosed;
                }
                withEventsField_m_formWebServicesBrowser = value;
                if (withEventsField_m_formWebServicesBrowser != null)
                {
                    withEventsField_m_formWebServicesBrowser.FormClosed += this.FormWebServicesBrowser_FormClosed;
                }
            }
        }

        public TabServiceBlog (OBJServiceBlog objmanage, LMHypKernelWrp11.CLMObject obj)
        {
            m_obj = objmanage;
            m_objwrp = obj;
            m_objwrp.GetKernel(out object vKernel);
            m_kernel = (LMHypKernelWrp11.CLMKernel)vKernel;
            m_kernel.GetAppliactionLanguage (out string sLang);
            // The language must contain a hyphen: "en-US" gives lang "en" and slang "US", and with
            // no hyphen reading slangtoken[1] throws.
            string[] slangtoken = sLang.Split ('-');
            lang = slangtoken[0];
            slang = slangtoken[1];
            ResMan = new System.Resources.ResourceManager ("LMServiceBlog.strings", this.GetType ().Assembly);
            // Created here because InitializeComponent declares the worker but never creates it;
            // the handlers are attached before any fetch can start.
            bgWorkerGetInstances = new BackgroundWorker();
            bgWorkerGetInstances.DoWork += bgWorkerGetInstances_DoWork;
            bgWorkerGetInstances.RunWorkerCompleted += bgWorkerGetInstances_RunWorkerCompleted;
            InitializeComponent ();

            if (!LMWebCreatorCommon.Context.CoreCtx.IsMobile)
            {
                PanelName.Visible = false;
            }

            // The cast throws InvalidCastException unless the object's WebService is a
            // WebServicesManager.
            webServicesConnectionState.Init((WebServicesManager)m_obj.WebService);
        }

        /// <summary>
        /// This function will call in the constructor and to initialize all webform components
        /// </summary>
        public void Init ()
        {
            // Repeated calls do nothing; only Reset clears the flag so the tab is filled again.
            if (m_blnInitDone == true) return;
            UcManageNameAndAlt1.Init (m_kernel, m_objwrp, m_obj.GetPresetName ());
            FillTab ();
            m_blnInitDone = true;
        }

        public void Reset (OBJServiceBlog objmanage, LMHypKernelWrp11.CLMObject obj)
        {
            m_blnInitDone = false; //We reset the variable
            m_obj = objmanage;
            m_objwrp = obj;
            Init (); //Init initialize variable
        }

        private void FillTab ()
        {
            // A list cached on the object is reused without a network call.
            if (m_obj.m_instancesItemsFromRespone != null)
            {
                fillCbxInstances(m_obj.m_instancesItemsFromRespone);
                m_instancesListIsReady = true;
            }
            else if (!bgWorkerGetInstances.IsBusy)
            {
                m_obj.WebService.CheckAccessToken();
                // The IsBusy check matters because RunWorkerAsync throws while the worker is still
                // running.
                bgWorkerGetInstances.RunWorkerAsync();
            }
        }

        private void fillCbxInstances(List<Blog> blogs)
        {
            List<BlogViewModel> comboBoxInstances = new List<BlogViewModel>();
            int selectedIndex = 0;
            // Index 0 is always the "none" entry with id -1, so every blog sits one place later
            // than in the list.
            comboBoxInstances.Add(new BlogViewModel(new Blog() { id = -1 })); // a default value of none
            for (int i = 0; i < blogs.Count; i++)
            {
                comboBoxInstances.Add(new BlogViewModel(blogs[i]));
                if (m_obj.CurrentBlog != null && m_obj.CurrentBlog.id == blogs[i].id)
                    selectedIndex = i + 1;
            }
            cbxInstances.DataSource = comboBoxInstances;
            // These names must match the BlogViewModel properties Name and ID.
            cbxInstances.DisplayMember = "Name"; //the view only will display the name
            cbxInstances.ValueMember = "ID";
            cbxInstances.SelectedIndex = selectedIndex;
        }

        private void btnManage_Click(object sender, EventArgs e)
        {
            m_formWebServicesBrowser = new FormWebServicesBrowser(m_obj.getInstancesEditURL());
            // ShowDialog blocks until the form closes, so its FormClosed handler starts the reload
            // before Dispose runs.
            m_formWebServicesBrowser.ShowDialog();
            m_formWebServicesBrowser.Dispose();
        }

        private void FormWebServicesBrowser_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if (!bgWorkerGetInstances.IsBusy)
            {
                m_obj.WebService.CheckAccessToken();
                bgWorkerGetInstances.RunWorkerAsync();
            }
        }

        private void btnLoadInstances_Click(object sender, EventArgs e)
        {
            if (!bgWorkerGetInstances.IsBusy)
            {
                m_obj.WebService.CheckAccessToken();
                bgWorkerGetInstances.RunWorkerAsync();
            }
        }

        private void cbxInstances_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_blnInitDone == true && m_instancesListIsReady == true)
            {
                object needPush = m_objwrp;
                // The undo step is pushed before CurrentBlog changes, so it holds the earlier
                // state.
                m_kernel.PushUndoModifyObject (ref needPush, false);
                BlogViewModel viewModel = cbxInstances.SelectedItem as BlogViewModel;
                // Any id of 0 or less, including the -1 "none" entry, clears CurrentBlog.
                m_obj.CurrentBlog = viewModel.ID > 0 ? viewModel.GetModel() : null; //check for an actually value
                m_obj.ReGenerate();
            }
        }

        #region BACKGROUND WORKERS
        private void bgWorkerGetInstances_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // If GetBlogs throws, Result stays null, and the completion handler leaves this
                // flag false, so selection changes are ignored until a later fetch succeeds.
                m_instancesListIsReady = false;
                e.Result = m_obj.WebService.GetBlogs();
            }
            catch
            {
            }
        }

        private void bgWorkerGetInstances_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Result == null)
                {
                    return;
                }
                // The fetched list replaces the object's cache, so a later FillTab reuses it.
                m_obj.m_instancesItemsFromRespone = e.Result as List<Blog>;
                fillCbxInstances(m_obj.m_instancesItemsFromRespone);
                m_instancesListIsReady = true;
                m_obj.ReGenerate();
            }
            catch
            {
            }
        }
        #endregion //BACKGROUND WORKERS
    }
}
