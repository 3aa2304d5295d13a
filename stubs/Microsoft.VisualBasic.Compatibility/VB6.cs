// Stand-in for the VB6 compatibility library (Microsoft.VisualBasic.Compatibility), which no
// package registry serves and Mono lacks: only the members that VBJSFrm calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
	/// <summary>
	/// A VB6 control array of labels: each label is set at its index by the form's designer code.
	/// </summary>
	public class LabelArray : Component, ISupportInitialize
	{
		private Dictionary<short, Label> m_Labels = new Dictionary<short, Label>();

		public LabelArray(IContainer container)
		{
			container.Add(this);
		}

		public Label this[short index]
		{
			get
			{
				return this.m_Labels[index];
			}
		}

		public void SetIndex(Label label, short index)
		{
			this.m_Labels[index] = label;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public sealed class Support
	{
		/// <summary>
		/// The program's folder.
		/// </summary>
		public static string GetPath()
		{
			return AppDomain.CurrentDomain.BaseDirectory;
		}

		/// <summary>
		/// The text of the item at index, and "" for -1 (no item selected).
		/// </summary>
		public static string GetItemString(ListBox list, int index)
		{
			if (index == -1)
			{
				return "";
			}
			return list.GetItemText(list.Items[index]);
		}

		/// <summary>
		/// Replaces the text of the item at index and keeps the selection.
		/// </summary>
		public static void SetItemString(ListBox list, int index, string text)
		{
			list.Items[index] = text;
		}
	}
}
