/*
 * Starts the application with a main window whose only menu offers the rights dialog and exit;
 * that dialog is handed this window's own MainMenu.
 */
namespace Gardelia.RightsManage
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// 主窗口：其主菜单即为授权的对象
	/// </summary>
	internal class FrmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miSystem;
		private System.Windows.Forms.MenuItem miMenuPermissions;
		private System.Windows.Forms.MenuItem miExit;

		public FrmMain()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread for dialogs and the
		/// clipboard.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new FrmMain());
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miSystem = new System.Windows.Forms.MenuItem();
			this.miMenuPermissions = new System.Windows.Forms.MenuItem();
			this.miExit = new System.Windows.Forms.MenuItem();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.miSystem});
			// 
			// miSystem
			// 
			this.miSystem.Index = 0;
			this.miSystem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.miMenuPermissions,
																					 this.miExit});
			this.miSystem.Text = "系统管理";
			// 
			// miMenuPermissions
			// 
			this.miMenuPermissions.Index = 0;
			this.miMenuPermissions.Text = "用户菜单授权管理";
			this.miMenuPermissions.Click += new System.EventHandler(this.miMenuPermissions_Click);
			// 
			// miExit
			// 
			this.miExit.Index = 1;
			this.miExit.Text = "退出";
			this.miExit.Click += new System.EventHandler(this.miExit_Click);
			// 
			// FrmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Menu = this.mainMenu1;
			this.Name = "FrmMain";
			this.Text = "Security";

		}
		#endregion

		private void miMenuPermissions_Click(object sender, System.EventArgs e)
		{
			// Modal and owned by this window, so the main menu is unusable until the dialog
			// closes.
			new FrmMenuPermissions(this.Menu).ShowDialog(this);
		}

		private void miExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
