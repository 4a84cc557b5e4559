using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using NationalInstruments.VisaNS;

namespace LantaVel
{
/// <summary>
/// Visa Select is a designer created  windows form that maintains a list view of 
///  message based instruments to choose from.
/// </summary>
	public class VisaSelect : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader pri;
		private System.Windows.Forms.ColumnHeader sec;
		private System.Windows.Forms.ColumnHeader devID;
		private System.Windows.Forms.Button btnCancel;
		public System.Windows.Forms.ListViewItem instrumentSelected;  // << exports

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public VisaSelect(ListView instrumentList)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Populate our Listview with items passed from the Visa find routine
			foreach(ListViewItem devInfo in instrumentList.Items)
			{
				// Add clone to our listview
				listView1.Items.Add((ListViewItem)devInfo.Clone());
			}
			// if only one acceptable device type was found, then immediatley 
			// select it
			if(listView1.Items.Count == 1)	// If only one Message based Instrument was found, select it by default.
			{
				listView1.Items[0].Selected = true;
				btnSelect.Enabled = true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			AppSettingsReader applicationSettings = new AppSettingsReader();
			this.btnSelect = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.pri = new System.Windows.Forms.ColumnHeader();
			this.sec = new System.Windows.Forms.ColumnHeader();
			this.devID = new System.Windows.Forms.ColumnHeader();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnSelect
			// 
			this.btnSelect.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnSelect.Enabled = false;
			this.btnSelect.Location = new System.Drawing.Point(136, 152);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.TabIndex = 1;
			this.btnSelect.Text = "Select";
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// listView1
			// 
			this.listView1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView1.Columns.AddRange(new 
				System.Windows.Forms.ColumnHeader[] {
														this.pri,
														this.sec,
														this.devID});
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(8, 8);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(424, 136);
			this.listView1.TabIndex = 2;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// pri
			// 
			this.pri.Text = "PrimaryAddress";
			this.pri.Width = 18;
			// 
			// sec
			// 
			this.sec.Text = "SecondaryAddress";
			this.sec.Width = 19;
			// 
			// devID
			// 
			this.devID.Text = "Device ID";
			try
			{
				int _width = (int)applicationSettings.GetValue("devID.Width", typeof(System.Int32));
				this.devID.Width = _width;
			}
			catch
			{
				Debug.WriteLine("  *** exception while retreiving config app settings devID.Width ***  ");
			}
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(224, 152);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// VisaSelect
			// 
			this.AcceptButton = this.btnSelect;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(440, 190);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.listView1,
																		  this.btnSelect});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "VisaSelect";
			this.Text = "Select INST Device";
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
	    /// Enables the Select button once an item is selected
	    /// </summary>
		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Runs on deselection too, so after the first change the button stays enabled even
			// with nothing selected.
			this.btnSelect.Enabled = true;
		}

		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			// MultiSelect is off, so at most one item is selected, and the loop takes just that
			// one.
			foreach(ListViewItem lvi in listView1.SelectedItems)
			{
				instrumentSelected = lvi;
				break;
			}
			// The args are built before Close, and the event is raised after it, so handlers run
			// once the form is closing.
			DevSelectCompleteEventArgs args = new DevSelectCompleteEventArgs(instrumentSelected);
			Close();
			OnDevSelectComplete(args);
		}

		public event DevSelectCompleteEventHandler DevSelectComplete;

		protected virtual void OnDevSelectComplete(DevSelectCompleteEventArgs e)
		{
			if(DevSelectComplete != null)
			{
				this.DevSelectComplete(this, e);
			}
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Null args leave valid false, which tells handlers the user cancelled.
			DevSelectCompleteEventArgs args = new DevSelectCompleteEventArgs(null);
			Close();
			OnDevSelectComplete(args);
		}



	}// Dev Select Form Class 

	public class DevSelectCompleteEventArgs : EventArgs 
	{
		/// <summary>
		/// Hold the primary/secondary addresses of a selected instrument.
		/// </summary>
		public bool valid = false;
		public byte primaryAddress, secondaryAddress;

		public DevSelectCompleteEventArgs(ListViewItem instrumentSelected)
		{
			if (instrumentSelected != null)
			{
				// The first two subitems must hold text that converts to a byte (0-255), otherwise
				// Convert.ToByte throws from the select handler.
				primaryAddress  = Convert.ToByte(instrumentSelected.SubItems[0].Text);
				secondaryAddress = Convert.ToByte(instrumentSelected.SubItems[1].Text);
				valid = true;
			}
		} //  ctor DevSelectCompleteEventArgs
	} //  DevSelectCompleteEventArgs Class



}
