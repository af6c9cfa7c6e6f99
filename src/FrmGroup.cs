/*
 * Dialog for a new group: the caller reads Group and BM after it closes with OK, and the
 * department list comes from the shared department view.
 */
namespace Gardelia.RightsManage
{
	using System;
	using System.Data;
	using System.Windows.Forms;

	/// <summary>
	/// 增加用户组：输入组名并选择所属部门
	/// </summary>
	internal class FrmGroup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtGroup;
		private System.Windows.Forms.Label lblBM;
		private System.Windows.Forms.ComboBox cmbBM;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public FrmGroup()
		{
			InitializeComponent();

			// The blank first entry means no department and is selected by default, so BM stays
			// empty unless one is picked.
			cmbBM.Items.Add("");
			// DVBM is null before LoadDSMenuManage has run; then only the blank entry is offered.
			if(DA.DVBM!=null)
			{
				foreach(DataRowView dr in DA.DVBM)
				{
					// Repeated department names in the view are listed once.
					if(cmbBM.Items.IndexOf(dr["mc"].ToString())==-1)
						cmbBM.Items.Add(dr["mc"].ToString());
				}
			}
			cmbBM.SelectedIndex=0;
		}

		public string Group
		{
			get { return txtGroup.Text; }
		}

		public string BM
		{
			get { return cmbBM.Text; }
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtGroup = new System.Windows.Forms.TextBox();
			this.lblBM = new System.Windows.Forms.Label();
			this.cmbBM = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "用户组:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtGroup
			// 
			this.txtGroup.Location = new System.Drawing.Point(80, 16);
			this.txtGroup.Name = "txtGroup";
			this.txtGroup.Size = new System.Drawing.Size(144, 21);
			this.txtGroup.TabIndex = 1;
			this.txtGroup.Text = "";
			// 
			// lblBM
			// 
			this.lblBM.Location = new System.Drawing.Point(16, 48);
			this.lblBM.Name = "lblBM";
			this.lblBM.Size = new System.Drawing.Size(64, 23);
			this.lblBM.TabIndex = 2;
			this.lblBM.Text = "所属部门:";
			this.lblBM.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbBM
			// 
			this.cmbBM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBM.Location = new System.Drawing.Point(80, 48);
			this.cmbBM.Name = "cmbBM";
			this.cmbBM.Size = new System.Drawing.Size(144, 20);
			this.cmbBM.TabIndex = 3;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(72, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "确定";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(152, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "取消";
			// 
			// FrmGroup
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(242, 125);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cmbBM);
			this.Controls.Add(this.lblBM);
			this.Controls.Add(this.txtGroup);
			this.Controls.Add(this.label1);
			this.Name = "FrmGroup";
			this.Text = "增加用户组";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
