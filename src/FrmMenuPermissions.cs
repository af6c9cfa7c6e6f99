/*
 * Lets an administrator edit user groups, the users in each group and the main-menu items each
 * group may use, all held in the DA.DSMenuManage data set. The left tree has one root node per
 * group, with its department name in Tag, and one child node per user, with its user ID in Tag.
 * The right tree mirrors the application's MainMenu as check boxes. Edits to the group or user
 * fields, and to a group's checked menus, are written to the data set only when the selection
 * moves off that node, in tvUsers_AfterSelect. OK and Save first force such a selection change and
 * then persist the data set.
 */
namespace Gardelia.RightsManage
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Gardelia.Common;
	using System.Data;
	using Gardelia.DataAccess;
	using Infragistics.Win.UltraWinTree;

	/// <summary>
	/// FrmMenuPermissions 的摘要说明。
	/// </summary>
	internal class FrmMenuPermissions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.ImageList imageList1;
		private Infragistics.Win.UltraWinTree.UltraTree treeMenu;
		private System.Windows.Forms.Button btnAddGroup;
		private System.Windows.Forms.Button btnDelGroup;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ToolTip tt;
		private System.Windows.Forms.TreeView tvUsers;
		private System.Windows.Forms.ContextMenu cmTvUsers;
		private System.Windows.Forms.TextBox txtUserPwd;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtUserID;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel pnlUser;
		private System.Windows.Forms.Panel pnlGroup;
		private System.Windows.Forms.TextBox txtGroup;
		private System.Windows.Forms.MenuItem miAddGroup;
		private System.Windows.Forms.MenuItem miDelGroup;
		private System.Windows.Forms.MenuItem miAddUser;
		private System.Windows.Forms.MenuItem miDelUser;

		/// <summary>
		/// Node under the mouse at the last press on the menu tree; AfterCheck acts only on this
		/// node, so check changes made by code are ignored.
		/// </summary>
		private Infragistics.Win.UltraWinTree.UltraTreeNode tnMenuNow;

		private System.Windows.Forms.MainMenu _MainMenu;

		/// <summary>
		/// Node selected before the current one; AfterSelect commits the edits made for it and
		/// reads its group.
		/// </summary>
		private System.Windows.Forms.TreeNode tnUserLast=null;
		/// <summary>
		/// Node under the mouse at the last press on the user tree; the context-menu handlers act
		/// on it and may find it null.
		/// </summary>
		private System.Windows.Forms.TreeNode tnUserNow;
		private System.Windows.Forms.ComboBox cmbBM;
		private System.Windows.Forms.Label lblBM;

		/// <summary>
		/// Set only by a user click on the menu tree; the checked menus are saved for a group only
		/// when this is true, and it is cleared after each reload.
		/// </summary>
		private bool treeMenuChanged=false;
		private System.Windows.Forms.Button btnSave;
		public FrmMenuPermissions(MainMenu mm)
		{
			InitializeComponent();

			// The data set must be loaded before LoadItems and the Load handler read its tables.
			DA.LoadDSMenuManage();
			_MainMenu=mm;

			LoadItems(cmbBM);
		}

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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmMenuPermissions));
			Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tvUsers = new System.Windows.Forms.TreeView();
			this.cmTvUsers = new System.Windows.Forms.ContextMenu();
			this.miAddGroup = new System.Windows.Forms.MenuItem();
			this.miDelGroup = new System.Windows.Forms.MenuItem();
			this.miAddUser = new System.Windows.Forms.MenuItem();
			this.miDelUser = new System.Windows.Forms.MenuItem();
			this.pnlGroup = new System.Windows.Forms.Panel();
			this.cmbBM = new System.Windows.Forms.ComboBox();
			this.lblBM = new System.Windows.Forms.Label();
			this.txtGroup = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.pnlUser = new System.Windows.Forms.Panel();
			this.txtUserPwd = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtUserID = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panel5 = new System.Windows.Forms.Panel();
			this.btnDelGroup = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnAddGroup = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.treeMenu = new Infragistics.Win.UltraWinTree.UltraTree();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tt = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.pnlGroup.SuspendLayout();
			this.pnlUser.SuspendLayout();
			this.panel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeMenu)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnOK);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 469);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(576, 40);
			this.panel1.TabIndex = 0;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(488, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "取消";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.Location = new System.Drawing.Point(408, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.tabControl1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(200, 469);
			this.panel2.TabIndex = 1;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(200, 469);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.tvUsers);
			this.tabPage1.Controls.Add(this.pnlGroup);
			this.tabPage1.Controls.Add(this.pnlUser);
			this.tabPage1.Controls.Add(this.panel5);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(192, 444);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "用户列表";
			// 
			// tvUsers
			// 
			this.tvUsers.ContextMenu = this.cmTvUsers;
			this.tvUsers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvUsers.HideSelection = false;
			this.tvUsers.ImageIndex = -1;
			this.tvUsers.Location = new System.Drawing.Point(0, 0);
			this.tvUsers.Name = "tvUsers";
			this.tvUsers.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				 new System.Windows.Forms.TreeNode("管理员", new System.Windows.Forms.TreeNode[] {
																																									  new System.Windows.Forms.TreeNode("super(默认管理员)")}),
																				 new System.Windows.Forms.TreeNode("一般操作员")});
			this.tvUsers.SelectedImageIndex = -1;
			this.tvUsers.Size = new System.Drawing.Size(192, 224);
			this.tvUsers.TabIndex = 2;
			this.tvUsers.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvUsers_MouseDown);
			this.tvUsers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvUsers_AfterSelect);
			this.tvUsers.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvUsers_BeforeSelect);
			// 
			// cmTvUsers
			// 
			this.cmTvUsers.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.miAddGroup,
																					  this.miDelGroup,
																					  this.miAddUser,
																					  this.miDelUser});
			// 
			// miAddGroup
			// 
			this.miAddGroup.Index = 0;
			this.miAddGroup.Text = "增加用户组";
			this.miAddGroup.Click += new System.EventHandler(this.miAddGroup_Click);
			// 
			// miDelGroup
			// 
			this.miDelGroup.Index = 1;
			this.miDelGroup.Text = "删除用户组";
			this.miDelGroup.Click += new System.EventHandler(this.miDelGroup_Click);
			// 
			// miAddUser
			// 
			this.miAddUser.Index = 2;
			this.miAddUser.Text = "增加用户";
			this.miAddUser.Click += new System.EventHandler(this.miAddUser_Click);
			// 
			// miDelUser
			// 
			this.miDelUser.Index = 3;
			this.miDelUser.Text = "删除用户";
			this.miDelUser.Click += new System.EventHandler(this.miDelUser_Click);
			// 
			// pnlGroup
			// 
			this.pnlGroup.Controls.Add(this.cmbBM);
			this.pnlGroup.Controls.Add(this.lblBM);
			this.pnlGroup.Controls.Add(this.txtGroup);
			this.pnlGroup.Controls.Add(this.label4);
			this.pnlGroup.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlGroup.Location = new System.Drawing.Point(0, 224);
			this.pnlGroup.Name = "pnlGroup";
			this.pnlGroup.Size = new System.Drawing.Size(192, 76);
			this.pnlGroup.TabIndex = 4;
			this.pnlGroup.Visible = false;
			// 
			// cmbBM
			// 
			this.cmbBM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBM.Location = new System.Drawing.Point(64, 48);
			this.cmbBM.Name = "cmbBM";
			this.cmbBM.Size = new System.Drawing.Size(121, 20);
			this.cmbBM.TabIndex = 11;
			// 
			// lblBM
			// 
			this.lblBM.Location = new System.Drawing.Point(8, 48);
			this.lblBM.Name = "lblBM";
			this.lblBM.Size = new System.Drawing.Size(64, 23);
			this.lblBM.TabIndex = 10;
			this.lblBM.Text = "所属部门:";
			this.lblBM.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtGroup
			// 
			this.txtGroup.Location = new System.Drawing.Point(64, 16);
			this.txtGroup.Name = "txtGroup";
			this.txtGroup.Size = new System.Drawing.Size(120, 21);
			this.txtGroup.TabIndex = 9;
			this.txtGroup.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(54, 23);
			this.label4.TabIndex = 8;
			this.label4.Text = "用户组:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlUser
			// 
			this.pnlUser.Controls.Add(this.txtUserPwd);
			this.pnlUser.Controls.Add(this.label3);
			this.pnlUser.Controls.Add(this.txtUserName);
			this.pnlUser.Controls.Add(this.label2);
			this.pnlUser.Controls.Add(this.txtUserID);
			this.pnlUser.Controls.Add(this.label1);
			this.pnlUser.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlUser.Location = new System.Drawing.Point(0, 300);
			this.pnlUser.Name = "pnlUser";
			this.pnlUser.Size = new System.Drawing.Size(192, 120);
			this.pnlUser.TabIndex = 3;
			this.pnlUser.Visible = false;
			// 
			// txtUserPwd
			// 
			this.txtUserPwd.Location = new System.Drawing.Point(72, 81);
			this.txtUserPwd.MaxLength = 8;
			this.txtUserPwd.Name = "txtUserPwd";
			this.txtUserPwd.PasswordChar = '*';
			this.txtUserPwd.Size = new System.Drawing.Size(112, 21);
			this.txtUserPwd.TabIndex = 11;
			this.txtUserPwd.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(10, 81);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 23);
			this.label3.TabIndex = 10;
			this.label3.Text = "用户密码:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new System.Drawing.Point(72, 49);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(112, 21);
			this.txtUserName.TabIndex = 9;
			this.txtUserName.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(10, 49);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 23);
			this.label2.TabIndex = 8;
			this.label2.Text = "用户名称:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtUserID
			// 
			this.txtUserID.Location = new System.Drawing.Point(72, 17);
			this.txtUserID.Name = "txtUserID";
			this.txtUserID.Size = new System.Drawing.Size(112, 21);
			this.txtUserID.TabIndex = 7;
			this.txtUserID.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 23);
			this.label1.TabIndex = 6;
			this.label1.Text = "用户代码:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.btnDelGroup);
			this.panel5.Controls.Add(this.btnAddGroup);
			this.panel5.Controls.Add(this.btnSave);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel5.Location = new System.Drawing.Point(0, 420);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(192, 24);
			this.panel5.TabIndex = 0;
			// 
			// btnDelGroup
			// 
			this.btnDelGroup.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnDelGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDelGroup.ImageIndex = 1;
			this.btnDelGroup.ImageList = this.imageList1;
			this.btnDelGroup.Location = new System.Drawing.Point(128, 0);
			this.btnDelGroup.Name = "btnDelGroup";
			this.btnDelGroup.Size = new System.Drawing.Size(64, 23);
			this.btnDelGroup.TabIndex = 1;
			this.btnDelGroup.Text = "删除";
			this.btnDelGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tt.SetToolTip(this.btnDelGroup, "删除");
			this.btnDelGroup.Click += new System.EventHandler(this.miDelGroup_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnAddGroup
			// 
			this.btnAddGroup.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnAddGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAddGroup.ImageIndex = 0;
			this.btnAddGroup.ImageList = this.imageList1;
			this.btnAddGroup.Location = new System.Drawing.Point(0, 0);
			this.btnAddGroup.Name = "btnAddGroup";
			this.btnAddGroup.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnAddGroup.Size = new System.Drawing.Size(64, 23);
			this.btnAddGroup.TabIndex = 0;
			this.btnAddGroup.Text = "添加组";
			this.btnAddGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tt.SetToolTip(this.btnAddGroup, "增加用户组");
			this.btnAddGroup.Visible = false;
			this.btnAddGroup.Click += new System.EventHandler(this.miAddGroup_Click);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSave.ImageIndex = 3;
			this.btnSave.ImageList = this.imageList1;
			this.btnSave.Location = new System.Drawing.Point(64, 0);
			this.btnSave.Name = "btnSave";
			this.btnSave.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnSave.Size = new System.Drawing.Size(64, 23);
			this.btnSave.TabIndex = 0;
			this.btnSave.Text = "保 存";
			this.btnSave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSave.Visible = false;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(200, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 469);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			// 
			// treeMenu
			// 
			this.treeMenu.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeMenu.Location = new System.Drawing.Point(3, 17);
			this.treeMenu.Name = "treeMenu";
			_override1.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
			this.treeMenu.Override = _override1;
			this.treeMenu.Size = new System.Drawing.Size(367, 449);
			this.treeMenu.TabIndex = 3;
			this.treeMenu.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeMenu_MouseDown);
			this.treeMenu.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.treeMenu_AfterCheck);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.treeMenu);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(203, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(373, 469);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "菜单授权";
			// 
			// FrmMenuPermissions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(576, 509);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "FrmMenuPermissions";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "用户菜单授权管理";
			this.Load += new System.EventHandler(this.FrmMenuPermissions_Load);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.pnlGroup.ResumeLayout(false);
			this.pnlUser.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeMenu)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The menu tree must exist before the user tree is selected, because selecting a node
		/// loads that group's checks into it.
		/// </summary>
		private void FrmMenuPermissions_Load(object sender, System.EventArgs e)
		{
			LoadMenuToTree(this.treeMenu);
			LoadUserToTree(this.tvUsers);
			
			// Index 0 is the blank entry that LoadItems always adds first.
			cmbBM.SelectedIndex=0;
			// tnUserLast is still null here, so AfterSelect treats this as a group change and
			// loads this group's menus; at least one group row is assumed.
			this.tvUsers.SelectedNode=this.tvUsers.Nodes[0];

			btnDelGroup.Visible=false;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Moving the selection makes AfterSelect commit pending edits for the node being left
			// before the save.
			this.tvUsers.SelectedNode=this.tvUsers.Nodes[0];
			DA.SaveDSMenuManage();

			this.Close();
		}
		/// <summary>
		/// 设置菜单树，判断是否用户组则全选中，否则从数据库中找相应的菜单，将其选中
		/// </summary>
		/// <param name="tree"></param>
		private void LoadGroupMenu(string group,UltraTree tree)
		{
			// Clearing it makes AfterCheck ignore the check changes below.
			tnMenuNow=null;//以下是程序设置的选中状态，不是用户点击的节点
			tree.BeginUpdate();
	
			// The admin group gets every menu with no lookup. Other groups are cleared, then each
			// stored menu name is checked along with its subtree, and parent states are
			// recomputed.
			if(group==DA.AdminGroup)
			{
				tree.Nodes[0].CheckedState=CheckState.Checked;
				ToggleAllChildNodes(tree.Nodes[0],CheckState.Checked);
			}
			else
			{
				tree.Nodes[0].CheckedState=CheckState.Unchecked;
				ToggleAllChildNodes(tree.Nodes[0],CheckState.Unchecked);
				DataView dv=DA.GetGroupMenu(group,false);
				for(int i=0;i<=dv.Count-1;i++)
				{
					SetNodeCheck(tree.Nodes[0],(string)dv[i][DA.MenuTableInfo.FieldMenu]);
				}
				CalCheckState(tree.Nodes[0]);

			}

			tree.EndUpdate();
		}
		/// <summary>
		/// 对树的选择状态进行分析
		/// </summary>
		/// <param name="node"></param>
		private void CalCheckState(UltraTreeNode node)
		{
			// A checked node already has its whole subtree checked by SetNodeCheck, so only
			// unchecked nodes need their children counted.
			if(node.CheckedState!=CheckState.Unchecked)
			{
				return;
			}
			int nSelected=0,nUnSelected=0,nIndeter=0;
			foreach(UltraTreeNode tn in node.Nodes)
			{
				if(tn.Nodes.Count>0)
				{
					// Children are resolved first so their final state is counted.
					CalCheckState(tn);
				}
				switch(tn.CheckedState)
				{
					case CheckState.Unchecked:
						nUnSelected+=1;
						break;
					case CheckState.Checked:
						nSelected+=1;
						break;
					case CheckState.Indeterminate:
						nIndeter+=1;
						break;
				}
			}
			// Example: 3 children with 1 checked and 2 unchecked gives Indeterminate, and an
			// Indeterminate child also gives Indeterminate; all unchecked leaves the node
			// unchecked.
			if(nSelected!=node.Nodes.Count && nUnSelected!=node.Nodes.Count)
			{
				node.CheckedState=CheckState.Indeterminate;
			}
			else if(nSelected==node.Nodes.Count)
			{
				node.CheckedState=CheckState.Checked;
			}
		}

		/// <summary>
		/// 设置某个菜单节点选中状态
		/// </summary>
		/// <param name="tn"></param>
		/// <param name="NodeText"></param>
		private void SetNodeCheck(UltraTreeNode tn,string NodeText)
		{
			// Searches depth first by display text only; at each level it stops at the first
			// matching child and checks that child's entire subtree.
			if(tn.Nodes.Count>0)
			{
				foreach(UltraTreeNode tn1 in tn.Nodes)
				{
					if(tn1.Text==NodeText)
					{
						tn1.CheckedState=CheckState.Checked;
						ToggleAllChildNodes(tn1,CheckState.Checked);
						return;
					}
					else
						SetNodeCheck(tn1,NodeText);
				}
			}
		}
		/// <summary>
		/// 将已选择的树节点保存
		/// </summary>
		/// <param name="node"></param>
		private void SaveGroupMenu(string group,UltraTree tree)
		{
			//先删除该组的原有菜单
			Pub.DeleteFromDataView(DA.DSMenuManage.Tables["Menu"].DefaultView,DA.MenuTableInfo.FieldGroup,group);
			// The rows written are the inverse of LoadGroupMenu, so a reload restores the same
			// checks.
			GetCheckedNodeToDataTable(tree.Nodes[0],DA.DSMenuManage.Tables["Menu"],group);
		}
		/// <summary>
		/// 将已选择的树节点添加到DataTable中
		/// </summary>
		/// <param name="node"></param>
		/// <param name="dt"></param>
		private void GetCheckedNodeToDataTable(UltraTreeNode node,DataTable dt,string group)
		{
			// Writes one row per fully checked node without its descendants, and descends only
			// into partly checked nodes. Example: File checked with all its children and Edit
			// partly checked with only Copy checked gives rows "File" and "Copy". The root itself
			// is never written.
			DataRow dr;
			if(node.Nodes.Count>0)
			{
				foreach(UltraTreeNode tn in node.Nodes)
				{
					switch(tn.CheckedState)
					{
						case CheckState.Checked:
							dr=dt.NewRow();
							dr[DA.MenuTableInfo.FieldGroup]=group;
							dr[DA.MenuTableInfo.FieldMenu]=tn.Text;
							dt.Rows.Add(dr);
							break;
						case CheckState.Indeterminate:
							GetCheckedNodeToDataTable(tn,dt,group);
							break;
					}
				}
			}
		}

		/// <summary>
		/// 菜单选择改变所有的子节点也都改变
		/// </summary>
		/// <param name="tn"></param>
		/// <param name="NodeChecked"></param>
		private void ToggleAllChildNodes(UltraTreeNode tn, CheckState NodeChecked)
		{
			// Sets every descendant, not just direct children.
			foreach(UltraTreeNode tn1 in tn.Nodes)
			{
				tn1.CheckedState =NodeChecked;

				ToggleAllChildNodes(tn1, NodeChecked);
			}

		}
//==============================================================================================

		/// <summary>
		/// 将组与用户加载到树中
		/// </summary>
		private void LoadUserToTree(TreeView tree)
		{
			TreeNode tn;

			tree.BeginUpdate();
			tree.Nodes.Clear();
			foreach(DataRow dr in DA.DSMenuManage.Tables["Group"].Rows)
			{
				// Group name becomes the node text and the department text becomes the Tag that
				// AfterSelect compares with cmbBM.
				tn=tree.Nodes.Add((string)dr[DA.GroupTableInfo.FieldGroup]);
				tn.Tag=dr[DA.GroupTableInfo.FieldBM].ToString();
				AddGroupUsers(tn);
			}
			tree.ExpandAll();
			tree.EndUpdate();
		}

		private void AddGroupUsers(TreeNode tnGroup)
		{
			// Single quotes are doubled for the filter expression, so the group O'Neil is matched
			// as 'O''Neil'. Users are ordered by user name.
			DataRow[] drFind=DA.DSMenuManage.Tables["User"].Select(string.Format("{0}='{1}'",DA.UserTableInfo.FieldGroup,tnGroup.Text.Replace("'","''")),DA.UserTableInfo.FieldUserName);
			if(drFind.Length>0)
			{
				TreeNode tn1;
				foreach(DataRow dr1 in drFind)
				{
					tn1=tnGroup.Nodes.Add((string)dr1[DA.UserTableInfo.FieldUserName]);
					tn1.Tag=(string)dr1[DA.UserTableInfo.FieldUserID];
				}
			}
		}

		private void LoadMenuToTree(UltraTree tree)
		{
			tree.BeginUpdate();
			tree.Nodes.Clear();
			// The root node is titled with the caption of the form that owns the menu, and only
			// the root is tri-state.
			UltraTreeNode tn=tree.Nodes.Add(_MainMenu.GetForm().Text);
			tn.Override.NodeStyle=NodeStyle.CheckBoxTriState;
			LoadChildMenuToTree(_MainMenu.MenuItems,tree.Nodes[0]);
			tree.ExpandAll();
			tree.EndUpdate();
		}

		private void LoadChildMenuToTree(Menu.MenuItemCollection Items,UltraTreeNode node)
		{
			UltraTreeNode tn;			

			foreach(MenuItem mi in Items)
			{
				// Separator items are skipped.
				if(mi.Text!="-")
				{
					tn=node.Nodes.Add(mi.Text);
					LoadChildMenuToTree(mi.MenuItems,tn);
				}
			}
		}

		/// <summary>
		/// 角色菜单授权树右键菜单选择时，记忆当前的节点
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeMenu_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			tnMenuNow=((UltraTree)sender).GetNodeFromPoint(new Point(e.X,e.Y));
		}

		private void treeMenu_AfterCheck(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
		{
			// Check changes made by code also raise AfterCheck; only the clicked node is acted on,
			// and those changes then spread down to all children and up to every ancestor.
			if(e.TreeNode==tnMenuNow)
			{
				this.treeMenuChanged=true;
				// A click that leaves the node Indeterminate is treated as Unchecked.
				if(e.TreeNode.CheckedState==CheckState.Indeterminate)
					e.TreeNode.CheckedState=CheckState.Unchecked;
				ToggleAllChildNodes(e.TreeNode,e.TreeNode.CheckedState);

				SetParentTreeCheckedState(e.TreeNode);
			}
		}

		private void SetParentTreeCheckedState(UltraTreeNode tn)
		{
			if(tn.Parent!=null)
			{
				// Indeterminate siblings count as neither, so one Indeterminate sibling makes the
				// parent Indeterminate.
				int nChecked=0,nUnChecked=0;
				//如果父节点所有子节点选中则父节点为选中，如果子节点全部没有选中则父节点没被选中否则为中间态
				for(int i=0;i<=tn.Parent.Nodes.Count-1;i++)
				{
					switch(tn.Parent.Nodes[i].CheckedState)
					{
						case CheckState.Unchecked:
							nUnChecked+=1;
							break;
						case CheckState.Checked:
							nChecked+=1;
							break;
					}
				}
				CheckState chk;
				if(nChecked==tn.Parent.Nodes.Count)
					chk=CheckState.Checked;
				else if(nUnChecked==tn.Parent.Nodes.Count)
					chk=CheckState.Unchecked;
				else
					chk=CheckState.Indeterminate;
				tn.Parent.CheckedState =chk;

				// Walks up to the root, recomputing each ancestor.
				SetParentTreeCheckedState(tn.Parent);
			}

		}

		/// <summary>
		/// 用户右键菜单选择时，记忆当前的节点
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvUsers_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			tnUserNow=((TreeView)sender).GetNodeAt(e.X, e.Y);

			// Right-click offers Add group on empty space, Delete user on a user node, and Delete
			// group plus Add user on a group node.
			if(e.Button==MouseButtons.Right)
			{
				foreach(MenuItem mi in cmTvUsers.MenuItems)
				{
					mi.Visible=false;
				}
				
				if(tnUserNow==null)
				{
					miAddGroup.Visible=true;
				}
				else if(tnUserNow.Parent!=null)
				{
					miDelUser.Visible=true;
				}
				else
				{
					miDelGroup.Visible=true;
					miAddUser.Visible=true;
				}
			}
		}

		private void tvUsers_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			//如果用户变化则判断是否保存菜单

			if(tnUserLast!=null)
			{
				// Validates the edit of the node being left: a renamed non-admin group must not
				// match an existing group, and a changed user ID must not match an existing user.
				// Either conflict cancels the selection change.
				if(tnUserLast.Parent==null)
				{
					if(tnUserLast.Text!=DA.AdminGroup && tnUserLast.Text!=this.txtGroup.Text)
					{
						DataRowView drvGroup=Pub.FindInDataView(DA.DSMenuManage.Tables["Group"].DefaultView,DA.GroupTableInfo.FieldGroup,this.txtGroup.Text);
						if(drvGroup!=null)
						{
							MessageBox.Show("该组已存在！");
							e.Cancel=true;
						}
					}
				}
				else
				{
					if((string)tnUserLast.Tag!=this.txtUserID.Text)
					{
						DataRowView drvUser=Pub.FindInDataView(DA.DSMenuManage.Tables["User"].DefaultView,DA.UserTableInfo.FieldUserID,this.txtUserID.Text);
						if(drvUser!=null)
						{
							MessageBox.Show("该用户已存在！");
							e.Cancel=true;
						}
					}
				}
			}
		}

		private void tvUsers_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			bool bChanged=false;
			// The group of a user node is its parent's text. Example: moving from a user under "A"
			// to the "A" group node keeps groupNow equal to groupLast, so no save or reload
			// happens.
			string groupLast="",groupNow=e.Node.Text;
			if(tnUserLast==null)
			{
				bChanged=true;
			}
			else
			{
				groupLast=tnUserLast.Text;//若该节点是parent则是自己的组
				if(tnUserLast.Parent!=null)
					groupLast=tnUserLast.Parent.Text;
				if(e.Node.Parent!=null)
					groupNow=e.Node.Parent.Text;

				if(groupNow!=groupLast)
				{
					bChanged=true;
				}

			}

			//如果用户改变则保存菜单信息
			if(tnUserLast!=null)
			{
				// Menus are saved under groupLast before any rename of that group row below.
				if(bChanged && this.treeMenuChanged && groupLast!=DA.AdminGroup)
				{
					SaveGroupMenu(groupLast,this.treeMenu);
				}

				if(tnUserLast.Parent==null)
				{
					//并保存部门信息
					if(!groupLast.Equals(this.txtGroup.Text) || !tnUserLast.Tag.ToString().Equals(this.cmbBM.Text))
					{
						DataRowView drvGroup=Pub.FindInDataView(DA.DSMenuManage.Tables["Group"].DefaultView,DA.GroupTableInfo.FieldGroup,groupLast);
						if(drvGroup!=null)
						{
							drvGroup[DA.GroupTableInfo.FieldGroup]=this.txtGroup.Text;
							drvGroup[DA.GroupTableInfo.FieldBM]=cmbBM.Text;
							tnUserLast.Text=this.txtGroup.Text;
							tnUserLast.Tag=cmbBM.Text;
						}
					}
				}
				else
				{
					DataRowView drvUser=Pub.FindInDataView(DA.DSMenuManage.Tables["User"].DefaultView,DA.UserTableInfo.FieldUserID,(string)tnUserLast.Tag);
					if(drvUser!=null)
					{
						// The stored password is decrypted for comparison; if the name, ID or
						// password differs, all three are rewritten and the password is encrypted
						// again.
						if(tnUserLast.Text!=txtUserName.Text || tnUserLast.Tag.ToString()!=txtUserID.Text || DA.DBProvider.Encrypter.DecryptString(drvUser[DA.UserTableInfo.FieldUserPwd].ToString())!=txtUserPwd.Text)
						{
							drvUser[DA.UserTableInfo.FieldUserID]=txtUserID.Text;
							drvUser[DA.UserTableInfo.FieldUserName]=txtUserName.Text;
							drvUser[DA.UserTableInfo.FieldUserPwd]=DA.DBProvider.Encrypter.EncryptString(this.txtUserPwd.Text);

							tnUserLast.Text=this.txtUserName.Text;
							tnUserLast.Tag=txtUserID.Text;
						}
					}
				}
			}
			// Must come after the commits above, which still read the node being left.
			tnUserLast=e.Node;

			if(bChanged)
			{
				// The flag is cleared after the reload because the reload's check changes are not
				// user edits.
				LoadGroupMenu(groupNow,this.treeMenu);
				this.treeMenuChanged=false;
			}

			if(e.Node.Parent==null)
			{
				// The admin group's menus and group fields cannot be edited.
				if(e.Node.Text==DA.AdminGroup)
				{
					treeMenu.Enabled=false;
					pnlGroup.Enabled=false;
				}
				else
				{
					treeMenu.Enabled=true;
					pnlGroup.Enabled=true;
				}

				pnlGroup.Visible=true;
				pnlUser.Visible=false;
				this.txtGroup.Text=e.Node.Text;
				cmbBM.Text=e.Node.Tag.ToString();
			}
			else
			{
				txtUserID.Text=(string)e.Node.Tag;
				txtUserName.Text=e.Node.Text;
				if((string)e.Node.Tag==DA.AdminUserID)
				{
					txtUserID.Enabled=false;
					txtUserName.Enabled=false;
				}
				else
				{
					txtUserID.Enabled=true;
					txtUserName.Enabled=true;
				}
				// Menus are granted per group, so the menu tree is disabled while a user is shown.
				treeMenu.Enabled=false;
				this.pnlGroup.Visible=false;
				this.pnlUser.Visible=true;
				
				DataRowView drvUser=Pub.FindInDataView(DA.DSMenuManage.Tables["User"].DefaultView,DA.UserTableInfo.FieldUserID,(string)e.Node.Tag);
				if(drvUser!=null)
				{
					this.txtUserPwd.Text=DA.DBProvider.Encrypter.DecryptString(drvUser[DA.UserTableInfo.FieldUserPwd].ToString());
				}
			}
		}

		private void miAddGroup_Click(object sender, System.EventArgs e)
		{
			// The new group is added as a root node with no users and as a Group row; a name that
			// already exists is rejected.
			FrmGroup fg=new FrmGroup();
			Pub.InitDialogForm(fg);
			if(fg.ShowDialog(this)==DialogResult.OK)
			{
				DataRowView drvGroup=Pub.FindInDataView(DA.DSMenuManage.Tables["Group"].DefaultView,DA.GroupTableInfo.FieldGroup,fg.Group);
				if(drvGroup!=null)
				{
					MessageBox.Show(this,"该组已经存在！");
				}
				else
				{
					//增加到树中
					TreeNode tn=this.tvUsers.Nodes.Add(fg.Group);
					tn.Tag=fg.BM;
					//增加到数据库中
					DataRow dr=DA.DSMenuManage.Tables["Group"].NewRow();
					dr[DA.GroupTableInfo.FieldGroup]=fg.Group;
					dr[DA.GroupTableInfo.FieldBM]=fg.BM;
					DA.DSMenuManage.Tables["Group"].Rows.Add(dr);
				}
			}
			fg.Dispose();
		}

		private void miDelGroup_Click(object sender, System.EventArgs e)
		{
			try
			{
				//先选中首节点，保存当前节点的修改后再删除
				this.tvUsers.SelectedNode=this.tvUsers.Nodes[0];
				string group=tnUserNow.Text;
				if(tnUserNow.Text==DA.AdminGroup)
				{
					MessageBox.Show(DA.AdminGroup+"组不能删除！");
					return;
				}
				if(tnUserNow.Nodes.Count>0)
				{
					if(MessageBox.Show("该用户组已含有用户，删除组将同时删除组下所有用户，确定要删除吗？","提示",MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation)!=DialogResult.Yes)
					{
						return;
					}
				}

				if(tnUserNow!=null)
				{
					tnUserNow.Remove();//删除本地树
					// Only rows in the Group table matching the name are deleted here.
					DeleteGroup(group);
				}
			}
			catch (Exception)
			{
				MessageBox.Show("您没有选中用户组!请重新选择!");
			}

		}

		private void DeleteGroup(string group)
		{
			Pub.DeleteFromDataView(DA.DSMenuManage.Tables["Group"].DefaultView,DA.GroupTableInfo.FieldGroup,group);
		}
		private void miAddUser_Click(object sender, System.EventArgs e)
		{
			// Selecting the clicked group commits pending edits and loads that group before the
			// dialog opens.
			this.tvUsers.SelectedNode=this.tnUserNow;
			FrmUser fu=new FrmUser();
			Pub.InitDialogForm(fu);
			if(fu.ShowDialog(this)==DialogResult.OK)
			{
				DataRowView drvUser=Pub.FindInDataView(DA.DSMenuManage.Tables["User"].DefaultView,DA.UserTableInfo.FieldUserID,fu.UserID);
				if(drvUser!=null)
				{
					MessageBox.Show(this,"该用户代码已经存在！");
				}
				else
				{
					//增加到树中
					TreeNode tn=tnUserNow.Nodes.Add(fu.UserName);
					tn.Tag=fu.UserID;
					tn.ExpandAll();
					//增加到数据库中
					DataRow dr=DA.DSMenuManage.Tables["User"].NewRow();
					dr[DA.UserTableInfo.FieldUserID]=fu.UserID;
					dr[DA.UserTableInfo.FieldUserName]=fu.UserName;
					// The user's group is the clicked group node's text, and the password is
					// stored encrypted.
					dr[DA.UserTableInfo.FieldGroup]=tnUserNow.Text;
					dr[DA.UserTableInfo.FieldUserPwd]=DA.DBProvider.Encrypter.EncryptString(fu.UserPwd);
					DA.DSMenuManage.Tables["User"].Rows.Add(dr);
				}
			}
			fu.Dispose();
		}

		private void miDelUser_Click(object sender, System.EventArgs e)
		{
			// Commits pending edits before the node is removed; the built-in admin user cannot be
			// deleted.
			this.tvUsers.SelectedNode=this.tvUsers.Nodes[0];
			string userid=(string)tnUserNow.Tag;
			if(userid==DA.AdminUserID)
			{
				MessageBox.Show(DA.AdminUserName+"是系统预置用户，不能删除！");
			}
			else
			{
				tnUserNow.Remove();//删除本地树
				Pub.DeleteFromDataView(DA.DSMenuManage.Tables["User"].DefaultView,DA.UserTableInfo.FieldUserID,userid);
			}
		}

		private void LoadItems(ComboBox cmb)
		{
			//清空部门代码
			cmb.Items.Clear();
			// A leading blank entry allows "no department". Department names come from the "mc"
			// column, with duplicates added once; without DA.DVBM the department controls are
			// hidden.
			cmb.Items.Add("");
			if(DA.DVBM!=null)
			{
				string bmname;
				int index;
				foreach(DataRowView dr in DA.DVBM)
				{
					bmname=dr["mc"].ToString();
					index=cmb.Items.IndexOf(bmname);
					//进行名称是否重复检查
					if(index==-1)
						cmb.Items.Add(bmname);
				}
			}
			else
			{
				this.lblBM.Visible=false;
				this.cmbBM.Visible=false;
			}
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Same commit-then-save steps as OK, but the form stays open.
			this.tvUsers.SelectedNode=this.tvUsers.Nodes[0];
			DA.SaveDSMenuManage();
		}
	}
}
