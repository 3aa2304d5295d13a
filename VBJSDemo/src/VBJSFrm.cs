/*
 * Runs a Windows Forms window that lists matching input devices, opens one for reading, polls it
 * on a timer and sends fixed output reports to it. CmdEnumerate_Click fills DeviceList from
 * Module1.EnumeratePIE. Selecting an entry parses the device number out of the entry text, opens
 * that device with SetupInterface, sizes reads with GetReadLength and starts the Reader timer.
 * Each tick reads one report, and DisplayJSData shows its bytes and lights the sixteen Shape1
 * labels. The deviceID, ReadLen and trackback fields are shared by all handlers, and while
 * trackback is 1 every displayed report is answered with a report that lights the pressed keys.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace VBJSDemo
{
	internal class VBJSFrm : Form
	{
		/// <summary>
		/// Each control field is reached through the property named in its attribute. Assigning
		/// through the property rather than the field is what attaches or detaches that control's
		/// event handler.
		/// </summary>
		[AccessedThroughProperty("Label3")]
		private Label _Label3;

		[AccessedThroughProperty("_Shape1_2")]
		private Label __Shape1_2;

		[AccessedThroughProperty("Command6")]
		private Button _Command6;

		[AccessedThroughProperty("CmdEnumerate")]
		private Button _CmdEnumerate;

		[AccessedThroughProperty("Text1")]
		private TextBox _Text1;

		[AccessedThroughProperty("FlagValues")]
		private Label _FlagValues;

		[AccessedThroughProperty("Command1")]
		private Button _Command1;

		[AccessedThroughProperty("Command4")]
		private Button _Command4;

		[AccessedThroughProperty("Command7")]
		private Button _Command7;

		[AccessedThroughProperty("_Shape1_4")]
		private Label __Shape1_4;

		[AccessedThroughProperty("Command3")]
		private Button _Command3;

		[AccessedThroughProperty("Command5")]
		private Button _Command5;

		[AccessedThroughProperty("Command8")]
		private Button _Command8;

		[AccessedThroughProperty("_Shape1_1")]
		private Label __Shape1_1;

		[AccessedThroughProperty("Command2")]
		private Button _Command2;

		[AccessedThroughProperty("Reader")]
		private Timer _Reader;

		[AccessedThroughProperty("DeviceList")]
		private ListBox _DeviceList;

		[AccessedThroughProperty("Label2")]
		private Label _Label2;

		[AccessedThroughProperty("Label5")]
		private Label _Label5;

		[AccessedThroughProperty("Label6")]
		private Label _Label6;

		[AccessedThroughProperty("UnitID")]
		private Label _UnitID;

		[AccessedThroughProperty("LblInstructions")]
		private Label _LblInstructions;

		[AccessedThroughProperty("_Shape1_15")]
		private Label __Shape1_15;

		[AccessedThroughProperty("Label4")]
		private Label _Label4;

		/// <summary>
		/// Holds the sixteen key labels under the numbers given to them with SetIndex, so Shape1[i]
		/// returns the label at grid position i.
		/// </summary>
		[AccessedThroughProperty("Shape1")]
		private LabelArray _Shape1;

		[AccessedThroughProperty("Label1")]
		private Label _Label1;

		[AccessedThroughProperty("_Shape1_14")]
		private Label __Shape1_14;

		[AccessedThroughProperty("_Shape1_0")]
		private Label __Shape1_0;

		[AccessedThroughProperty("_Shape1_13")]
		private Label __Shape1_13;

		[AccessedThroughProperty("_Shape1_12")]
		private Label __Shape1_12;

		[AccessedThroughProperty("_Shape1_11")]
		private Label __Shape1_11;

		[AccessedThroughProperty("_Shape1_3")]
		private Label __Shape1_3;

		[AccessedThroughProperty("_Shape1_10")]
		private Label __Shape1_10;

		[AccessedThroughProperty("_Shape1_9")]
		private Label __Shape1_9;

		[AccessedThroughProperty("_Shape1_8")]
		private Label __Shape1_8;

		[AccessedThroughProperty("_Shape1_7")]
		private Label __Shape1_7;

		[AccessedThroughProperty("ButtonValues")]
		private Label _ButtonValues;

		[AccessedThroughProperty("_Shape1_6")]
		private Label __Shape1_6;

		[AccessedThroughProperty("_Shape1_5")]
		private Label __Shape1_5;

		private System.ComponentModel.IContainer components;

		public ToolTip ToolTip1;

		/// <summary>
		/// The shared instance that DefInstance returns; either the constructor or DefInstance
		/// itself sets it.
		/// </summary>
		private static VBJSFrm m_vb6FormDefInstance;

		/// <summary>
		/// True only while DefInstance is constructing a form, so that form's constructor stores
		/// itself as the shared instance.
		/// </summary>
		private static bool m_InitializingDefInstance;

		/// <summary>
		/// Either 0 or 1. When it is 1, DisplayJSData answers each read report with a key-light
		/// report, and every LED, backlight and unit ID button resets it to 0.
		/// </summary>
		private short trackback;

		/// <summary>
		/// Device number parsed from the selected list entry and passed to every Module1 call; the
		/// buttons that use it are enabled only after SetupInterface has returned 0 for it.
		/// </summary>
		private int deviceID;

		/// <summary>
		/// Buffer length from GetReadLength; Reader_Tick sizes each read buffer from it.
		/// </summary>
		private int ReadLen;

		/// <summary>
		/// Starts the message loop on a single-threaded apartment thread, which Windows Forms
		/// requires. The form built here becomes the shared instance because Main is declared in
		/// this class.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.Run(new VBJSFrm());
		}

		public VBJSFrm()
		{
			base.Load += this.VBJSFrm_Load;
			base.Closed += this.VBJSFrm_Closed;
			// Only the first form can claim the shared slot, and later forms are ordinary
			// instances.
			if (VBJSFrm.m_vb6FormDefInstance == null)
			{
				if (VBJSFrm.m_InitializingDefInstance)
				{
					VBJSFrm.m_vb6FormDefInstance = this;
				}
				else
				{
					try
					{
						// A form created directly, and not through DefInstance, becomes the shared
						// instance only when the entry point's declaring type is this class, which
						// is true for the form Main creates.
						if (Assembly.GetExecutingAssembly().EntryPoint.DeclaringType == this.GetType())
						{
							VBJSFrm.m_vb6FormDefInstance = this;
						}
					}
					catch (Exception ex)
					{
						// A failure in that check is recorded and then cleared, so construction
						// continues without a shared instance.
						ProjectData.SetProjectError(ex);
						ProjectData.ClearProjectError();
					}
				}
			}
			// Runs after the shared-instance check, so DefInstance already refers to this form
			// while its controls are built.
			this.InitializeComponent();
		}

		/// <summary>
		/// Disposes the container that owns ToolTip1, the Reader timer and Shape1, then lets the
		/// base form dispose its child controls.
		/// </summary>
		protected override void Dispose(bool Disposing)
		{
			if (Disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(Disposing);
		}

		public virtual Button Command8
		{
			get
			{
				return this._Command8;
			}
			// The setter is synchronized and moves the Click handler from the old button to the
			// new one, so a replaced control no longer calls Command8_Click. The same pattern
			// repeats for the other buttons, the timer and the list.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._Command8 != null)
				{
					this._Command8.Click -= this.Command8_Click;
				}
				this._Command8 = value;
				if (this._Command8 != null)
				{
					this._Command8.Click += this.Command8_Click;
				}
			}
		}

		public virtual Button Command5
		{
			get
			{
				return this._Command5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._Command5 != null)
				{
					this._Command5.Click -= this.Command5_Click;
				}
				this._Command5 = value;
				if (this._Command5 != null)
				{
					this._Command5.Click += this.Command5_Click;
				}
			}
		}

		public virtual Button Command7
		{
			get
			{
				return this._Command7;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._Command7 != null)
				{
					this._Command7.Click -= this.Command7_Click;
				}
				this._Command7 = value;
				if (this._Command7 != null)
				{
					this._Command7.Click += this.Command7_Click;
				}
			}
		}

		public virtual Button Command4
		{
			get
			{
				return this._Command4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._Command4 != null)
				{
					this._Command4.Click -= this.Command4_Click;
				}
				this._Command4 = value;
				if (this._Command4 != null)
				{
					this._Command4.Click += this.Command4_Click;
				}
			}
		}

		public virtual Button Command1
		{
			get
			{
				return this._Command1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._Command1 != null)
				{
					this._Command1.Click -= this.Command1_Click;
				}
				this._Command1 = value;
				if (this._Command1 != null)
				{
					this._Command1.Click += this.Command1_Click;
				}
			}
		}

		public virtual Button CmdEnumerate
		{
			get
			{
				return this._CmdEnumerate;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._CmdEnumerate != null)
				{
					this._CmdEnumerate.Click -= this.CmdEnumerate_Click;
				}
				this._CmdEnumerate = value;
				if (this._CmdEnumerate != null)
				{
					this._CmdEnumerate.Click += this.CmdEnumerate_Click;
				}
			}
		}

		public virtual Button Command6
		{
			get
			{
				return this._Command6;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._Command6 != null)
				{
					this._Command6.Click -= this.Command6_Click;
				}
				this._Command6 = value;
				if (this._Command6 != null)
				{
					this._Command6.Click += this.Command6_Click;
				}
			}
		}

		/// <summary>
		/// Text1 has no handler, so its setter only stores the control.
		/// </summary>
		public virtual TextBox Text1
		{
			get
			{
				return this._Text1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Text1 = value;
			}
		}

		public virtual Button Command3
		{
			get
			{
				return this._Command3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._Command3 != null)
				{
					this._Command3.Click -= this.Command3_Click;
				}
				this._Command3 = value;
				if (this._Command3 != null)
				{
					this._Command3.Click += this.Command3_Click;
				}
			}
		}

		public virtual Button Command2
		{
			get
			{
				return this._Command2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._Command2 != null)
				{
					this._Command2.Click -= this.Command2_Click;
				}
				this._Command2 = value;
				if (this._Command2 != null)
				{
					this._Command2.Click += this.Command2_Click;
				}
			}
		}

		/// <summary>
		/// Swapping the timer moves the Tick subscription, so Reader_Tick always has exactly one
		/// timer source.
		/// </summary>
		public virtual Timer Reader
		{
			get
			{
				return this._Reader;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._Reader != null)
				{
					this._Reader.Tick -= this.Reader_Tick;
				}
				this._Reader = value;
				if (this._Reader != null)
				{
					this._Reader.Tick += this.Reader_Tick;
				}
			}
		}

		public virtual ListBox DeviceList
		{
			get
			{
				return this._DeviceList;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (this._DeviceList != null)
				{
					this._DeviceList.SelectedIndexChanged -= this.DeviceList_SelectedIndexChanged;
				}
				this._DeviceList = value;
				if (this._DeviceList != null)
				{
					this._DeviceList.SelectedIndexChanged += this.DeviceList_SelectedIndexChanged;
				}
			}
		}

		public virtual Label Label2
		{
			get
			{
				return this._Label2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label2 = value;
			}
		}

		public virtual Label Label6
		{
			get
			{
				return this._Label6;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label6 = value;
			}
		}

		public virtual Label _Shape1_15
		{
			get
			{
				return this.__Shape1_15;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_15 = value;
			}
		}

		public virtual Label _Shape1_14
		{
			get
			{
				return this.__Shape1_14;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_14 = value;
			}
		}

		public virtual Label _Shape1_13
		{
			get
			{
				return this.__Shape1_13;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_13 = value;
			}
		}

		public virtual Label _Shape1_12
		{
			get
			{
				return this.__Shape1_12;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_12 = value;
			}
		}

		public virtual Label _Shape1_11
		{
			get
			{
				return this.__Shape1_11;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_11 = value;
			}
		}

		public virtual Label _Shape1_10
		{
			get
			{
				return this.__Shape1_10;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_10 = value;
			}
		}

		public virtual Label _Shape1_9
		{
			get
			{
				return this.__Shape1_9;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_9 = value;
			}
		}

		public virtual Label _Shape1_8
		{
			get
			{
				return this.__Shape1_8;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_8 = value;
			}
		}

		public virtual Label _Shape1_7
		{
			get
			{
				return this.__Shape1_7;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_7 = value;
			}
		}

		public virtual Label _Shape1_6
		{
			get
			{
				return this.__Shape1_6;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_6 = value;
			}
		}

		public virtual Label _Shape1_5
		{
			get
			{
				return this.__Shape1_5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_5 = value;
			}
		}

		public virtual Label _Shape1_4
		{
			get
			{
				return this.__Shape1_4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_4 = value;
			}
		}

		public virtual Label _Shape1_3
		{
			get
			{
				return this.__Shape1_3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_3 = value;
			}
		}

		public virtual Label Label5
		{
			get
			{
				return this._Label5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label5 = value;
			}
		}

		public virtual Label _Shape1_2
		{
			get
			{
				return this.__Shape1_2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_2 = value;
			}
		}

		public virtual Label _Shape1_1
		{
			get
			{
				return this.__Shape1_1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_1 = value;
			}
		}

		public virtual Label _Shape1_0
		{
			get
			{
				return this.__Shape1_0;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this.__Shape1_0 = value;
			}
		}

		public virtual Label Label1
		{
			get
			{
				return this._Label1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label1 = value;
			}
		}

		public virtual Label Label4
		{
			get
			{
				return this._Label4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label4 = value;
			}
		}

		public virtual Label Label3
		{
			get
			{
				return this._Label3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label3 = value;
			}
		}

		public virtual Label FlagValues
		{
			get
			{
				return this._FlagValues;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._FlagValues = value;
			}
		}

		public virtual Label LblInstructions
		{
			get
			{
				return this._LblInstructions;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._LblInstructions = value;
			}
		}

		public virtual Label ButtonValues
		{
			get
			{
				return this._ButtonValues;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._ButtonValues = value;
			}
		}

		public virtual Label UnitID
		{
			get
			{
				return this._UnitID;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._UnitID = value;
			}
		}

		public virtual LabelArray Shape1
		{
			get
			{
				return this._Shape1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Shape1 = value;
			}
		}

		/// <summary>
		/// Builds every control and assigns each through its property, so event handlers are
		/// attached as the control is created. All buttons except CmdEnumerate and Command7 start
		/// disabled until a device opens, and Reader ticks every 50 ms but stays off until then.
		/// Each _Shape1_n label is registered in Shape1 under index n at x = 24 + 24n, so index 15
		/// sits at 384.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ToolTip1 = new ToolTip(this.components);
			this.Command8 = new Button();
			this.Command5 = new Button();
			this.Command7 = new Button();
			this.Command4 = new Button();
			this.Command1 = new Button();
			this.CmdEnumerate = new Button();
			this.Command6 = new Button();
			this.Text1 = new TextBox();
			this.Command3 = new Button();
			this.Command2 = new Button();
			this.Reader = new Timer(this.components);
			this.DeviceList = new ListBox();
			this.Label2 = new Label();
			this.Label6 = new Label();
			this._Shape1_15 = new Label();
			this._Shape1_14 = new Label();
			this._Shape1_13 = new Label();
			this._Shape1_12 = new Label();
			this._Shape1_11 = new Label();
			this._Shape1_10 = new Label();
			this._Shape1_9 = new Label();
			this._Shape1_8 = new Label();
			this._Shape1_7 = new Label();
			this._Shape1_6 = new Label();
			this._Shape1_5 = new Label();
			this._Shape1_4 = new Label();
			this._Shape1_3 = new Label();
			this.Label5 = new Label();
			this._Shape1_2 = new Label();
			this._Shape1_1 = new Label();
			this._Shape1_0 = new Label();
			this.Label1 = new Label();
			this.Label4 = new Label();
			this.Label3 = new Label();
			this.FlagValues = new Label();
			this.LblInstructions = new Label();
			this.ButtonValues = new Label();
			this.UnitID = new Label();
			this.Shape1 = new LabelArray(this.components);
			((System.ComponentModel.ISupportInitialize)this.Shape1).BeginInit();
			base.SuspendLayout();
			this.Command8.BackColor = SystemColors.Control;
			this.Command8.Cursor = Cursors.Default;
			this.Command8.Enabled = false;
			this.Command8.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Command8.ForeColor = SystemColors.ControlText;
			this.Command8.Location = new Point(16, 304);
			this.Command8.Name = "Command8";
			this.Command8.RightToLeft = RightToLeft.No;
			this.Command8.Size = new Size(57, 25);
			this.Command8.TabIndex = 18;
			this.Command8.Text = "On";
			this.Command5.BackColor = SystemColors.Control;
			this.Command5.Cursor = Cursors.Default;
			this.Command5.Enabled = false;
			this.Command5.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Command5.ForeColor = SystemColors.ControlText;
			this.Command5.Location = new Point(80, 304);
			this.Command5.Name = "Command5";
			this.Command5.RightToLeft = RightToLeft.No;
			this.Command5.Size = new Size(57, 25);
			this.Command5.TabIndex = 17;
			this.Command5.Text = "Off";
			this.Command7.BackColor = SystemColors.Control;
			this.Command7.Cursor = Cursors.Default;
			this.Command7.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Command7.ForeColor = SystemColors.ControlText;
			this.Command7.Location = new Point(144, 304);
			this.Command7.Name = "Command7";
			this.Command7.RightToLeft = RightToLeft.No;
			this.Command7.Size = new Size(121, 25);
			this.Command7.TabIndex = 16;
			this.Command7.Text = "Start Single LED*";
			this.Command4.BackColor = SystemColors.Control;
			this.Command4.Cursor = Cursors.Default;
			this.Command4.Enabled = false;
			this.Command4.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Command4.ForeColor = SystemColors.ControlText;
			this.Command4.Location = new Point(232, 168);
			this.Command4.Name = "Command4";
			this.Command4.RightToLeft = RightToLeft.No;
			this.Command4.Size = new Size(65, 25);
			this.Command4.TabIndex = 12;
			this.Command4.Text = "Both Leds";
			this.Command1.BackColor = SystemColors.Control;
			this.Command1.Cursor = Cursors.Default;
			this.Command1.Enabled = false;
			this.Command1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Command1.ForeColor = SystemColors.ControlText;
			this.Command1.Location = new Point(160, 168);
			this.Command1.Name = "Command1";
			this.Command1.RightToLeft = RightToLeft.No;
			this.Command1.Size = new Size(65, 25);
			this.Command1.TabIndex = 11;
			this.Command1.Text = "No Leds";
			this.CmdEnumerate.BackColor = SystemColors.Control;
			this.CmdEnumerate.Cursor = Cursors.Default;
			this.CmdEnumerate.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.CmdEnumerate.ForeColor = SystemColors.ControlText;
			this.CmdEnumerate.Location = new Point(16, 40);
			this.CmdEnumerate.Name = "CmdEnumerate";
			this.CmdEnumerate.RightToLeft = RightToLeft.No;
			this.CmdEnumerate.Size = new Size(177, 25);
			this.CmdEnumerate.TabIndex = 9;
			this.CmdEnumerate.Text = "Enumerate";
			this.Command6.BackColor = SystemColors.Control;
			this.Command6.Cursor = Cursors.Default;
			this.Command6.Enabled = false;
			this.Command6.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Command6.ForeColor = SystemColors.ControlText;
			this.Command6.Location = new Point(16, 376);
			this.Command6.Name = "Command6";
			this.Command6.RightToLeft = RightToLeft.No;
			this.Command6.Size = new Size(65, 25);
			this.Command6.TabIndex = 8;
			this.Command6.Text = "Set Unit ID";
			this.Text1.AcceptsReturn = true;
			this.Text1.AutoSize = false;
			this.Text1.BackColor = SystemColors.Window;
			this.Text1.Cursor = Cursors.IBeam;
			this.Text1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Text1.ForeColor = SystemColors.WindowText;
			this.Text1.Location = new Point(88, 376);
			this.Text1.MaxLength = 0;
			this.Text1.Name = "Text1";
			this.Text1.RightToLeft = RightToLeft.No;
			this.Text1.Size = new Size(49, 25);
			this.Text1.TabIndex = 7;
			this.Text1.Text = "0";
			this.Command3.BackColor = SystemColors.Control;
			this.Command3.Cursor = Cursors.Default;
			this.Command3.Enabled = false;
			this.Command3.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Command3.ForeColor = SystemColors.ControlText;
			this.Command3.Location = new Point(88, 168);
			this.Command3.Name = "Command3";
			this.Command3.RightToLeft = RightToLeft.No;
			this.Command3.Size = new Size(65, 25);
			this.Command3.TabIndex = 6;
			this.Command3.Text = "Red Led";
			this.Command2.BackColor = SystemColors.Control;
			this.Command2.Cursor = Cursors.Default;
			this.Command2.Enabled = false;
			this.Command2.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Command2.ForeColor = SystemColors.ControlText;
			this.Command2.Location = new Point(16, 168);
			this.Command2.Name = "Command2";
			this.Command2.RightToLeft = RightToLeft.No;
			this.Command2.Size = new Size(65, 25);
			this.Command2.TabIndex = 5;
			this.Command2.Text = "Green Led";
			this.Reader.Interval = 50;
			this.DeviceList.BackColor = SystemColors.Window;
			this.DeviceList.Cursor = Cursors.Default;
			this.DeviceList.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.DeviceList.ForeColor = SystemColors.WindowText;
			this.DeviceList.ItemHeight = 14;
			this.DeviceList.Location = new Point(16, 104);
			this.DeviceList.Name = "DeviceList";
			this.DeviceList.RightToLeft = RightToLeft.No;
			this.DeviceList.Size = new Size(361, 32);
			this.DeviceList.TabIndex = 0;
			this.Label2.BackColor = SystemColors.Control;
			this.Label2.Cursor = Cursors.Default;
			this.Label2.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label2.ForeColor = SystemColors.ControlText;
			this.Label2.Location = new Point(280, 304);
			this.Label2.Name = "Label2";
			this.Label2.RightToLeft = RightToLeft.No;
			this.Label2.Size = new Size(133, 45);
			this.Label2.TabIndex = 20;
			this.Label2.Text = "* Single LED will cause a key's LED to light up when that key is pressed.";
			this.Label6.AutoSize = true;
			this.Label6.BackColor = SystemColors.Control;
			this.Label6.Cursor = Cursors.Default;
			this.Label6.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label6.ForeColor = SystemColors.ControlText;
			this.Label6.Location = new Point(16, 280);
			this.Label6.Name = "Label6";
			this.Label6.RightToLeft = RightToLeft.No;
			this.Label6.Size = new Size(154, 16);
			this.Label6.TabIndex = 19;
			this.Label6.Text = "5. Try Backlighting commands.";
			this._Shape1_15.BackColor = SystemColors.Control;
			this._Shape1_15.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_15, 15);
			this._Shape1_15.Location = new Point(384, 240);
			this._Shape1_15.Name = "_Shape1_15";
			this._Shape1_15.Size = new Size(17, 17);
			this._Shape1_15.TabIndex = 21;
			this._Shape1_14.BackColor = SystemColors.Control;
			this._Shape1_14.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_14, 14);
			this._Shape1_14.Location = new Point(360, 240);
			this._Shape1_14.Name = "_Shape1_14";
			this._Shape1_14.Size = new Size(17, 17);
			this._Shape1_14.TabIndex = 22;
			this._Shape1_13.BackColor = SystemColors.Control;
			this._Shape1_13.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_13, 13);
			this._Shape1_13.Location = new Point(336, 240);
			this._Shape1_13.Name = "_Shape1_13";
			this._Shape1_13.Size = new Size(17, 17);
			this._Shape1_13.TabIndex = 23;
			this._Shape1_12.BackColor = SystemColors.Control;
			this._Shape1_12.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_12, 12);
			this._Shape1_12.Location = new Point(312, 240);
			this._Shape1_12.Name = "_Shape1_12";
			this._Shape1_12.Size = new Size(17, 17);
			this._Shape1_12.TabIndex = 24;
			this._Shape1_11.BackColor = SystemColors.Control;
			this._Shape1_11.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_11, 11);
			this._Shape1_11.Location = new Point(288, 240);
			this._Shape1_11.Name = "_Shape1_11";
			this._Shape1_11.Size = new Size(17, 17);
			this._Shape1_11.TabIndex = 25;
			this._Shape1_10.BackColor = SystemColors.Control;
			this._Shape1_10.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_10, 10);
			this._Shape1_10.Location = new Point(264, 240);
			this._Shape1_10.Name = "_Shape1_10";
			this._Shape1_10.Size = new Size(17, 17);
			this._Shape1_10.TabIndex = 26;
			this._Shape1_9.BackColor = SystemColors.Control;
			this._Shape1_9.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_9, 9);
			this._Shape1_9.Location = new Point(240, 240);
			this._Shape1_9.Name = "_Shape1_9";
			this._Shape1_9.Size = new Size(17, 17);
			this._Shape1_9.TabIndex = 27;
			this._Shape1_8.BackColor = SystemColors.Control;
			this._Shape1_8.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_8, 8);
			this._Shape1_8.Location = new Point(216, 240);
			this._Shape1_8.Name = "_Shape1_8";
			this._Shape1_8.Size = new Size(17, 17);
			this._Shape1_8.TabIndex = 28;
			this._Shape1_7.BackColor = SystemColors.Control;
			this._Shape1_7.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_7, 7);
			this._Shape1_7.Location = new Point(192, 240);
			this._Shape1_7.Name = "_Shape1_7";
			this._Shape1_7.Size = new Size(17, 17);
			this._Shape1_7.TabIndex = 29;
			this._Shape1_6.BackColor = SystemColors.Control;
			this._Shape1_6.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_6, 6);
			this._Shape1_6.Location = new Point(168, 240);
			this._Shape1_6.Name = "_Shape1_6";
			this._Shape1_6.Size = new Size(17, 17);
			this._Shape1_6.TabIndex = 30;
			this._Shape1_5.BackColor = SystemColors.Control;
			this._Shape1_5.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_5, 5);
			this._Shape1_5.Location = new Point(144, 240);
			this._Shape1_5.Name = "_Shape1_5";
			this._Shape1_5.Size = new Size(17, 17);
			this._Shape1_5.TabIndex = 31;
			this._Shape1_4.BackColor = SystemColors.Control;
			this._Shape1_4.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_4, 4);
			this._Shape1_4.Location = new Point(120, 240);
			this._Shape1_4.Name = "_Shape1_4";
			this._Shape1_4.Size = new Size(17, 17);
			this._Shape1_4.TabIndex = 32;
			this._Shape1_3.BackColor = SystemColors.Control;
			this._Shape1_3.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_3, 3);
			this._Shape1_3.Location = new Point(96, 240);
			this._Shape1_3.Name = "_Shape1_3";
			this._Shape1_3.Size = new Size(17, 17);
			this._Shape1_3.TabIndex = 33;
			this.Label5.BackColor = SystemColors.Control;
			this.Label5.Cursor = Cursors.Default;
			this.Label5.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label5.ForeColor = SystemColors.ControlText;
			this.Label5.Location = new Point(16, 344);
			this.Label5.Name = "Label5";
			this.Label5.RightToLeft = RightToLeft.No;
			this.Label5.Size = new Size(160, 17);
			this.Label5.TabIndex = 15;
			this.Label5.Text = "6. Try setting the Unit ID.";
			this._Shape1_2.BackColor = SystemColors.Control;
			this._Shape1_2.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_2, 2);
			this._Shape1_2.Location = new Point(72, 240);
			this._Shape1_2.Name = "_Shape1_2";
			this._Shape1_2.Size = new Size(17, 17);
			this._Shape1_2.TabIndex = 34;
			this._Shape1_1.BackColor = SystemColors.Control;
			this._Shape1_1.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_1, 1);
			this._Shape1_1.Location = new Point(48, 240);
			this._Shape1_1.Name = "_Shape1_1";
			this._Shape1_1.Size = new Size(17, 17);
			this._Shape1_1.TabIndex = 35;
			this._Shape1_0.BackColor = SystemColors.Control;
			this._Shape1_0.BorderStyle = BorderStyle.FixedSingle;
			this.Shape1.SetIndex(this._Shape1_0, 0);
			this._Shape1_0.Location = new Point(24, 240);
			this._Shape1_0.Name = "_Shape1_0";
			this._Shape1_0.Size = new Size(17, 17);
			this._Shape1_0.TabIndex = 36;
			this.Label1.BackColor = SystemColors.Control;
			this.Label1.Cursor = Cursors.Default;
			this.Label1.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label1.ForeColor = SystemColors.ControlText;
			this.Label1.Location = new Point(16, 208);
			this.Label1.Name = "Label1";
			this.Label1.RightToLeft = RightToLeft.No;
			this.Label1.Size = new Size(97, 25);
			this.Label1.TabIndex = 14;
			this.Label1.Text = "4. Press keys.";
			this.Label4.BackColor = SystemColors.Control;
			this.Label4.Cursor = Cursors.Default;
			this.Label4.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label4.ForeColor = SystemColors.ControlText;
			this.Label4.Location = new Point(16, 144);
			this.Label4.Name = "Label4";
			this.Label4.RightToLeft = RightToLeft.No;
			this.Label4.Size = new Size(129, 17);
			this.Label4.TabIndex = 13;
			this.Label4.Text = "3. Try Led commands.";
			this.Label3.BackColor = SystemColors.Control;
			this.Label3.Cursor = Cursors.Default;
			this.Label3.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label3.ForeColor = SystemColors.ControlText;
			this.Label3.Location = new Point(16, 16);
			this.Label3.Name = "Label3";
			this.Label3.RightToLeft = RightToLeft.No;
			this.Label3.Size = new Size(113, 17);
			this.Label3.TabIndex = 10;
			this.Label3.Text = "1. Do this first!";
			this.FlagValues.BackColor = SystemColors.Control;
			this.FlagValues.Cursor = Cursors.Default;
			this.FlagValues.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.FlagValues.ForeColor = SystemColors.ControlText;
			this.FlagValues.Location = new Point(120, 424);
			this.FlagValues.Name = "FlagValues";
			this.FlagValues.RightToLeft = RightToLeft.No;
			this.FlagValues.Size = new Size(161, 17);
			this.FlagValues.TabIndex = 4;
			this.FlagValues.Text = "Flags:";
			this.LblInstructions.BackColor = SystemColors.Control;
			this.LblInstructions.Cursor = Cursors.Default;
			this.LblInstructions.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.LblInstructions.ForeColor = SystemColors.ControlText;
			this.LblInstructions.Location = new Point(16, 80);
			this.LblInstructions.Name = "LblInstructions";
			this.LblInstructions.RightToLeft = RightToLeft.No;
			this.LblInstructions.Size = new Size(289, 17);
			this.LblInstructions.TabIndex = 3;
			this.LblInstructions.Text = "2. Click on a device to read it (start read timer).";
			this.ButtonValues.BackColor = SystemColors.Control;
			this.ButtonValues.Cursor = Cursors.Default;
			this.ButtonValues.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.ButtonValues.ForeColor = SystemColors.ControlText;
			this.ButtonValues.Location = new Point(24, 448);
			this.ButtonValues.Name = "ButtonValues";
			this.ButtonValues.RightToLeft = RightToLeft.No;
			this.ButtonValues.Size = new Size(361, 17);
			this.ButtonValues.TabIndex = 2;
			this.ButtonValues.Text = "Buttons (Hex):";
			this.UnitID.BackColor = SystemColors.Control;
			this.UnitID.Cursor = Cursors.Default;
			this.UnitID.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.UnitID.ForeColor = SystemColors.ControlText;
			this.UnitID.Location = new Point(24, 424);
			this.UnitID.Name = "UnitID";
			this.UnitID.RightToLeft = RightToLeft.No;
			this.UnitID.Size = new Size(73, 17);
			this.UnitID.TabIndex = 1;
			this.UnitID.Text = "UnitID:";
			base.AutoScaleBaseSize = new Size(5, 13);
			this.BackColor = SystemColors.Control;
			this.ClientSize = new Size(438, 478);
			base.Controls.Add(this.Command8);
			base.Controls.Add(this.Command5);
			base.Controls.Add(this.Command7);
			base.Controls.Add(this.Command4);
			base.Controls.Add(this.Command1);
			base.Controls.Add(this.CmdEnumerate);
			base.Controls.Add(this.Command6);
			base.Controls.Add(this.Text1);
			base.Controls.Add(this.Command3);
			base.Controls.Add(this.Command2);
			base.Controls.Add(this.DeviceList);
			base.Controls.Add(this.Label2);
			base.Controls.Add(this.Label6);
			base.Controls.Add(this._Shape1_15);
			base.Controls.Add(this._Shape1_14);
			base.Controls.Add(this._Shape1_13);
			base.Controls.Add(this._Shape1_12);
			base.Controls.Add(this._Shape1_11);
			base.Controls.Add(this._Shape1_10);
			base.Controls.Add(this._Shape1_9);
			base.Controls.Add(this._Shape1_8);
			base.Controls.Add(this._Shape1_7);
			base.Controls.Add(this._Shape1_6);
			base.Controls.Add(this._Shape1_5);
			base.Controls.Add(this._Shape1_4);
			base.Controls.Add(this._Shape1_3);
			base.Controls.Add(this.Label5);
			base.Controls.Add(this._Shape1_2);
			base.Controls.Add(this._Shape1_1);
			base.Controls.Add(this._Shape1_0);
			base.Controls.Add(this.Label1);
			base.Controls.Add(this.Label4);
			base.Controls.Add(this.Label3);
			base.Controls.Add(this.FlagValues);
			base.Controls.Add(this.LblInstructions);
			base.Controls.Add(this.ButtonValues);
			base.Controls.Add(this.UnitID);
			this.Cursor = Cursors.Default;
			this.Font = new Font("Arial", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Location = new Point(4, 23);
			base.Name = "VBJSFrm";
			this.RightToLeft = RightToLeft.No;
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Visual Basic Stick";
			((System.ComponentModel.ISupportInitialize)this.Shape1).EndInit();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Returns the shared form and builds a new one when there is none or the last one was
		/// disposed. The flag is raised around the constructor so the new form stores itself. The
		/// setter replaces the slot without any checks.
		/// </summary>
		public static VBJSFrm DefInstance
		{
			get
			{
				if (VBJSFrm.m_vb6FormDefInstance == null || VBJSFrm.m_vb6FormDefInstance.IsDisposed)
				{
					VBJSFrm.m_InitializingDefInstance = true;
					VBJSFrm.m_vb6FormDefInstance = new VBJSFrm();
					VBJSFrm.m_InitializingDefInstance = false;
				}
				return VBJSFrm.m_vb6FormDefInstance;
			}
			set
			{
				VBJSFrm.m_vb6FormDefInstance = value;
			}
		}

		/// <summary>
		/// Lists the devices that EnumeratePIE reports. info is read as four ints per device: pid,
		/// usage, usage page and device number. The 101-int buffer has room for 25 such records.
		/// </summary>
		private void CmdEnumerate_Click(object eventSender, EventArgs eventArgs)
		{
			int count = 0;
			int[] info = new int[101];
			this.trackback = 0;
			// Only the array's first element is passed, by reference; the loop then reads count
			// records from the array.
			int result = Module1.EnumeratePIE(1523, ref info[0], ref count);
			// The list is cleared before the result check, so a failed call leaves it empty.
			this.DeviceList.Items.Clear();
			if (result != 0)
			{
				return;
			}
			checked
			{
				// Inside checked, an overflow in i * 4 throws instead of wrapping.
				for (int i = 0; i <= count - 1; i++)
				{
					int pid = info[i * 4];
					int usagePage = info[i * 4 + 2];
					// Only entries with usage page 12 and pid 625 are shown, and all others are
					// skipped without notice.
					if (usagePage == 12 && pid == 625)
					{
						int padLength = 3;
						// Pads each number to three hex digits: pid 625 gives "271" and usage page
						// 12 gives "00C". After '#' come a space and the leading space that
						// Conversion.Str adds, and the parser in DeviceList_SelectedIndexChanged
						// copes with both.
						this.DeviceList.Items.Add("PID: " + this.PaddedHex(pid, ref padLength) + ", Usg: " + this.PaddedHex(info[i * 4 + 1], ref padLength) + ", UP: " + this.PaddedHex(usagePage, ref padLength) + " -- splat device # " + Conversion.Str(info[i * 4 + 3]));
					}
				}
			}
		}

		private void Command1_Click(object eventSender, EventArgs eventArgs)
		{
			// Each LED button first ends single-LED mode and restores Command7's caption, so
			// DisplayJSData stops sending its own reports.
			this.trackback = 0;
			this.Command7.Text = "Start Single LED*";
			byte[] report = new byte[]
			{
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0
			};
			// Only the array's first element is passed, by reference. deviceID must come from a
			// successful SetupInterface, which is why this button stays disabled until then.
			Module1.WriteData(this.deviceID, ref report[0]);
		}

		private void Command2_Click(object eventSender, EventArgs eventArgs)
		{
			this.trackback = 0;
			this.Command7.Text = "Start Single LED*";
			byte[] report = new byte[]
			{
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				64
			};
			Module1.WriteData(this.deviceID, ref report[0]);
		}

		private void Command3_Click(object eventSender, EventArgs eventArgs)
		{
			this.trackback = 0;
			this.Command7.Text = "Start Single LED*";
			byte[] report = new byte[]
			{
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				128
			};
			Module1.WriteData(this.deviceID, ref report[0]);
		}

		private void Command4_Click(object eventSender, EventArgs eventArgs)
		{
			this.trackback = 0;
			this.Command7.Text = "Start Single LED*";
			byte[] report = new byte[]
			{
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				192
			};
			// 192 is 64 + 128, the last bytes that the Green and Red buttons send, combined into
			// one byte.
			Module1.WriteData(this.deviceID, ref report[0]);
		}

		private void Command5_Click(object eventSender, EventArgs eventArgs)
		{
			this.trackback = 0;
			this.Command7.Text = "Start Single LED*";
			byte[] report = new byte[]
			{
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				32
			};
			Module1.WriteData(this.deviceID, ref report[0]);
		}

		private void Command6_Click(object eventSender, EventArgs eventArgs)
		{
			byte newUnitID;
			try
			{
				// Conversions.ToByte throws on text that is not a number from 0 to 255, such as
				// "300" or "abc", and the handler then returns without sending anything.
				newUnitID = Conversions.ToByte(this.Text1.Text);
			}
			catch (Exception)
			{
				return;
			}
			this.trackback = 0;
			// Puts the new ID in byte 7, with 137 in bytes 1 and 2 and 16 as the last byte. The
			// UnitID label shows byte 10 of each later read.
			byte[] report = new byte[]
			{
				0,
				137,
				137,
				0,
				0,
				0,
				0,
				newUnitID,
				16
			};
			Module1.WriteData(this.deviceID, ref report[0]);
		}

		private void Command7_Click(object eventSender, EventArgs eventArgs)
		{
			// Toggles single-LED mode. Only the flag and the caption change here; the first report
			// that lights keys is sent on the next successful read.
			if (this.trackback == 0)
			{
				this.trackback = 1;
				this.Command7.Text = "Single LED Running";
				return;
			}
			this.trackback = 0;
			this.Command7.Text = "Start Single LED*";
		}

		private void Command8_Click(object eventSender, EventArgs eventArgs)
		{
			this.trackback = 0;
			this.Command7.Text = "Start Single LED*";
			// Sends the same last byte, 32, as Command5 (Off) and the single-LED reports, but with
			// 255 in bytes 5 to 7 instead of 0.
			byte[] report = new byte[]
			{
				0,
				0,
				0,
				0,
				0,
				255,
				255,
				255,
				32
			};
			Module1.WriteData(this.deviceID, ref report[0]);
		}

		private void DeviceList_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
		{
			// The previous device is closed before deviceID is overwritten, because CloseInterface
			// is given the old number.
			if (this.Reader.Enabled)
			{
				this.Reader.Enabled = false;
				Module1.CloseInterface(this.deviceID);
			}
			// With nothing selected, the reader stays stopped and the buttons keep their current
			// enabled state.
			if (this.DeviceList.SelectedIndex == -1)
			{
				return;
			}
			checked
			{
				string itemString = Support.GetItemString(this.DeviceList, this.DeviceList.SelectedIndex);
				// InStr is 1-based, so +2 steps past '#' and its space. With '#' at position 40,
				// Mid starts at 42, and Val reads " 3" as 3. An entry without '#' gives 0 + 2, so
				// Val sees text and returns 0.
				int start = Strings.InStr(itemString, "#", CompareMethod.Binary) + 2;
				this.deviceID = (int)Math.Round(Conversion.Val(Strings.Mid(itemString, start)));
				// Controls are enabled only when SetupInterface returns 0. On failure the reader
				// stays off and deviceID keeps the parsed number.
				if (Module1.SetupInterface(this.deviceID) == 0)
				{
					// ReadLen has to be set before the timer starts, because the first tick sizes
					// its buffer from it.
					this.ReadLen = Module1.GetReadLength(this.deviceID);
					this.Reader.Enabled = true;
					this.Command1.Enabled = true;
					this.Command2.Enabled = true;
					this.Command3.Enabled = true;
					this.Command4.Enabled = true;
					this.Command5.Enabled = true;
					this.Command6.Enabled = true;
					this.Command7.Enabled = true;
					this.Command8.Enabled = true;
				}
			}
		}

		private void VBJSFrm_Load(object eventSender, EventArgs eventArgs)
		{
			// Sets the process working directory to the folder that Support.GetPath returns, so
			// relative paths used later resolve there.
			FileSystem.ChDir(Support.GetPath());
		}

		/// <summary>
		/// Returns number in upper-case hex, left-padded with zeros to at least minlen digits and
		/// never truncated; for example, 0x1A3 with minlen 2 stays "1A3". minlen is passed by
		/// reference but only read.
		/// </summary>
		private string PaddedHex(int number, ref int minlen)
		{
			checked
			{
				string hex = Conversion.Hex(number);
				int length = hex.Length;
				if (length < minlen)
				{
					hex = new string('0', minlen - length) + hex;
				}
				return hex;
			}
		}

		/// <summary>
		/// Shows one read report: bytes 1 to 9 as hex, byte 10 as the unit ID and byte 11 as flags,
		/// then lights key labels from the low four bits of bytes 1 to 4. Data must hold at least
		/// 12 bytes, and index 0 is never displayed.
		/// </summary>
		private void DisplayJSData(ref byte[] Data)
		{
			byte[] report = new byte[]
			{
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0
			};
			checked
			{
				string buttons = "Buttons: ";
				int padLength;
				for (int i = 1; i <= 9; i++)
				{
					padLength = 2;
					// Each byte is printed as two hex digits, so 5 becomes "05".
					buttons = buttons + this.PaddedHex(Data[i], ref padLength) + " ";
				}
				this.ButtonValues.Text = buttons;
				padLength = 2;
				this.UnitID.Text = "UNIT ID: " + this.PaddedHex(Data[10], ref padLength);
				padLength = 2;
				this.FlagValues.Text = "Flags: " + this.PaddedHex(Data[11], ref padLength);
				// All sixteen labels are reset first, so keys that were released turn back to the
				// default color on this read.
				for (short i = 0; i <= 15; i++)
				{
					this.Shape1[i].BackColor = Control.DefaultBackColor;
				}
				// Byte column+1 holds one column of four keys, with bit row standing for the key
				// in that row, and the label index is 4*row + column. For example, Data[2] = 0x05
				// sets bits 0 and 2 of column 1 and lights labels 1 and 9.
				for (int column = 0; column <= 3; column++)
				{
					for (int row = 0; row <= 3; row++)
					{
						if ((Data[column + 1] & (1 << row)) != 0)
						{
							short index = (short)(4 * row + column);
							this.Shape1[index].BackColor = Color.Lime;
						}
					}
				}
				// In single-LED mode the pressed keys are repacked into two LED bytes and written
				// back. report[5] gets bit 0 of bytes 1 to 4 in its low four bits and bit 1 in its
				// high four bits, and report[6] does the same with bits 2 and 3. For example,
				// Data[1] = 0x01 and Data[3] = 0x02 give report[5] = 1 + 64 = 65.
				if (this.trackback == 1)
				{
					report[0] = 0;
					report[1] = 0;
					report[2] = 0;
					report[3] = 0;
					report[4] = 0;
					short ledBits = 0;
					if ((Data[1] & 1) != 0)
					{
						ledBits += 1;
					}
					if ((Data[2] & 1) != 0)
					{
						ledBits += 2;
					}
					if ((Data[3] & 1) != 0)
					{
						ledBits += 4;
					}
					if ((Data[4] & 1) != 0)
					{
						ledBits += 8;
					}
					if ((Data[1] & 2) != 0)
					{
						ledBits += 16;
					}
					if ((Data[2] & 2) != 0)
					{
						ledBits += 32;
					}
					if ((Data[3] & 2) != 0)
					{
						ledBits += 64;
					}
					if ((Data[4] & 2) != 0)
					{
						ledBits += 128;
					}
					// ledBits is at most 1 + 2 + ... + 128 = 255, so the byte cast cannot overflow
					// under checked.
					report[5] = (byte)ledBits;
					ledBits = 0;
					if ((Data[1] & 4) != 0)
					{
						ledBits += 1;
					}
					if ((Data[2] & 4) != 0)
					{
						ledBits += 2;
					}
					if ((Data[3] & 4) != 0)
					{
						ledBits += 4;
					}
					if ((Data[4] & 4) != 0)
					{
						ledBits += 8;
					}
					if ((Data[1] & 8) != 0)
					{
						ledBits += 16;
					}
					if ((Data[2] & 8) != 0)
					{
						ledBits += 32;
					}
					if ((Data[3] & 8) != 0)
					{
						ledBits += 64;
					}
					if ((Data[4] & 8) != 0)
					{
						ledBits += 128;
					}
					report[6] = (byte)ledBits;
					report[7] = 0;
					// Uses the same last byte, 32, that the On and Off buttons send.
					report[8] = 32;
					Module1.WriteData(this.deviceID, ref report[0]);
				}
			}
		}

		private void VBJSFrm_Closed(object eventSender, EventArgs eventArgs)
		{
			// Closes the device only while it is being read and its entry has not been renamed
			// "Device Disconnected", because Reader_Tick has already cleaned up a device whose
			// entry was renamed.
			if (this.Reader.Enabled && Operators.CompareString(Support.GetItemString(this.DeviceList, this.DeviceList.SelectedIndex), "Device Disconnected", false) != 0)
			{
				Module1.CloseInterface(this.deviceID);
			}
		}

		private void Reader_Tick(object eventSender, EventArgs eventArgs)
		{
			// A fresh buffer of ReadLen bytes is allocated on each 50 ms tick.
			byte[] data = new byte[this.ReadLen];
			int result = Module1.ReadData(this.deviceID, ref data[0]);
			// A result of 0 means a report was read. Any result other than 0 and 307 is ignored,
			// and the read is tried again on the next tick.
			if (result == 0)
			{
				this.DisplayJSData(ref data);
				return;
			}
			if (result != 307)
			{
				return;
			}
			// A result of 307 stops polling and cleans up the interface. It also renames the entry
			// so that VBJSFrm_Closed does not close it again, and moves focus to CmdEnumerate so
			// the list can be filled again.
			this.Reader.Enabled = false;
			Module1.CleanupInterface(this.deviceID);
			if (this.DeviceList.SelectedIndex != -1)
			{
				Support.SetItemString(this.DeviceList, this.DeviceList.SelectedIndex, "Device Disconnected");
			}
			this.CmdEnumerate.Focus();
		}
	}
}
