#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace pelterio
{
    public partial class FrmMaterialOutcome : System.Windows.Forms.Form
    {
        /// <summary>
        /// 销毁所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.button_query = new System.Windows.Forms.Button();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label_materialInfo = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.god_a_id_textBox = new System.Windows.Forms.TextBox();
            this.label_materialRequestInfo = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.gmod_d_num_textBox = new System.Windows.Forms.TextBox();
            this.button_sendOutcomeData = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "材料出库";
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
            // textBox_barcode
            // 
            this.textBox_barcode.Location = new System.Drawing.Point(59, 28);
            this.textBox_barcode.MaxLength = 8;
            this.textBox_barcode.Name = "textBox_barcode";
            this.textBox_barcode.Size = new System.Drawing.Size(100, 23);
            this.textBox_barcode.TabIndex = 0;
            this.textBox_barcode.GotFocus += new System.EventHandler(this.textBox_barcode_GotFocus);
            this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.Text = "条码";
            // 
            // label_materialInfo
            // 
            this.label_materialInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label_materialInfo.Location = new System.Drawing.Point(3, 56);
            this.label_materialInfo.Name = "label_materialInfo";
            this.label_materialInfo.Size = new System.Drawing.Size(234, 20);
            this.label_materialInfo.Text = "2sp12345 12.3KG 锦锋";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 20);
            this.label2.Text = "大货ID";
            // 
            // god_a_id_textBox
            // 
            this.god_a_id_textBox.Location = new System.Drawing.Point(59, 81);
            this.god_a_id_textBox.MaxLength = 8;
            this.god_a_id_textBox.Name = "god_a_id_textBox";
            this.god_a_id_textBox.Size = new System.Drawing.Size(100, 23);
            this.god_a_id_textBox.TabIndex = 4;
            this.god_a_id_textBox.GotFocus += new System.EventHandler(this.god_a_id_textBox_GotFocus);
            this.god_a_id_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.god_a_id_textBox_KeyDown);
            // 
            // label_materialRequestInfo
            // 
            this.label_materialRequestInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label_materialRequestInfo.Location = new System.Drawing.Point(3, 109);
            this.label_materialRequestInfo.Name = "label_materialRequestInfo";
            this.label_materialRequestInfo.Size = new System.Drawing.Size(234, 20);
            this.label_materialRequestInfo.Text = "SW12345 请领xx.xKG";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 139);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 20);
            this.label5.Text = "实领数量";
            // 
            // gmod_d_num_textBox
            // 
            this.gmod_d_num_textBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.gmod_d_num_textBox.Location = new System.Drawing.Point(77, 135);
            this.gmod_d_num_textBox.MaxLength = 8;
            this.gmod_d_num_textBox.Name = "gmod_d_num_textBox";
            this.gmod_d_num_textBox.Size = new System.Drawing.Size(82, 26);
            this.gmod_d_num_textBox.TabIndex = 6;
            this.gmod_d_num_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gmod_d_num_textBox_KeyDown);
            // 
            // button_sendOutcomeData
            // 
            this.button_sendOutcomeData.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_sendOutcomeData.Location = new System.Drawing.Point(162, 269);
            this.button_sendOutcomeData.Name = "button_sendOutcomeData";
            this.button_sendOutcomeData.Size = new System.Drawing.Size(75, 48);
            this.button_sendOutcomeData.TabIndex = 8;
            this.button_sendOutcomeData.Text = "发送数据";
            this.button_sendOutcomeData.Click += new System.EventHandler(this.button_sendOutcomeData_Click);
            // 
            // FrmMaterialOutcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.button_sendOutcomeData);
            this.Controls.Add(this.gmod_d_num_textBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label_materialRequestInfo);
            this.Controls.Add(this.god_a_id_textBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_materialInfo);
            this.Controls.Add(this.button_query);
            this.Controls.Add(this.textBox_barcode);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FrmMaterialOutcome";
            this.Text = "FrmMaterialOutcome";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmMaterialOutcome_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMaterialOutcome_KeyDown);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.Button button_query;
        private System.Windows.Forms.TextBox textBox_barcode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_materialInfo;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox god_a_id_textBox;
        private System.Windows.Forms.Label label_materialRequestInfo;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox gmod_d_num_textBox;
        private System.Windows.Forms.Button button_sendOutcomeData;
    }
}
