/*
 * Shows one message line above a confirm button in a small, borderless, always-on-top dialog.
 * Callers set the text with setMessageText before showing it, and the form closes with
 * DialogResult.OK on a click or on Enter.
 */
using System;
using System.Drawing;
using System.Windows.Forms; 

namespace pelterio.Common
{
    /// <summary>
    /// 信息显示页面
    /// </summary>
    public class ComShowMessage : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button button_confirm;
        private System.Windows.Forms.Label label_message;
        private System.ComponentModel.IContainer components = null;

        public ComShowMessage()
        {
            InitializeComponent();
        }
        #region 对外接口

        /// <summary>
        /// Replaces the label text. The label is 198 by 30 pixels at 12-point Tahoma, so longer
        /// text is cut off.
        /// </summary>
        public void setMessageText(string sMessage)
        {
            label_message.Text = sMessage;
        }
        #endregion
        #region 事件
        /// <summary>
        /// 当单击确定按钮时，触发相应，返回dialog ok.
        /// </summary>
        private void button_confirm_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void button_confirm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Sends Enter to the same close path as a click. The click handler ignores its
                // arguments, so passing nulls is harmless.
                this.button_confirm_Click(null, null);
            }
        }
        #endregion
        #region 自动生成部分
        /// <summary>
        /// 清理资源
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
            this.button_confirm = new System.Windows.Forms.Button();
            this.label_message = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button_confirm
            // 
            this.button_confirm.Location = new System.Drawing.Point(55, 39);
            this.button_confirm.Name = "button_confirm";
            this.button_confirm.Size = new System.Drawing.Size(90, 52);
            this.button_confirm.TabIndex = 0;
            this.button_confirm.Text = "确定";
            this.button_confirm.Click += new System.EventHandler(this.button_confirm_Click);
            this.button_confirm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.button_confirm_KeyDown);
            // 
            // label_message
            // 
            this.label_message.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.label_message.Location = new System.Drawing.Point(0, 6);
            this.label_message.Name = "label_message";
            this.label_message.Size = new System.Drawing.Size(198, 30);
            this.label_message.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ComShowMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(198, 95);
            this.ControlBox = false;
            this.Controls.Add(this.label_message);
            this.Controls.Add(this.button_confirm);
            this.Name = "ComShowMessage";
            this.Text = "系统信息";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
