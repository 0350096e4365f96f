namespace LMServiceBlog
{
    partial class TabServiceBlog
    {
        private System.ComponentModel.IContainer components;

        internal System.Windows.Forms.Panel PanelName;
        internal LMWebCreatorKernelRes11.UCManageNameAndAlt UcManageNameAndAlt1;
        internal System.Windows.Forms.Panel Panel1;
        private System.Windows.Forms.Button btnLoadInstances;
        private System.Windows.Forms.Button btnManage;
        private System.Windows.Forms.ComboBox cbxInstances;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        internal LMUtilRes11.LMShadowLine LmShadowLine1;
        private LMWebCreatorKernelRes11.UCWebServicesConnectionState webServicesConnectionState;
        private System.ComponentModel.BackgroundWorker bgWorkerGetInstances;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabServiceBlog));
            this.PanelName = new System.Windows.Forms.Panel();
            this.UcManageNameAndAlt1 = new LMWebCreatorKernelRes11.UCManageNameAndAlt();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.LmShadowLine1 = new LMUtilRes11.LMShadowLine();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnLoadInstances = new System.Windows.Forms.Button();
            this.cbxInstances = new System.Windows.Forms.ComboBox();
            this.btnManage = new System.Windows.Forms.Button();
            this.webServicesConnectionState = new LMWebCreatorKernelRes11.UCWebServicesConnectionState();
            this.PanelName.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelName
            // 
            this.PanelName.Controls.Add(this.UcManageNameAndAlt1);
            resources.ApplyResources(this.PanelName, "PanelName");
            this.PanelName.Name = "PanelName";
            // 
            // UcManageNameAndAlt1
            // 
            resources.ApplyResources(this.UcManageNameAndAlt1, "UcManageNameAndAlt1");
            this.UcManageNameAndAlt1.Name = "UcManageNameAndAlt1";
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.webServicesConnectionState);
            this.Panel1.Controls.Add(this.LmShadowLine1);
            this.Panel1.Controls.Add(this.label2);
            this.Panel1.Controls.Add(this.label1);
            this.Panel1.Controls.Add(this.btnLoadInstances);
            this.Panel1.Controls.Add(this.cbxInstances);
            this.Panel1.Controls.Add(this.btnManage);
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            // 
            // LmShadowLine1
            // 
            resources.ApplyResources(this.LmShadowLine1, "LmShadowLine1");
            this.LmShadowLine1.Name = "LmShadowLine1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnLoadInstances
            // 
            resources.ApplyResources(this.btnLoadInstances, "btnLoadInstances");
            this.btnLoadInstances.Name = "btnLoadInstances";
            this.btnLoadInstances.UseVisualStyleBackColor = true;
            this.btnLoadInstances.Click += new System.EventHandler(this.btnLoadInstances_Click);
            // 
            // cbxInstances
            // 
            this.cbxInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxInstances.FormattingEnabled = true;
            resources.ApplyResources(this.cbxInstances, "cbxInstances");
            this.cbxInstances.Name = "cbxInstances";
            this.cbxInstances.SelectedIndexChanged += new System.EventHandler(this.cbxInstances_SelectedIndexChanged);
            // 
            // btnManage
            // 
            resources.ApplyResources(this.btnManage, "btnManage");
            this.btnManage.Name = "btnManage";
            this.btnManage.UseVisualStyleBackColor = true;
            this.btnManage.Click += new System.EventHandler(this.btnManage_Click);
            // 
            // webServicesConnectionState
            // 
            resources.ApplyResources(this.webServicesConnectionState, "webServicesConnectionState");
            this.webServicesConnectionState.Name = "webServicesConnectionState";
            // 
            // TabServiceBlog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.PanelName);
            this.Name = "TabServiceBlog";
            this.PanelName.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
