namespace pelterio
{
    public partial class FrmMaterialIncome
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.Button button_query;
        private System.Windows.Forms.TextBox gmc_a_id_textBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_materialInfo;
        private System.Windows.Forms.ComboBox gsd_t_unionCode_comboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label_purchaseInfo;
        private System.Windows.Forms.TextBox gmid_t_storePosition_textBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox gmid_d_num_textBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button button_sendIncomeData;
        private System.Windows.Forms.TextBox gmid_t_lotNumber_textBox;
        private System.Windows.Forms.Label label3;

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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.button_query = new System.Windows.Forms.Button();
            this.gmc_a_id_textBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label_materialInfo = new System.Windows.Forms.Label();
            this.gsd_t_unionCode_comboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label_purchaseInfo = new System.Windows.Forms.Label();
            this.gmid_t_storePosition_textBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.gmid_d_num_textBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.button_sendIncomeData = new System.Windows.Forms.Button();
            this.gmid_t_lotNumber_textBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "材料入库";
            // 
            // button_query
            // 
            this.button_query.Location = new System.Drawing.Point(165, 28);
            this.button_query.Name = "button_query";
            this.button_query.Size = new System.Drawing.Size(72, 23);
            this.button_query.TabIndex = 2;
            this.button_query.Text = "查询";
            this.button_query.Click += new System.EventHandler(this.button_query_Click);
            // 
            // gmc_a_id_textBox
            // 
            this.gmc_a_id_textBox.Location = new System.Drawing.Point(59, 28);
            this.gmc_a_id_textBox.MaxLength = 8;
            this.gmc_a_id_textBox.Name = "gmc_a_id_textBox";
            this.gmc_a_id_textBox.Size = new System.Drawing.Size(100, 23);
            this.gmc_a_id_textBox.TabIndex = 0;
            this.gmc_a_id_textBox.GotFocus += new System.EventHandler(this.gmc_a_id_textBox_GotFocus);
            this.gmc_a_id_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gmc_a_id_textBox_KeyDown);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.Text = "物料ID";
            // 
            // label_materialInfo
            // 
            this.label_materialInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label_materialInfo.Location = new System.Drawing.Point(3, 55);
            this.label_materialInfo.Name = "label_materialInfo";
            this.label_materialInfo.Size = new System.Drawing.Size(234, 20);
            this.label_materialInfo.Text = "2sp12345 样品 P120D/2";
            // 
            // gsd_t_unionCode_comboBox
            // 
            this.gsd_t_unionCode_comboBox.Location = new System.Drawing.Point(59, 78);
            this.gsd_t_unionCode_comboBox.Name = "gsd_t_unionCode_comboBox";
            this.gsd_t_unionCode_comboBox.Size = new System.Drawing.Size(100, 23);
            this.gsd_t_unionCode_comboBox.TabIndex = 4;
            this.gsd_t_unionCode_comboBox.SelectedIndexChanged += new System.EventHandler(this.gsd_t_unionCode_comboBox_SelectedIndexChanged);
            this.gsd_t_unionCode_comboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gsd_t_unionCode_comboBox_KeyDown);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 81);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 20);
            this.label2.Text = "单号";
            // 
            // label_purchaseInfo
            // 
            this.label_purchaseInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label_purchaseInfo.Location = new System.Drawing.Point(3, 104);
            this.label_purchaseInfo.Name = "label_purchaseInfo";
            this.label_purchaseInfo.Size = new System.Drawing.Size(234, 20);
            this.label_purchaseInfo.Text = "08-08 采购 12.3";
            // 
            // gmid_t_storePosition_textBox
            // 
            this.gmid_t_storePosition_textBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.gmid_t_storePosition_textBox.Location = new System.Drawing.Point(77, 189);
            this.gmid_t_storePosition_textBox.MaxLength = 8;
            this.gmid_t_storePosition_textBox.Name = "gmid_t_storePosition_textBox";
            this.gmid_t_storePosition_textBox.Size = new System.Drawing.Size(82, 26);
            this.gmid_t_storePosition_textBox.TabIndex = 10;
            this.gmid_t_storePosition_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gmid_t_storePosition_textBox_KeyDown);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 193);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 20);
            this.label4.Text = "入库库位";
            // 
            // gmid_d_num_textBox
            // 
            this.gmid_d_num_textBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.gmid_d_num_textBox.Location = new System.Drawing.Point(77, 127);
            this.gmid_d_num_textBox.MaxLength = 8;
            this.gmid_d_num_textBox.Name = "gmid_d_num_textBox";
            this.gmid_d_num_textBox.Size = new System.Drawing.Size(82, 26);
            this.gmid_d_num_textBox.TabIndex = 6;
            this.gmid_d_num_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gmid_d_num_textBox_KeyDown);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(6, 131);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 20);
            this.label5.Text = "入库数量";
            // 
            // button_sendIncomeData
            // 
            this.button_sendIncomeData.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_sendIncomeData.Location = new System.Drawing.Point(162, 269);
            this.button_sendIncomeData.Name = "button_sendIncomeData";
            this.button_sendIncomeData.Size = new System.Drawing.Size(75, 48);
            this.button_sendIncomeData.TabIndex = 12;
            this.button_sendIncomeData.Text = "发送数据";
            this.button_sendIncomeData.Click += new System.EventHandler(this.button_sendIncomeData_Click);
            // 
            // gmid_t_lotNumber_textBox
            // 
            this.gmid_t_lotNumber_textBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.gmid_t_lotNumber_textBox.Location = new System.Drawing.Point(77, 157);
            this.gmid_t_lotNumber_textBox.MaxLength = 8;
            this.gmid_t_lotNumber_textBox.Name = "gmid_t_lotNumber_textBox";
            this.gmid_t_lotNumber_textBox.Size = new System.Drawing.Size(82, 26);
            this.gmid_t_lotNumber_textBox.TabIndex = 8;
            this.gmid_t_lotNumber_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gmid_t_lotNumber_textBox_KeyDown);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(6, 161);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 20);
            this.label3.Text = "缸号";
            // 
            // FrmMaterialIncome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.gmid_t_lotNumber_textBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button_sendIncomeData);
            this.Controls.Add(this.gmid_d_num_textBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.gmid_t_storePosition_textBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label_purchaseInfo);
            this.Controls.Add(this.gsd_t_unionCode_comboBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_materialInfo);
            this.Controls.Add(this.button_query);
            this.Controls.Add(this.gmc_a_id_textBox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FrmMaterialIncome";
            this.Text = "FrmMaterialIncome";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmMaterialIncome_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMaterialIncome_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
