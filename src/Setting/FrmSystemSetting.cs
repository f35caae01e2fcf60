/*
 * Settings menu form whose buttons do one of five things: replace startApp.exe under
 * GlobalManager.FlashName with bytes fetched through GlobalManager.SqlService, launch regedit.exe
 * or explorer.exe, return toward the login form, or close a window found by its title.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using pelterio.Common;

namespace pelterio.Setting
{
	public class FrmSystemSetting : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Button button_exit;
		private System.Windows.Forms.Button button_return;
		private System.Windows.Forms.Button button_regedit;
		private System.Windows.Forms.Button button_desktop;		
		private System.Windows.Forms.Button button_update;
		private System.ComponentModel.IContainer components = null;
		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.button_exit = new System.Windows.Forms.Button();
            this.button_return = new System.Windows.Forms.Button();
            this.button_regedit = new System.Windows.Forms.Button();
            this.button_desktop = new System.Windows.Forms.Button();
            this.button_update = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "系统设置";
            // 
            // button_exit
            // 
            this.button_exit.Location = new System.Drawing.Point(110, 156);
            this.button_exit.Name = "button_exit";
            this.button_exit.Size = new System.Drawing.Size(90, 52);
            this.button_exit.TabIndex = 0;
            this.button_exit.Text = "退出";
            this.button_exit.Click += new System.EventHandler(this.button_exit_Click);
            // 
            // button_return
            // 
            this.button_return.Location = new System.Drawing.Point(110, 98);
            this.button_return.Name = "button_return";
            this.button_return.Size = new System.Drawing.Size(90, 52);
            this.button_return.TabIndex = 1;
            this.button_return.Text = "返回";
            this.button_return.Click += new System.EventHandler(this.button_return_Click);
            // 
            // button_regedit
            // 
            this.button_regedit.Location = new System.Drawing.Point(3, 98);
            this.button_regedit.Name = "button_regedit";
            this.button_regedit.Size = new System.Drawing.Size(90, 52);
            this.button_regedit.TabIndex = 2;
            this.button_regedit.Text = "注册表";
            this.button_regedit.Click += new System.EventHandler(this.button_regedit_Click);
            // 
            // button_desktop
            // 
            this.button_desktop.Location = new System.Drawing.Point(3, 156);
            this.button_desktop.Name = "button_desktop";
            this.button_desktop.Size = new System.Drawing.Size(90, 52);
            this.button_desktop.TabIndex = 3;
            this.button_desktop.Text = "桌面";
            this.button_desktop.Click += new System.EventHandler(this.button_desktop_Click);
            // 
            // button_update
            // 
            this.button_update.Location = new System.Drawing.Point(3, 40);
            this.button_update.Name = "button_update";
            this.button_update.Size = new System.Drawing.Size(90, 52);
            this.button_update.TabIndex = 4;
            this.button_update.Text = "更新";
            this.button_update.Click += new System.EventHandler(this.button_update_Click);
            // 
            // FrmSystemSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.ControlBox = false;
            this.Controls.Add(this.button_update);
            this.Controls.Add(this.button_desktop);
            this.Controls.Add(this.button_regedit);
            this.Controls.Add(this.button_return);
            this.Controls.Add(this.button_exit);
            this.Menu = this.mainMenu1;
            this.Name = "FrmSystemSetting";
            this.Text = "看板生产管理系统";
            this.TopMost = true;
            this.ResumeLayout(false);

		}
		#endregion
		
		public FrmSystemSetting()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		private void button_update_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The returned element carries a value node holding the base64 file content and a
				// size node giving how many decoded bytes to write; the old file is deleted before
				// it is created again.
				System.Xml.XmlElement startAppHelper = (System.Xml.XmlElement)GlobalManager.SqlService.GetWinceStartApp();
				System.IO.FileInfo file = new System.IO.FileInfo(GlobalManager.FlashName + "/startApp.exe");	
				file.Delete();
				using (System.IO.FileStream fs = System.IO.File.Open(GlobalManager.FlashName + "/startApp.exe",System.IO.FileMode.Create,System.IO.FileAccess.Write))
				{
					// Any failure here, such as a missing node or a size larger than the decoded
					// data, lands in the catch and shows only the generic error message.
					fs.Write(System.Convert.FromBase64String(startAppHelper.SelectSingleNode("value").InnerText),0,int.Parse(startAppHelper.SelectSingleNode("size").InnerText));
				}
                MessageBox.Show("程序更新成功");
			}
			catch(Exception)
			{
				MessageBox.Show("程序更新时发生错误");
			}
		}

		private void button_regedit_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("regedit.exe","");
		}

		private void button_desktop_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("explorer.exe","");
		}

		private void button_return_Click(object sender, System.EventArgs e)
		{			
			// The login form is shown only when the menu form is hidden, and this form closes in
			// either case.
			if (!GlobalManager.MenuForm.Visible)
			{
				GlobalManager.LoginForm.Show();
			}
			Close();
		}

		private void button_exit_Click(object sender, System.EventArgs e)
		{			
			// Closes a window matched by its title through GlobalManager.CloseProcessByWindowText;
			// this form itself is not closed here.
			GlobalManager.CloseProcessByWindowText("手持程序更新");
		}
        
	}
}
