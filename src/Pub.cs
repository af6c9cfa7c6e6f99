/*
 * Shared helpers that find or delete rows in a DataView by a field's text, and that give a form a
 * fixed dialog frame.
 */
namespace Gardelia.Common
{
	using System;
	using System.Data;
	using System.Windows.Forms;

	/// <summary>
	/// 公共函数
	/// </summary>
	public class Pub
	{
		/// <summary>
		/// 在视图中查找字段等于指定值的第一行，找不到返回null
		/// </summary>
		public static DataRowView FindInDataView(DataView dv,string field,string value)
		{
			foreach(DataRowView drv in dv)
			{
				// Compares as text, so a DBNull field matches the empty string.
				if(drv[field].ToString()==value)
					return drv;
			}
			return null;
		}

		/// <summary>
		/// 删除视图中字段等于指定值的所有行
		/// </summary>
		public static void DeleteFromDataView(DataView dv,string field,string value)
		{
			DataRowView drv;
			// Each pass rescans from the top because a deleted row leaves the view and shifts the
			// rest; three matches take three scans.
			while((drv=FindInDataView(dv,field,value))!=null)
			{
				drv.Row.Delete();
			}
		}

		/// <summary>
		/// 设置为对话框窗体
		/// </summary>
		public static void InitDialogForm(Form f)
		{
			f.FormBorderStyle=FormBorderStyle.FixedDialog;
			f.MinimizeBox=false;
			f.MaximizeBox=false;
			// CenterParent takes effect when the form is shown with ShowDialog and an owner.
			f.StartPosition=FormStartPosition.CenterParent;
			f.ShowInTaskbar=false;
		}
	}
}
