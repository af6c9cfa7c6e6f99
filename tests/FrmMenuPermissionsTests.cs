/*
 * Drives the rights dialog as a user would, through FrmMain's menu. Open arms polling timers and
 * then clicks the menu item; the click stays inside the dialog's modal loop, where one timer runs
 * the test body and another records and answers each message box. Private controls and handlers of
 * the dialog are reached by reflection through Get and Call. An exception from a timer is kept in
 * error and rethrown once the dialog has closed.
 */
namespace Gardelia.RightsManage.Tests
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using Infragistics.Win.UltraWinTree;
	using Xunit;

	/// <summary>
	/// 从主窗口的菜单打开用户菜单授权管理，像用户那样操作；每个测试从新的数据文件开始：
	/// 管理员(默认管理员，部门“财务部”)、dev、ops(User1，已授权“退出”)
	/// </summary>
	public class FrmMenuPermissionsTests
	{
		/// <summary>
		/// Same path DA computes privately, so each test can delete and read the data file.
		/// </summary>
		private static readonly string DataFile=Path.Combine(Path.GetDirectoryName(typeof(DA).Assembly.Location),"MenuManage.xml");
		private const BindingFlags Private=BindingFlags.Instance|BindingFlags.NonPublic;
		/// <summary>
		/// First failure raised inside a timer callback; later ones are dropped by the ?? in
		/// WhenShown.
		/// </summary>
		private Exception error;
		private List<string> messages=new List<string>();
		/// <summary>
		/// Result given to every message box; Yes accepts a confirmation.
		/// </summary>
		private DialogResult answer=DialogResult.OK;
		/// <summary>
		/// Dialog under test, set when WhenShown finds it.
		/// </summary>
		private FrmMenuPermissions f;

		public FrmMenuPermissionsTests()
		{
			// xUnit builds a new instance per test, so this runs before each one: with no file,
			// Load seeds the administrator group and user, which the rows below extend before
			// saving.
			File.Delete(DataFile);
			DA.LoadDSMenuManage();
			DataSet ds=DA.DSMenuManage;
			// Rows[0] is the administrator group seeded by Load.
			ds.Tables["Group"].Rows[0]["userbm"]="财务部";
			ds.Tables["Group"].Rows.Add(new object[] {"dev",""});
			ds.Tables["Group"].Rows.Add(new object[] {"ops",""});
			// Groups are added before this user and the menu grant because the relations reject
			// rows naming an unknown group.
			ds.Tables["User"].Rows.Add(new object[] {"u1","User1","ops",DA.DBProvider.Encrypter.EncryptString("pw")});
			ds.Tables["Menu"].Rows.Add(new object[] {"ops","退出"});
			ds.Tables["BM"].Rows.Add(new object[] {"财务部"});
			DA.SaveDSMenuManage();
		}

		[Fact]
		public void OpenShowsMainMenuAndStoredGroups()
		{
			Open(delegate
			{
				UltraTreeNode root=Get<UltraTree>("treeMenu").Nodes[0];
				Assert.Equal("Security",root.Text);
				Assert.Equal("系统管理",root.Nodes[0].Text);
				// Open added a separator between the two items, so three menu items are expected
				// to give two nodes.
				Assert.Equal(2,root.Nodes[0].Nodes.Count);
				Assert.Equal("退出",root.Nodes[0].Nodes[1].Text);
				string users="";
				foreach(TreeNode g in Get<TreeView>("tvUsers").Nodes)
				{
					users+=g.Text+"(";
					foreach(TreeNode u in g.Nodes)
						users+=u.Text;
					users+=")";
				}
				// Groups in file order, each followed by its users' names in brackets.
				Assert.Equal("管理员(默认管理员)dev()ops(User1)",users);
			},true);
		}

		[Fact]
		public void GrantedMenusAreSavedAndShownAgain()
		{
			Open(delegate
			{
				// ops starts with 退出 granted, so its parent 系统管理 is expected to show as partly
				// checked.
				Press(Node("ops"),MouseButtons.Left);
				//不经鼠标（如用键盘）选到该组的用户再回到该组
				Get<TreeView>("tvUsers").SelectedNode=Node("User1");
				Get<TreeView>("tvUsers").SelectedNode=Node("ops");
				UltraTreeNode sys=Get<UltraTree>("treeMenu").Nodes[0].Nodes[0];
				Assert.Equal(CheckState.Checked,sys.Nodes[1].CheckedState);
				Assert.Equal(CheckState.Indeterminate,sys.CheckedState);
				// Clicking the indeterminate box clears it and, as asserted, its children;
				// clicking again checks them all.
				Check(sys);
				Assert.Equal(CheckState.Unchecked,sys.Nodes[1].CheckedState);
				Check(sys);
				Assert.Equal(CheckState.Checked,sys.Nodes[0].CheckedState);
				// Clicking 退出 leaves only the first item granted, as the file read below confirms.
				Check(sys.Nodes[1]);
				Assert.Equal(CheckState.Indeterminate,sys.CheckedState);
				Press(Node("dev"),MouseButtons.Left);
				//点过的节点在载入另一组的菜单时不再当作用户点击
				Check(sys);
				Press(Node("ops"),MouseButtons.Left);
				// Switching to dev and back is expected to keep ops's unsaved grants untouched by
				// the click made while dev was shown.
				Assert.Equal(CheckState.Checked,sys.Nodes[0].CheckedState);
				Get<Button>("btnOK").PerformClick();
			});
			DataView dv=DA.GetGroupMenu("ops",true);
			// Reloading shows only what OK saved.
			Assert.Equal("用户菜单授权管理",((DataRowView)Assert.Single(dv))["menu"]);
			Open(delegate
			{
				Press(Node("ops"),MouseButtons.Left);
				UltraTreeNode sys=Get<UltraTree>("treeMenu").Nodes[0].Nodes[0];
				Assert.Equal(CheckState.Checked,sys.Nodes[0].CheckedState);
				Assert.Equal(CheckState.Indeterminate,sys.Parent.CheckedState);
				Press(Node("管理员"),MouseButtons.Left);
				// The administrator group is expected to show every menu checked, with the tree
				// not editable.
				Assert.Equal(CheckState.Checked,sys.Nodes[1].CheckedState);
				Assert.False(Get<UltraTree>("treeMenu").Enabled);
			});
		}

		[Fact]
		public void AddGroupTakesDepartmentAndRefusesExistingName()
		{
			Open(delegate
			{
				AddGroup("sales","财务部");
				// The chosen department is expected both in the node's Tag and in the group row.
				Assert.Equal("财务部",Node("sales").Tag);
				Assert.Equal("财务部",Row("Group","usergroup='sales'")["userbm"]);
				AddGroup("ops","");
				Assert.Equal(new string[] {"该组已经存在！"},messages);
				// Still four groups: 管理员, dev, ops and sales.
				Assert.Equal(4,DA.DSMenuManage.Tables["Group"].Rows.Count);
			});
		}

		[Fact]
		public void AddUserStoresPasswordEncryptedAndRefusesExistingCode()
		{
			Open(delegate
			{
				AddUser("ops","u2","User2","secret");
				DataRow dr=Row("User","userid='u2'");
				Assert.Equal("User2 ops",dr["username"]+" "+dr["usergroup"]);
				// Stored encrypted, yet expected back in plain text when the user is selected.
				Assert.NotEqual("secret",dr["userpwd"]);
				Press(Node("User2"),MouseButtons.Left);
				Assert.Equal("secret",Get<TextBox>("txtUserPwd").Text);
				// u1 already belongs to ops, so the code is refused for dev as well.
				AddUser("dev","u1","Other","");
				Assert.Equal(new string[] {"该用户代码已经存在！"},messages);
				Assert.Empty(Node("dev").Nodes);
			});
		}

		[Fact]
		public void SidePanelEditsAreAppliedAndExistingNamesRefused()
		{
			Open(delegate
			{
				// Side panel edits are expected to take effect when another node is pressed.
				Press(Node("ops"),MouseButtons.Left);
				Get<TextBox>("txtGroup").Text="ops2";
				Get<ComboBox>("cmbBM").Text="财务部";
				Press(Node("User1"),MouseButtons.Left);
				Get<TextBox>("txtUserID").Text="u9";
				Get<TextBox>("txtUserName").Text="User9";
				Get<TextBox>("txtUserPwd").Text="new";
				Press(Node("dev"),MouseButtons.Left);
				// Renaming dev to the now used ops2 is refused and keeps dev selected; restoring
				// the name lets the move go on.
				Get<TextBox>("txtGroup").Text="ops2";
				Press(Node("User9"),MouseButtons.Left);
				Assert.Equal("dev",Get<TreeView>("tvUsers").SelectedNode.Text);
				Get<TextBox>("txtGroup").Text="dev";
				Press(Node("User9"),MouseButtons.Left);
				// super is the preset administrator's code, so this change is refused in turn and
				// User9 stays selected.
				Get<TextBox>("txtUserID").Text="super";
				Press(Node("dev"),MouseButtons.Left);
				Assert.Equal(new string[] {"该组已存在！","该用户已存在！"},messages);
				Assert.Equal("User9",Get<TreeView>("tvUsers").SelectedNode.Text);
				Get<TextBox>("txtUserID").Text="u9";
				Get<Button>("btnOK").PerformClick();
			});
			DA.LoadDSMenuManage();
			// Administrator department untouched, ops2 took 财务部, the user followed the group
			// rename, and the password decrypts to the new text.
			Assert.Equal("财务部",Row("Group","usergroup='管理员'")["userbm"]);
			Assert.Equal("财务部",Row("Group","usergroup='ops2'")["userbm"]);
			DataRow user=Row("User","userid='u9'");
			Assert.Equal("User9 ops2 new",user["username"]+" "+user["usergroup"]+" "+DA.DBProvider.Encrypter.DecryptString((string)user["userpwd"]));
			// The 退出 grant moved from ops to ops2 through the relation's cascade on rename.
			Assert.Single(DA.GetGroupMenu("ops2",false));
		}

		[Fact]
		public void DeleteUserRefusesPresetAdmin()
		{
			Open(delegate
			{
				// The left press selects the user before the right press that makes the delete
				// item visible.
				Press(Node("User1"),MouseButtons.Left);
				Press(Node("User1"),MouseButtons.Right);
				Assert.True(Get<MenuItem>("miDelUser").Visible);
				Call("miDelUser_Click");
				Assert.Null(Node("User1"));
				Assert.Empty(DA.DSMenuManage.Tables["User"].Select("userid='u1'"));
				Press(Node("默认管理员"),MouseButtons.Right);
				Call("miDelUser_Click");
				Assert.NotNull(Node("默认管理员"));
				Press(Node("dev"),MouseButtons.Left);
				Assert.Equal(new string[] {"默认管理员是系统预置用户，不能删除！"},messages);
			});
		}

		[Fact]
		public void DeleteGroupTakesItsUsersAndMenusAndRefusesAdmin()
		{
			Open(delegate
			{
				Press(Node("ops"),MouseButtons.Left);
				// ops is given a grant first, so deleting it must also take menu rows.
				Check(Get<UltraTree>("treeMenu").Nodes[0].Nodes[0].Nodes[0]);
				answer=DialogResult.Yes;
				Press(Node("ops"),MouseButtons.Right);
				Call("miDelGroup_Click");
				Assert.Null(Node("ops"));
				Press(Node("管理员"),MouseButtons.Right);
				Call("miDelGroup_Click");
				// messages[0] holds the delete confirmation answered with Yes.
				Assert.Equal("管理员组不能删除！",messages[1]);
				Press(Node("dev"),MouseButtons.Left);
				Get<Button>("btnOK").PerformClick();
			});
			string xml=File.ReadAllText(DataFile);
			// No trace of ops in the file: its user and menu rows went with the group.
			Assert.DoesNotContain("ops",xml);
			Assert.Contains("<usergroup>管理员</usergroup>",xml);
		}

		[Fact]
		public void SaveWritesTheFileAndCancelDoesNot()
		{
			Open(delegate
			{
				AddGroup("sales","");
				// btnSave writes at once, without closing the dialog.
				Call("btnSave_Click");
				Assert.Contains("sales",File.ReadAllText(DataFile));
				AddGroup("temp","");
				Get<Button>("btnCancel").PerformClick();
			});
			// Cancel leaves the file as last saved, and the next opening shows that state.
			Assert.DoesNotContain("temp",File.ReadAllText(DataFile));
			Open(delegate
			{
				Assert.NotNull(Node("sales"));
				Assert.Null(Node("temp"));
			});
		}

		/// <summary>
		/// 主窗口的“用户菜单授权管理”打开对话框后执行act，之后对话框若未关闭则关闭
		/// </summary>
		private void Open(MethodInvoker act,bool separator=false)
		{
			using(FrmMain main=new FrmMain())
			{
				// Inserts a separator after the first item of the system menu.
				if(separator)
					main.Menu.MenuItems[0].MenuItems.Add(1,new MenuItem("-"));
				main.Show();
				// Armed before the click, because PerformClick below returns only after the modal
				// dialog closes.
				WhenShown("FrmMenuPermissions",delegate(Form o) { f=(FrmMenuPermissions)o; act(); });
				using(Timer boxes=new Timer())
				{
					//记下每个消息框的内容并以answer回答
					boxes.Interval=50;
					// Polls every 50 ms; setting DialogResult on a modal form closes it, and the
					// None check keeps one box from being recorded twice.
					boxes.Tick+=delegate
					{
						Form m=Shown("MessageBoxForm");
						if(m==null || m.DialogResult!=DialogResult.None)
							return;
						messages.Add((string)m.GetType().GetField("msgbox_text",Private).GetValue(m));
						m.DialogResult=answer;
					};
					boxes.Start();
					// Clicks 用户菜单授权管理; the timers do all further work inside the dialog's modal
					// loop.
					main.Menu.MenuItems[0].MenuItems[0].PerformClick();
				}
			}
			// Rethrown here so a failure inside a callback fails the test.
			if(error!=null)
				throw new Exception("in the dialog",error);
		}

		/// <summary>
		/// 类型名为type的窗体显示后执行act，之后若仍显示则关闭
		/// </summary>
		private void WhenShown(string type,Action<Form> act)
		{
			Timer t=new Timer();
			t.Interval=50;
			// Runs act once, since the timer is disposed on the first tick that finds the form;
			// closing afterwards lets a modal ShowDialog return even when act did not close it.
			t.Tick+=delegate
			{
				Form shown=Shown(type);
				if(shown==null)
					return;
				t.Dispose();
				try { act(shown); }
				catch(Exception x) { error=error ?? x; }
				if(shown.Visible)
					shown.Close();
			};
			t.Start();
		}

		private static Form Shown(string type)
		{
			// Matches the runtime type's short name and returns the first visible form.
			foreach(Form o in Application.OpenForms)
				if(o.GetType().Name==type && o.Visible)
					return o;
			return null;
		}

		private void AddGroup(string group,string bm)
		{
			WhenShown("FrmGroup",delegate(Form g)
			{
				g.Controls["txtGroup"].Text=group;
				g.Controls["cmbBM"].Text=bm;
				((Button)g.Controls["btnOK"]).PerformClick();
			});
			// The right press on the empty area below the nodes is expected to make the add-group
			// item visible.
			Press(null,MouseButtons.Right);
			Assert.True(Get<MenuItem>("miAddGroup").Visible);
			Call("miAddGroup_Click");
		}

		private void AddUser(string group,string id,string name,string pwd)
		{
			WhenShown("FrmUser",delegate(Form u)
			{
				u.Controls["txtUserID"].Text=id;
				u.Controls["txtUserName"].Text=name;
				u.Controls["txtUserPwd"].Text=pwd;
				((Button)u.Controls["btnOK"]).PerformClick();
			});
			// The right press on the group names where the user is added, as the usergroup asserts
			// show.
			Press(Node(group),MouseButtons.Right);
			Assert.True(Get<MenuItem>("miAddUser").Visible);
			Call("miAddUser_Click");
		}

		/// <summary>
		/// 在用户树的节点上按下鼠标（node为null时在空白处），左键时选中该节点
		/// </summary>
		private void Press(TreeNode node,MouseButtons button)
		{
			TreeView tv=Get<TreeView>("tvUsers");
			// Middle of the node's row, or 5 px above the bottom for the empty area: Top 32 and
			// Height 16 give y 40.
			int y=node==null ? tv.ClientSize.Height-5 : node.Bounds.Top+node.Bounds.Height/2;
			// Calls the handler directly with no real mouse message, so a left press sets
			// SelectedNode itself afterwards.
			Call("tvUsers_MouseDown",tv,new MouseEventArgs(button,1,node==null ? 5 : node.Bounds.Left+2,y,0));
			if(button==MouseButtons.Left)
				tv.SelectedNode=node;
		}

		/// <summary>
		/// 左键点击菜单树节点的复选框
		/// </summary>
		private void Check(UltraTreeNode node)
		{
			// x lies 8 px left of the text, inside the stub's hit strip of the 16 px image plus 4:
			// Left 60 gives 52, within 40 to 59.
			MouseEventArgs e=new MouseEventArgs(MouseButtons.Left,1,node.Bounds.Left-8,node.Bounds.Top+node.Bounds.Height/2,0);
			// OnMouseDown is protected, so it is invoked by reflection.
			typeof(UltraTree).GetMethod("OnMouseDown",Private).Invoke(Get<UltraTree>("treeMenu"),new object[] {e});
		}

		private TreeNode Node(string text)
		{
			// Searches groups, then each group's users, so a group wins over a user with the same
			// text; null when nothing matches.
			foreach(TreeNode g in Get<TreeView>("tvUsers").Nodes)
			{
				if(g.Text==text)
					return g;
				foreach(TreeNode u in g.Nodes)
					if(u.Text==text)
						return u;
			}
			return null;
		}

		private static DataRow Row(string table,string filter)
		{
			// Throws when no row matches.
			return DA.DSMenuManage.Tables[table].Select(filter)[0];
		}

		private T Get<T>(string field)
		{
			// Reads a private field of the dialog under test by name.
			return (T)typeof(FrmMenuPermissions).GetField(field,Private).GetValue(f);
		}

		private void Call(string method,params object[] args)
		{
			if(args.Length==0)
				args=new object[] {null,EventArgs.Empty};
			typeof(FrmMenuPermissions).GetMethod(method,Private).Invoke(f,args);
		}
	}
}
