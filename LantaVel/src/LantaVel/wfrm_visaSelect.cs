/*
 * Dialog that copies a list of found instruments, lets the user choose one row, and reports the
 * choice through the DevSelectComplete event instead of a return value. Select and Cancel both
 * close the form first and then raise the event. The event args parse the row's first two columns
 * as byte addresses, while Cancel passes null so valid stays false.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;

namespace LantaVel
{
	/// <summary>
	/// Dialog that lets the user pick one instrument from a list of found devices.
	/// </summary>
	public class VisaSelect : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader pri;
		private System.Windows.Forms.ColumnHeader sec;
		private System.Windows.Forms.ColumnHeader devID;
		private System.Windows.Forms.Button btnCancel;
		/// <summary> 
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.Container components = null;

		public System.Windows.Forms.ListViewItem instrumentSelected;
		
		/// <summary>
		/// Items are cloned so the caller's list keeps its own; with exactly one instrument it is
		/// preselected and Select enabled at once.
		/// </summary>
		public VisaSelect(System.Windows.Forms.ListView instrumentList)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//add instruments found to listview
			foreach (ListViewItem lvi in instrumentList.Items)
			{
				listView1.Items.Add((ListViewItem)lvi.Clone());
			}
			if(listView1.Items.Count == 1)
			{
				listView1.Items[0].Selected = true;
				btnSelect.Enabled = true;
			}
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
         System.Configuration.AppSettingsReader settingsReader = 
             new AppSettingsReader();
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
         this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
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
         {   int devIDWidth = (int)settingsReader.GetValue("devID.Width",
            typeof(int));
            // Width of the device ID column comes from the app settings.
            this.devID.Width = devIDWidth;
         }catch 
         {
            System.Diagnostics.Debug.WriteLine( 
               "  *** exception while retreiving config app settings devID.Width ***  "); 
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

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any selection change enables Select, even one that clears the selection.
			btnSelect.Enabled = true;
		}

		/// <summary>
		/// Takes the first selected row; with none selected, instrumentSelected keeps its earlier
		/// value, null on a fresh dialog, so the args come out invalid.
		/// </summary>
		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			DevSelectCompleteEventArgs args;
			foreach (ListViewItem lvi in listView1.SelectedItems)
			{
				instrumentSelected = lvi;
				break;
			}
			args = new DevSelectCompleteEventArgs(instrumentSelected);
			this.Close();
			//fire the event
            OnDevSelectComplete(args);
		}

		//the event
		public event DevSelectCompleteEventHandler DevSelectComplete;

		//the event trigger
		protected virtual void OnDevSelectComplete(DevSelectCompleteEventArgs e)
		{
			//only fire when a handler is attached
			if (DevSelectComplete != null)
			{
				//fire the event
				DevSelectComplete(this, e);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DevSelectCompleteEventArgs args = new DevSelectCompleteEventArgs(null);
			this.Close();
			//fire the event
			OnDevSelectComplete(args);
		}
	}

	/// <summary>
	/// Carries the addresses of the selected instrument.
	/// </summary>
	public class DevSelectCompleteEventArgs : System.EventArgs
	{
		public byte primaryAddress;
		public byte secondaryAddress;
		public bool valid = false;
		/// <summary>
		/// Convert.ToByte throws for text that is not a number from 0 to 255, so the row must hold
		/// valid addresses in its first two columns.
		/// </summary>
		public DevSelectCompleteEventArgs(ListViewItem instrumentSelected) : base()
		{
			if(instrumentSelected != null)
			{
				primaryAddress = Convert.ToByte(instrumentSelected.SubItems[0].Text);
				secondaryAddress = Convert.ToByte(instrumentSelected.SubItems[1].Text);
				valid = true;
			}
		}
	}

	//the event handler
	public delegate void DevSelectCompleteEventHandler(object sender, DevSelectCompleteEventArgs e);
}
