/*
 * Holds the program's rights data in one shared DataSet: groups with their department, users with
 * group and encrypted password, menu grants per group, and department names. LoadDSMenuManage
 * builds the schema and fills it from the XML file beside the assembly, or seeds the administrator
 * group and user when there is no file. SaveDSMenuManage writes the whole set back. Load must run
 * before anything reads DSMenuManage or DVBM, which stay null until then.
 */
namespace Gardelia.RightsManage
{
	using System;
	using System.Data;
	using System.IO;
	using Gardelia.DataAccess;

	/// <summary>
	/// 用户组、用户、菜单权限与部门的数据访问，数据保存在程序目录下的MenuManage.xml中
	/// </summary>
	internal class DA
	{
		/// <summary>
		/// Without a data file, the administrator group and this preset user are the only rows
		/// created.
		/// </summary>
		public const string AdminGroup="管理员";
		public const string AdminUserID="super";
		public const string AdminUserName="默认管理员";

		/// <summary>
		/// Each LoadDSMenuManage replaces this set, so rows or views taken from an earlier load no
		/// longer belong to it.
		/// </summary>
		public static DataSet DSMenuManage;
		public static DataView DVBM;
		public static DBProvider DBProvider=new DBProvider();

		private static readonly string DataFile=Path.Combine(Path.GetDirectoryName(typeof(DA).Assembly.Location),"MenuManage.xml");

		public class GroupTableInfo
		{
			public const string FieldGroup="usergroup";
			public const string FieldBM="userbm";
		}

		public class UserTableInfo
		{
			public const string FieldUserID="userid";
			public const string FieldUserName="username";
			public const string FieldGroup="usergroup";
			public const string FieldUserPwd="userpwd";
		}

		public class MenuTableInfo
		{
			public const string FieldGroup="usergroup";
			public const string FieldMenu="menu";
		}

		/// <summary>
		/// 建立数据结构，并从数据文件中读取数据；没有数据文件时只有管理员组及其预置用户
		/// </summary>
		public static void LoadDSMenuManage()
		{
			DataSet ds=new DataSet("MenuManage");
			DataTable dtGroup=ds.Tables.Add("Group");
			dtGroup.Columns.Add(GroupTableInfo.FieldGroup);
			dtGroup.Columns.Add(GroupTableInfo.FieldBM);
			DataTable dtUser=ds.Tables.Add("User");
			dtUser.Columns.Add(UserTableInfo.FieldUserID);
			dtUser.Columns.Add(UserTableInfo.FieldUserName);
			dtUser.Columns.Add(UserTableInfo.FieldGroup);
			dtUser.Columns.Add(UserTableInfo.FieldUserPwd);
			DataTable dtMenu=ds.Tables.Add("Menu");
			dtMenu.Columns.Add(MenuTableInfo.FieldGroup);
			dtMenu.Columns.Add(MenuTableInfo.FieldMenu);
			// Columns added without a type hold strings; the BM table has only the department name
			// column mc.
			ds.Tables.Add("BM").Columns.Add("mc");
			//组名改变或删除时，其用户与菜单权限随之改变或删除
			ds.Relations.Add("GroupUser",dtGroup.Columns[GroupTableInfo.FieldGroup],dtUser.Columns[UserTableInfo.FieldGroup]);
			// Each relation also puts a unique constraint on the group name and rejects a user or
			// menu row naming a group not in Group, so groups must be added first.
			ds.Relations.Add("GroupMenu",dtGroup.Columns[GroupTableInfo.FieldGroup],dtMenu.Columns[MenuTableInfo.FieldGroup]);

			if(File.Exists(DataFile))
			{
				ds.ReadXml(DataFile);
			}
			else
			{
				dtGroup.Rows.Add(new object[] {AdminGroup,""});
				// The preset administrator starts with an empty password, encrypted like any
				// other.
				dtUser.Rows.Add(new object[] {AdminUserID,AdminUserName,AdminGroup,DBProvider.Encrypter.EncryptString("")});
			}
			// Both fields are set only once the set is complete, and DVBM points at the new BM
			// table so the two always come from the same load.
			DSMenuManage=ds;
			DVBM=ds.Tables["BM"].DefaultView;
		}

		public static void SaveDSMenuManage()
		{
			// Writes the current rows without a schema; deleted rows are left out, so a delete
			// reaches the file only here.
			DSMenuManage.WriteXml(DataFile);
		}

		public static DataView GetGroupMenu(string group,bool reload)
		{
			// Reloading rereads the file, dropping any unsaved change in memory.
			if(reload)
				LoadDSMenuManage();
			DataView dv=new DataView(DSMenuManage.Tables["Menu"]);
			// Doubling single quotes keeps the name a valid filter literal: O'Brien gives
			// usergroup='O''Brien'.
			dv.RowFilter=string.Format("{0}='{1}'",MenuTableInfo.FieldGroup,group.Replace("'","''"));
			return dv;
		}
	}
}
