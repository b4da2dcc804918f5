namespace Mars.inPhoto.PS.Gui
{
    partial class ParametersFormId
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersFormId));
            this.label1 = new System.Windows.Forms.Label();
            this.tbZoom = new System.Windows.Forms.TrackBar();
            this.label3 = new System.Windows.Forms.Label();
            this.cbResolution = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbImageQuality = new System.Windows.Forms.ComboBox();
            this.cbWhiteBalance = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cbFlashMode = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblZoom = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.cbRedEyeCorr = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.tbZoom)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // tbZoom
            // 
            this.tbZoom.AccessibleDescription = null;
            this.tbZoom.AccessibleName = null;
            resources.ApplyResources(this.tbZoom, "tbZoom");
            this.tbZoom.BackgroundImage = null;
            this.tbZoom.Font = null;
            this.tbZoom.LargeChange = 3;
            this.tbZoom.Maximum = 6;
            this.tbZoom.Name = "tbZoom";
            this.tbZoom.Scroll += new System.EventHandler(this.tbZoom_Scroll);
            this.tbZoom.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbZoom_KeyUp);
            this.tbZoom.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbZoom_MouseUp);
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Font = null;
            this.label3.Name = "label3";
            // 
            // cbResolution
            // 
            this.cbResolution.AccessibleDescription = null;
            this.cbResolution.AccessibleName = null;
            resources.ApplyResources(this.cbResolution, "cbResolution");
            this.cbResolution.BackgroundImage = null;
            this.cbResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbResolution.Font = null;
            this.cbResolution.FormattingEnabled = true;
            this.cbResolution.Name = "cbResolution";
            this.cbResolution.SelectedIndexChanged += new System.EventHandler(this.cbResolution_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Font = null;
            this.label4.Name = "label4";
            // 
            // cbImageQuality
            // 
            this.cbImageQuality.AccessibleDescription = null;
            this.cbImageQuality.AccessibleName = null;
            resources.ApplyResources(this.cbImageQuality, "cbImageQuality");
            this.cbImageQuality.BackgroundImage = null;
            this.cbImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImageQuality.Font = null;
            this.cbImageQuality.FormattingEnabled = true;
            this.cbImageQuality.Items.AddRange(new object[] {
            resources.GetString("cbImageQuality.Items"),
            resources.GetString("cbImageQuality.Items1"),
            resources.GetString("cbImageQuality.Items2")});
            this.cbImageQuality.Name = "cbImageQuality";
            this.cbImageQuality.SelectedIndexChanged += new System.EventHandler(this.cbImageQuality_SelectedIndexChanged);
            // 
            // cbWhiteBalance
            // 
            this.cbWhiteBalance.AccessibleDescription = null;
            this.cbWhiteBalance.AccessibleName = null;
            resources.ApplyResources(this.cbWhiteBalance, "cbWhiteBalance");
            this.cbWhiteBalance.BackgroundImage = null;
            this.cbWhiteBalance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWhiteBalance.Font = null;
            this.cbWhiteBalance.FormattingEnabled = true;
            this.cbWhiteBalance.Items.AddRange(new object[] {
            resources.GetString("cbWhiteBalance.Items"),
            resources.GetString("cbWhiteBalance.Items1"),
            resources.GetString("cbWhiteBalance.Items2"),
            resources.GetString("cbWhiteBalance.Items3"),
            resources.GetString("cbWhiteBalance.Items4"),
            resources.GetString("cbWhiteBalance.Items5"),
            resources.GetString("cbWhiteBalance.Items6")});
            this.cbWhiteBalance.Name = "cbWhiteBalance";
            this.cbWhiteBalance.SelectedIndexChanged += new System.EventHandler(this.cbWhiteBalance_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AccessibleDescription = null;
            this.label8.AccessibleName = null;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Font = null;
            this.label8.Name = "label8";
            // 
            // cbFlashMode
            // 
            this.cbFlashMode.AccessibleDescription = null;
            this.cbFlashMode.AccessibleName = null;
            resources.ApplyResources(this.cbFlashMode, "cbFlashMode");
            this.cbFlashMode.BackgroundImage = null;
            this.cbFlashMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFlashMode.Font = null;
            this.cbFlashMode.FormattingEnabled = true;
            this.cbFlashMode.Items.AddRange(new object[] {
            resources.GetString("cbFlashMode.Items"),
            resources.GetString("cbFlashMode.Items1"),
            resources.GetString("cbFlashMode.Items2")});
            this.cbFlashMode.Name = "cbFlashMode";
            this.cbFlashMode.SelectedIndexChanged += new System.EventHandler(this.cbFlashMode_SelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AccessibleDescription = null;
            this.tableLayoutPanel1.AccessibleName = null;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.BackgroundImage = null;
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbImageQuality, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.cbResolution, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.label9, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cbWhiteBalance, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label8, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.cbFlashMode, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.label14, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.cbRedEyeCorr, 1, 5);
            this.tableLayoutPanel1.Font = null;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AccessibleDescription = null;
            this.tableLayoutPanel2.AccessibleName = null;
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.BackgroundImage = null;
            this.tableLayoutPanel2.Controls.Add(this.lblZoom, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.tbZoom, 0, 0);
            this.tableLayoutPanel2.Font = null;
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // lblZoom
            // 
            this.lblZoom.AccessibleDescription = null;
            this.lblZoom.AccessibleName = null;
            resources.ApplyResources(this.lblZoom, "lblZoom");
            this.lblZoom.Font = null;
            this.lblZoom.Name = "lblZoom";
            // 
            // label9
            // 
            this.label9.AccessibleDescription = null;
            this.label9.AccessibleName = null;
            resources.ApplyResources(this.label9, "label9");
            this.label9.Font = null;
            this.label9.Name = "label9";
            // 
            // label14
            // 
            this.label14.AccessibleDescription = null;
            this.label14.AccessibleName = null;
            resources.ApplyResources(this.label14, "label14");
            this.label14.Font = null;
            this.label14.Name = "label14";
            // 
            // cbRedEyeCorr
            // 
            this.cbRedEyeCorr.AccessibleDescription = null;
            this.cbRedEyeCorr.AccessibleName = null;
            resources.ApplyResources(this.cbRedEyeCorr, "cbRedEyeCorr");
            this.cbRedEyeCorr.BackgroundImage = null;
            this.cbRedEyeCorr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRedEyeCorr.Font = null;
            this.cbRedEyeCorr.FormattingEnabled = true;
            this.cbRedEyeCorr.Name = "cbRedEyeCorr";
            this.cbRedEyeCorr.SelectedIndexChanged += new System.EventHandler(this.cbRedEyeCorr_SelectedIndexChanged);
            // 
            // ParametersFormId
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "ParametersFormId";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ParametersForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tbZoom)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TrackBar tbZoom;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbResolution;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbImageQuality;
        private System.Windows.Forms.ComboBox cbWhiteBalance;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cbFlashMode;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblZoom;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox cbRedEyeCorr;
        private System.Windows.Forms.Label label9;
    }
}
