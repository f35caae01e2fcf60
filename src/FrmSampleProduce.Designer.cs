namespace pelterio
{
    partial class FrmSampleProduce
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
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_changePeople = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.textBox_detail = new System.Windows.Forms.TextBox();
            this.button_queryDetail = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_machine = new System.Windows.Forms.ComboBox();
            this.textBox_startNeedle = new System.Windows.Forms.TextBox();
            this.comboBox_group = new System.Windows.Forms.ComboBox();
            this.textBox_endNeedle = new System.Windows.Forms.TextBox();
            this.button_input = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_runNeedle = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "样机生产";
            // 
            // textBox_barcode
            // 
            this.textBox_barcode.Location = new System.Drawing.Point(81, 36);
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
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "样单条码";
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
            this.textBox_detail.Size = new System.Drawing.Size(232, 116);
            this.textBox_detail.TabIndex = 9;
            // 
            // button_queryDetail
            // 
            this.button_queryDetail.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_queryDetail.Location = new System.Drawing.Point(162, 269);
            this.button_queryDetail.Name = "button_queryDetail";
            this.button_queryDetail.Size = new System.Drawing.Size(75, 48);
            this.button_queryDetail.TabIndex = 11;
            this.button_queryDetail.Text = "查询明细";
            this.button_queryDetail.Click += new System.EventHandler(this.button_queryDetail_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(5, 186);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 20);
            this.label2.Text = "机台";
            // 
            // comboBox_machine
            // 
            this.comboBox_machine.Location = new System.Drawing.Point(46, 183);
            this.comboBox_machine.Name = "comboBox_machine";
            this.comboBox_machine.Size = new System.Drawing.Size(100, 23);
            this.comboBox_machine.TabIndex = 14;
            this.comboBox_machine.SelectedValueChanged += new System.EventHandler(this.comboBox_machine_SelectedValueChanged);
            // 
            // textBox_startNeedle
            // 
            this.textBox_startNeedle.Location = new System.Drawing.Point(152, 183);
            this.textBox_startNeedle.Name = "textBox_startNeedle";
            this.textBox_startNeedle.ReadOnly = true;
            this.textBox_startNeedle.Size = new System.Drawing.Size(85, 23);
            this.textBox_startNeedle.TabIndex = 15;
            this.textBox_startNeedle.TextChanged += new System.EventHandler(this.textBox_startNeedle_TextChanged);
            // 
            // comboBox_group
            // 
            this.comboBox_group.Location = new System.Drawing.Point(46, 209);
            this.comboBox_group.Name = "comboBox_group";
            this.comboBox_group.Size = new System.Drawing.Size(100, 23);
            this.comboBox_group.TabIndex = 18;
            // 
            // textBox_endNeedle
            // 
            this.textBox_endNeedle.Location = new System.Drawing.Point(152, 210);
            this.textBox_endNeedle.MaxLength = 7;
            this.textBox_endNeedle.Name = "textBox_endNeedle";
            this.textBox_endNeedle.Size = new System.Drawing.Size(85, 23);
            this.textBox_endNeedle.TabIndex = 19;
            this.textBox_endNeedle.TextChanged += new System.EventHandler(this.textBox_endNeedle_TextChanged);
            // 
            // button_input
            // 
            this.button_input.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_input.Location = new System.Drawing.Point(162, 237);
            this.button_input.Name = "button_input";
            this.button_input.Size = new System.Drawing.Size(75, 30);
            this.button_input.TabIndex = 20;
            this.button_input.Text = "录入";
            this.button_input.Click += new System.EventHandler(this.button_input_Click);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(5, 242);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 20);
            this.label4.Text = "开动针数";
            // 
            // textBox_runNeedle
            // 
            this.textBox_runNeedle.Location = new System.Drawing.Point(81, 239);
            this.textBox_runNeedle.MaxLength = 7;
            this.textBox_runNeedle.Name = "textBox_runNeedle";
            this.textBox_runNeedle.ReadOnly = true;
            this.textBox_runNeedle.Size = new System.Drawing.Size(75, 23);
            this.textBox_runNeedle.TabIndex = 25;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(5, 213);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 20);
            this.label3.Text = "班组";
            // 
            // FrmSampleProduce
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.textBox_runNeedle);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button_input);
            this.Controls.Add(this.textBox_endNeedle);
            this.Controls.Add(this.comboBox_group);
            this.Controls.Add(this.textBox_startNeedle);
            this.Controls.Add(this.comboBox_machine);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.button_queryDetail);
            this.Controls.Add(this.textBox_detail);
            this.Controls.Add(this.button_changePeople);
            this.Controls.Add(this.textBox_barcode);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FrmSampleProduce";
            this.Text = "FrmSampleProduce";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmSampleProduce_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmSampleProduce_KeyDown);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.TextBox textBox_barcode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_changePeople;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox textBox_detail;
        private System.Windows.Forms.Button button_queryDetail;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox_machine;
        private System.Windows.Forms.TextBox textBox_startNeedle;
        private System.Windows.Forms.ComboBox comboBox_group;
        private System.Windows.Forms.TextBox textBox_endNeedle;
        private System.Windows.Forms.Button button_input;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBox_runNeedle;
        private System.Windows.Forms.Label label3;
    }
}
