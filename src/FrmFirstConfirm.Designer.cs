namespace pelterio
{
    partial class FrmFirstConfirm
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.Button button_query;
        private System.Windows.Forms.TextBox textBox_barcode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_productInfo;
        private System.Windows.Forms.ComboBox comboBox_machine;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBox_confirmItem_1;
        private System.Windows.Forms.CheckBox checkBox_confirmItem_2;
        private System.Windows.Forms.CheckBox checkBox_confirmItem_3;
        private System.Windows.Forms.CheckBox checkBox_confirmItem_4;
        private System.Windows.Forms.Button button_sendConfirmData;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label_machineConfirmInfo;
        private System.Windows.Forms.Label label_examineConfirmInfo;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 释放资源
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.button_query = new System.Windows.Forms.Button();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label_productInfo = new System.Windows.Forms.Label();
            this.comboBox_machine = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBox_confirmItem_1 = new System.Windows.Forms.CheckBox();
            this.checkBox_confirmItem_2 = new System.Windows.Forms.CheckBox();
            this.checkBox_confirmItem_3 = new System.Windows.Forms.CheckBox();
            this.checkBox_confirmItem_4 = new System.Windows.Forms.CheckBox();
            this.button_sendConfirmData = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label_machineConfirmInfo = new System.Windows.Forms.Label();
            this.label_examineConfirmInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "首匹确认";
            // 
            // button_query
            // 
            this.button_query.Location = new System.Drawing.Point(165, 27);
            this.button_query.Name = "button_query";
            this.button_query.Size = new System.Drawing.Size(72, 23);
            this.button_query.TabIndex = 5;
            this.button_query.Text = "查询";
            this.button_query.Click += new System.EventHandler(this.button_query_Click);
            // 
            // textBox_barcode
            // 
            this.textBox_barcode.Location = new System.Drawing.Point(59, 27);
            this.textBox_barcode.MaxLength = 8;
            this.textBox_barcode.Name = "textBox_barcode";
            this.textBox_barcode.Size = new System.Drawing.Size(100, 23);
            this.textBox_barcode.TabIndex = 4;
            this.textBox_barcode.GotFocus += new System.EventHandler(this.textBox_barcode_GotFocus);
            this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.Text = "条码";
            // 
            // label_productInfo
            // 
            this.label_productInfo.Location = new System.Drawing.Point(3, 54);
            this.label_productInfo.Name = "label_productInfo";
            this.label_productInfo.Size = new System.Drawing.Size(234, 20);
            this.label_productInfo.Text = "品号: 9999 颜色: xx";
            // 
            // comboBox_machine
            // 
            this.comboBox_machine.Location = new System.Drawing.Point(59, 76);
            this.comboBox_machine.Name = "comboBox_machine";
            this.comboBox_machine.Size = new System.Drawing.Size(100, 23);
            this.comboBox_machine.TabIndex = 10;
            this.comboBox_machine.SelectedIndexChanged += new System.EventHandler(this.comboBox_machine_SelectedIndexChanged);
            this.comboBox_machine.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBox_machine_KeyDown);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 79);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 20);
            this.label2.Text = "机台";
            // 
            // checkBox_confirmItem_1
            // 
            this.checkBox_confirmItem_1.Location = new System.Drawing.Point(3, 150);
            this.checkBox_confirmItem_1.Name = "checkBox_confirmItem_1";
            this.checkBox_confirmItem_1.Size = new System.Drawing.Size(100, 20);
            this.checkBox_confirmItem_1.TabIndex = 12;
            this.checkBox_confirmItem_1.Text = "材料OK";
            this.checkBox_confirmItem_1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBox_confirmItem_1_KeyDown);
            // 
            // checkBox_confirmItem_2
            // 
            this.checkBox_confirmItem_2.Location = new System.Drawing.Point(3, 176);
            this.checkBox_confirmItem_2.Name = "checkBox_confirmItem_2";
            this.checkBox_confirmItem_2.Size = new System.Drawing.Size(100, 20);
            this.checkBox_confirmItem_2.TabIndex = 13;
            this.checkBox_confirmItem_2.Text = "花型OK";
            this.checkBox_confirmItem_2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBox_confirmItem_2_KeyDown);
            // 
            // checkBox_confirmItem_3
            // 
            this.checkBox_confirmItem_3.Location = new System.Drawing.Point(3, 202);
            this.checkBox_confirmItem_3.Name = "checkBox_confirmItem_3";
            this.checkBox_confirmItem_3.Size = new System.Drawing.Size(100, 20);
            this.checkBox_confirmItem_3.TabIndex = 14;
            this.checkBox_confirmItem_3.Text = "颜色OK";
            this.checkBox_confirmItem_3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBox_confirmItem_3_KeyDown);
            // 
            // checkBox_confirmItem_4
            // 
            this.checkBox_confirmItem_4.Location = new System.Drawing.Point(3, 228);
            this.checkBox_confirmItem_4.Name = "checkBox_confirmItem_4";
            this.checkBox_confirmItem_4.Size = new System.Drawing.Size(100, 20);
            this.checkBox_confirmItem_4.TabIndex = 15;
            this.checkBox_confirmItem_4.Text = "效果OK";
            this.checkBox_confirmItem_4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBox_confirmItem_4_KeyDown);
            // 
            // button_sendConfirmData
            // 
            this.button_sendConfirmData.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_sendConfirmData.Location = new System.Drawing.Point(162, 269);
            this.button_sendConfirmData.Name = "button_sendConfirmData";
            this.button_sendConfirmData.Size = new System.Drawing.Size(75, 48);
            this.button_sendConfirmData.TabIndex = 17;
            this.button_sendConfirmData.Text = "发送确认";
            this.button_sendConfirmData.Click += new System.EventHandler(this.button_sendConfirmData_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label_machineConfirmInfo
            // 
            this.label_machineConfirmInfo.Location = new System.Drawing.Point(3, 104);
            this.label_machineConfirmInfo.Name = "label_machineConfirmInfo";
            this.label_machineConfirmInfo.Size = new System.Drawing.Size(234, 20);
            this.label_machineConfirmInfo.Text = "机台首匹: xxx 2008-08-08";
            // 
            // label_examineConfirmInfo
            // 
            this.label_examineConfirmInfo.Location = new System.Drawing.Point(3, 127);
            this.label_examineConfirmInfo.Name = "label_examineConfirmInfo";
            this.label_examineConfirmInfo.Size = new System.Drawing.Size(234, 20);
            this.label_examineConfirmInfo.Text = "检验首匹: xxx 2008-08-08";
            // 
            // FrmFirstConfirm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.label_examineConfirmInfo);
            this.Controls.Add(this.label_machineConfirmInfo);
            this.Controls.Add(this.button_sendConfirmData);
            this.Controls.Add(this.checkBox_confirmItem_4);
            this.Controls.Add(this.checkBox_confirmItem_3);
            this.Controls.Add(this.checkBox_confirmItem_2);
            this.Controls.Add(this.checkBox_confirmItem_1);
            this.Controls.Add(this.comboBox_machine);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_productInfo);
            this.Controls.Add(this.button_query);
            this.Controls.Add(this.textBox_barcode);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FrmFirstConfirm";
            this.Text = "FrmFirstConfirm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmFirstConfirm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmFirstConfirm_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
