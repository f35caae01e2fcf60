namespace pelterio
{
    partial class FrmExamineThird
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_changePeople = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.textBox_detail = new System.Windows.Forms.TextBox();
            this.button_queryDetail = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "条检";
            // 
            // textBox_barcode
            // 
            this.textBox_barcode.Location = new System.Drawing.Point(61, 36);
            this.textBox_barcode.MaxLength = 8;
            this.textBox_barcode.Name = "textBox_barcode";
            this.textBox_barcode.Size = new System.Drawing.Size(100, 23);
            this.textBox_barcode.TabIndex = 2;
            this.textBox_barcode.Text = " ";
            this.textBox_barcode.GotFocus += new System.EventHandler(this.textBox_barcode_GotFocus);
            this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(5, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.Text = "条码";
            // 
            // button_changePeople
            // 
            this.button_changePeople.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_changePeople.Location = new System.Drawing.Point(5, 269);
            this.button_changePeople.Name = "button_changePeople";
            this.button_changePeople.Size = new System.Drawing.Size(75, 48);
            this.button_changePeople.TabIndex = 7;
            this.button_changePeople.Text = "切换人员";
            this.button_changePeople.Click += new System.EventHandler(this.button_changePeople_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // textBox_detail
            // 
            this.textBox_detail.Location = new System.Drawing.Point(5, 65);
            this.textBox_detail.Multiline = true;
            this.textBox_detail.Name = "textBox_detail";
            this.textBox_detail.Size = new System.Drawing.Size(232, 198);
            this.textBox_detail.TabIndex = 9;
            // 
            // button_queryDetail
            // 
            this.button_queryDetail.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_queryDetail.Location = new System.Drawing.Point(162, 269);
            this.button_queryDetail.Name = "button_queryDetail";
            this.button_queryDetail.Size = new System.Drawing.Size(75, 48);
            this.button_queryDetail.TabIndex = 12;
            this.button_queryDetail.Text = "查询明细";
            this.button_queryDetail.Click += new System.EventHandler(this.button_queryDetail_Click);
            // 
            // FrmExamineThird
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.button_queryDetail);
            this.Controls.Add(this.textBox_detail);
            this.Controls.Add(this.button_changePeople);
            this.Controls.Add(this.textBox_barcode);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FrmExamineThird";
            this.Text = "FrmExamineThird";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmExamineThird_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmExamineThird_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.TextBox textBox_barcode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_changePeople;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox textBox_detail;
        private System.Windows.Forms.Button button_queryDetail;
    }
}
