// Stand-in for the Infragistics UltraWinTree control, which no registry serves: a TreeView whose nodes carry
// a check box with three states, drawn from an ImageList. Only the members that FrmMenuPermissions uses.
namespace Infragistics.Win.UltraWinTree
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public enum NodeStyle
	{
		Default,
		CheckBox,
		CheckBoxTriState
	}

	public class Override
	{
		private NodeStyle nodeStyle=NodeStyle.Default;

		public NodeStyle NodeStyle
		{
			get { return nodeStyle; }
			set { nodeStyle=value; }
		}
	}

	public class NodeEventArgs : EventArgs
	{
		private UltraTreeNode treeNode;

		public NodeEventArgs(UltraTreeNode node)
		{
			treeNode=node;
		}

		public UltraTreeNode TreeNode
		{
			get { return treeNode; }
		}
	}

	public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

	public class NodesCollection : IEnumerable
	{
		private TreeNodeCollection nodes;

		internal NodesCollection(TreeNodeCollection nodes)
		{
			this.nodes=nodes;
		}

		public UltraTreeNode Add(string text)
		{
			UltraTreeNode node=new UltraTreeNode(text);
			nodes.Add(node);
			return node;
		}

		public void Clear()
		{
			nodes.Clear();
		}

		public int Count
		{
			get { return nodes.Count; }
		}

		public UltraTreeNode this[int index]
		{
			get { return (UltraTreeNode)nodes[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return nodes.GetEnumerator();
		}
	}

	public class UltraTreeNode : TreeNode
	{
		private CheckState checkedState=CheckState.Unchecked;
		private Override nodeOverride=new Override();

		public UltraTreeNode(string text) : base(text)
		{
			this.ImageIndex=this.SelectedImageIndex=(int)checkedState;
		}

		public CheckState CheckedState
		{
			get { return checkedState; }
			set
			{
				if(checkedState==value)
					return;
				checkedState=value;
				this.ImageIndex=this.SelectedImageIndex=(int)value;
				UltraTree tree=this.TreeView as UltraTree;
				if(tree!=null)
					tree.OnAfterCheck(this);
			}
		}

		public new NodesCollection Nodes
		{
			get { return new NodesCollection(base.Nodes); }
		}

		public new UltraTreeNode Parent
		{
			get { return (UltraTreeNode)base.Parent; }
		}

		public Override Override
		{
			get { return nodeOverride; }
		}
	}

	/// <summary>
	/// Unlike the Infragistics UltraTree, which is not built on the Windows Forms TreeView and
	/// draws its own check boxes, this stub derives from TreeView and shows a node's check state as
	/// its ImageIndex from the ImageList, so setting a node image elsewhere replaces the check box.
	/// </summary>
	public class UltraTree : TreeView, ISupportInitialize
	{
		private Override treeOverride=new Override();

		public new event AfterNodeChangedEventHandler AfterCheck;

		public UltraTree()
		{
			//三种选中状态的图标，序号与CheckState的值相同
			this.ImageList=new ImageList();
			foreach(CheckState state in new CheckState[] {CheckState.Unchecked,CheckState.Checked,CheckState.Indeterminate})
			{
				Bitmap bmp=new Bitmap(16,16);
				using(Graphics g=Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					ControlPaint.DrawCheckBox(g,1,1,13,13,(state==CheckState.Checked ? ButtonState.Checked : ButtonState.Normal)|ButtonState.Flat);
					if(state==CheckState.Indeterminate)
						g.FillRectangle(Brushes.Gray,4,4,7,7);
				}
				this.ImageList.Images.Add(bmp);
			}
		}

		public Override Override
		{
			get { return treeOverride; }
			set { treeOverride=value; }
		}

		public new NodesCollection Nodes
		{
			get { return new NodesCollection(base.Nodes); }
		}

		public UltraTreeNode GetNodeFromPoint(Point point)
		{
			return this.GetNodeAt(point) as UltraTreeNode;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		internal void OnAfterCheck(UltraTreeNode node)
		{
			if(AfterCheck!=null)
				AfterCheck(this,new NodeEventArgs(node));
		}

		/// <summary>
		/// 先引发MouseDown，再切换所点击复选框的状态
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			UltraTreeNode node=GetNodeFromPoint(new Point(e.X,e.Y));
			if(e.Button!=MouseButtons.Left || node==null || e.X>=node.Bounds.Left || e.X<node.Bounds.Left-this.ImageList.ImageSize.Width-4)
				return;
			NodeStyle style=node.Override.NodeStyle==NodeStyle.Default ? treeOverride.NodeStyle : node.Override.NodeStyle;
			if(node.CheckedState==CheckState.Unchecked)
				node.CheckedState=CheckState.Checked;
			else if(node.CheckedState==CheckState.Checked && style==NodeStyle.CheckBoxTriState)
				node.CheckedState=CheckState.Indeterminate;
			else
				node.CheckedState=CheckState.Unchecked;
		}
	}
}
