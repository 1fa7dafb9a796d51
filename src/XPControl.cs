/*
 * A Windows Forms logon tile that draws an account's name, subtext, picture, password field and
 * log-on button into an offscreen bitmap, then paints that bitmap at an alpha level which a timer
 * fades up or down as the mouse enters or leaves. Clicking the button area or pressing Return
 * compares the text box with the account's password and raises LoginSuccessful or LoginFailure. A
 * scrollable panel stacks its child controls vertically, centring them when they all fit, and lays
 * them out again whenever a control is added or removed. LoginAccount carries the per-account
 * data, and a collection editor lets the designer create LoginAccount items.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel.Design;


namespace AlleRix
{
	/// <summary>
	/// The real text box stays a child control for keyboard input, while OnPaint draws the field's
	/// text again itself. The box's location anchors every other drawn element.
	/// </summary>
	public class XPLogonAccount : System.Windows.Forms.UserControl
	{
		#region PrivateVars
		private System.Windows.Forms.Timer transTimer;
		private System.Windows.Forms.ToolTip pwdHint;
		internal TransTextBox transTextBox1;
		/// <summary>
		/// Alpha level from 0 to 255, used both by the paint colour matrix and as the alpha of
		/// ForeColor. It starts at 50, and the timer keeps it between 50 and 225.
		/// </summary>
		internal int currTrans = 50;
		/// <summary>
		/// Both the control and its text box feed the same enter and leave handlers, so this flag
		/// stops a move between them from restarting the fade.
		/// </summary>
		private bool isIn;

		internal LoginAccount lacc;

		private Image imgLogin;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set on every paint and read by the click handler. Before the first paint it is an empty
		/// rectangle, so clicks cannot hit it.
		/// </summary>
		Rectangle LoginRect;
		#endregion
		#region Constructor
		public XPLogonAccount(LoginAccount la) {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.StandardClick, true);

			// The button image is an embedded resource and is released in Dispose.
			imgLogin = new Bitmap(typeof(XPLogonAccount), "290_5.ico");

			lacc = la;

			// With no password the box is hidden, OnPaint skips drawing the field, and the login
			// checks succeed whatever the text is.
			if (lacc.Account_HasPassword == false) {
				transTextBox1.Visible = false;
			}

			// The hint tooltip shows only when the account has a hint.
			if (lacc.Account_HasPasswordHint == true) {
				pwdHint.SetToolTip(this.transTextBox1, lacc.Account_PasswordHint);
			}

		}

		public event EventHandler LoginSuccessful;

		public event EventHandler LoginFailure;

		#endregion
		#region Paint

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
			// everything is drawn into an offscreen bitmap first, which is then drawn with the current transparency
			Bitmap bm = new Bitmap(this.Width,this.Height);
			// The subtext is drawn directly above the box and the name above the subtext. For
			// example, with the box at Y=44, a subtext 15px high and a name 19px high, the subtext
			// starts at 29 and the name at 10.
			Graphics grphx = Graphics.FromImage(bm);

			
			// Draws the subtext
			grphx.DrawString(lacc.Account_SubText, new Font("Times New Roman", 10.0f), new SolidBrush(this.Parent.ForeColor), new Point(transTextBox1.Location.X, transTextBox1.Location.Y - (int)grphx.MeasureString(lacc.Account_SubText, new Font("Times New Roman" , 10.0f)).Height));

			// now draw the name
			grphx.DrawString(lacc.Account_Name, new Font("Times New Roman", 12.0f, FontStyle.Bold), new SolidBrush(this.Parent.ForeColor), new Point(transTextBox1.Location.X,transTextBox1.Location.Y - (int)grphx.MeasureString(lacc.Account_SubText, new Font("Times New Roman" , 10.0f)).Height - (int)grphx.MeasureString(lacc.Account_Name, new Font("Times New Roman" , 12.0f, FontStyle.Bold)).Height));


			if (lacc.Account_HasPassword) {

				// draw the password field background and its text onto the offscreen bitmap
				grphx.FillRectangle(new SolidBrush(Color.White), transTextBox1.Bounds);
				StringFormat sf = new StringFormat();
				sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
				sf.LineAlignment = StringAlignment.Near;

				// this draws the "bubbled" password
				if (lacc.PasswordMask == '\0') {
					// A mask of '\0' draws the typed text as it is. Any other mask draws one mask
					// character per typed character.
					grphx.DrawString(transTextBox1.Text, new Font("Times New Roman", 10.0f), new SolidBrush(Color.Black), new Rectangle(transTextBox1.Location.X + 1, transTextBox1.Location.Y + 1, transTextBox1.Width - 1, transTextBox1.Height - 1), sf);
				} else {
					// Create PasswordMask for Password
					string PwdMask = "";
					// For example, "abc" with mask '*' becomes "***".
					for (int i = 0; i < transTextBox1.Text.Length; i++)
						PwdMask = PwdMask + lacc.PasswordMask;

					// Draw transparent Password
					grphx.DrawString(PwdMask, new Font("Times New Roman", 10.0f), new SolidBrush(Color.Black), new Rectangle(transTextBox1.Location.X + 1, transTextBox1.Location.Y + 1, transTextBox1.Width - 1, transTextBox1.Height - 1), sf);
				}
			}
			
			// save the location of the log on button and draw it
			LoginRect = new Rectangle(transTextBox1.Location.X + transTextBox1.Width + 3, transTextBox1.Location.Y, imgLogin.Width, imgLogin.Height);
			// The button sits 3px to the right of the box at the image's own size, and the click
			// handler tests against this same rectangle.
			grphx.DrawImage(imgLogin, LoginRect, 0, 0, imgLogin.Width, imgLogin.Height, GraphicsUnit.Pixel);

			// Draws the Account Image
			// the first image is the background frame, made transparent.
			// the second one is the account image, scaled to 8px smaller than the background
			if (lacc.Account_Image != null) {
				Bitmap backimg = new Bitmap(typeof(XPLogonAccount), "ImageBack.gif");
				Bitmap frontimg = new Bitmap(lacc.Account_Image);

				backimg.MakeTransparent();


				// draw the image after measuring the subtext + name text height
				Point accloc = new Point(0, transTextBox1.Location.Y - (int)grphx.MeasureString(lacc.Account_SubText, new Font("Times New Roman" , 10.0f)).Height - (int)grphx.MeasureString(lacc.Account_Name, new Font("Times New Roman" , 12.0f, FontStyle.Bold)).Height);
				grphx.DrawImage(backimg, accloc);

				// The picture is scaled to the frame size minus 8 and drawn 4px in, which leaves a
				// 4px frame border. For example, a 64x64 frame holds a 56x56 picture at offset
				// (4,4).
				Bitmap scaledimg = new Bitmap(frontimg, new Size(backimg.Width - 8, backimg.Height - 8));
				scaledimg.MakeTransparent();
				grphx.DrawImage(scaledimg, new Point(accloc.X+4, accloc.Y+4));

				backimg.Dispose();
				frontimg.Dispose();
				scaledimg.Dispose();
			}

			// this is the transparency matrix that scales the alpha by the current transparency
			ImageAttributes imgattrib = new ImageAttributes();
			// The colour channels pass through unchanged and only alpha is multiplied by
			// currTrans/255. At 50 this is about 0.196, and at 225 about 0.882.
			ColorMatrix colmat = new ColorMatrix(new float[][] {new float[] {1,0,0,0,0},new float[] {0,1,0,0,0},new float[] {0,0,1,0,0},new float[] {0,0,0,currTrans/255.0f,0}, new float[] {0,0,0,0,1}});
			imgattrib.SetColorMatrix(colmat);

			bm.MakeTransparent();

			// The whole offscreen image reaches the screen in one draw, so every element fades
			// together.
			e.Graphics.DrawImage(bm, new Rectangle(0,0,bm.Width, bm.Height), 0, 0, bm.Width, bm.Height, GraphicsUnit.Pixel, imgattrib);

			grphx.Dispose();
			bm.Dispose();

			// Raises Paint for any outside handlers after the custom drawing.
			base.OnPaint(e);
		}

		#endregion

		#region linkage_functions
		/// <summary>
		/// The fade direction is not set here: the timer tick reads isIn on each tick to decide
		/// whether to raise or lower the alpha.
		/// </summary>
		private void XPLogonAccount_MouseEnter(object sender, System.EventArgs e) {
			if (!isIn) {
				isIn = true;
				transTimer.Enabled = true;
			}
		}

		private void XPLogonAccount_MouseLeave(object sender, System.EventArgs e) {
			if (isIn) {
				isIn = false;
				transTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Each 50ms tick moves alpha by 10. Fading in goes 50, 60 … 220, then 230 is clamped to
		/// 225 and the timer stops, which takes 18 ticks or about 0.9 seconds. The clamping tick
		/// returns before Invalidate.
		/// </summary>
		private void transTimer_Tick(object sender, System.EventArgs e) {
			if (isIn) {
				currTrans+=10;
				if (currTrans > 225) {
					transTimer.Enabled = false;
					currTrans = 225;
					return;
				} else
					ForeColor = Color.FromArgb(currTrans, ForeColor.R, ForeColor.G, ForeColor.B);
			} else {
				currTrans-=10;
				if (currTrans < 50) {
					transTimer.Enabled = false;
					currTrans = 50;
					return;
				} else
					ForeColor = Color.FromArgb(currTrans, ForeColor.R, ForeColor.G, ForeColor.B);
			}

			Invalidate();
		}

		/// <summary>
		/// Copies the starting alpha into ForeColor once the control loads.
		/// </summary>
		private void XPLogonAccount_Load(object sender, System.EventArgs e) {
			ForeColor = Color.FromArgb(currTrans, ForeColor.R, ForeColor.G, ForeColor.B);
		}

		/// <summary>
		/// Repaints so that the drawn text or mask follows each keystroke.
		/// </summary>
		private void transTextBox1_TextChanged(object sender, System.EventArgs e) {
			Invalidate();
		}

		private void XPLogonAccount_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (LoginRect.Contains(e.Location)) {
				// The non-short-circuit | evaluates both sides. The comparison is ordinal string
				// equality, so case matters, and an empty box does not match a null password.
				if (transTextBox1.Text == lacc.Account_Password | !lacc.Account_HasPassword) {
					if (LoginSuccessful != null)
						LoginSuccessful(this, new EventArgs());
				} else if (LoginFailure != null)
					LoginFailure(this, new EventArgs());
			}

		}

		/// <summary>
		/// Return runs the same check as clicking the button.
		/// </summary>
		private void transTextBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyCode == Keys.Return) {
				if (transTextBox1.Text == lacc.Account_Password | !lacc.Account_HasPassword) {
					if (LoginSuccessful != null)
						LoginSuccessful(this, new EventArgs());
				} else if (LoginFailure != null)
					LoginFailure(this, new EventArgs());
			}
		}

		#endregion

		#region Required_Functions
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
				// imgLogin is not owned by components, so it must be released separately.
				imgLogin.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.transTimer = new System.Windows.Forms.Timer(this.components);
			this.pwdHint = new System.Windows.Forms.ToolTip(this.components);
			this.transTextBox1 = new TransTextBox();
			this.SuspendLayout();
			// 
			// transTimer
			// 
			this.transTimer.Interval = 50;
			this.transTimer.Tick += new System.EventHandler(this.transTimer_Tick);
			// 
			// pwdHint
			// 
			this.pwdHint.AutoPopDelay = 5000;
			this.pwdHint.InitialDelay = 5;
			this.pwdHint.IsBalloon = true;
			this.pwdHint.ReshowDelay = 100;
			this.pwdHint.ShowAlways = true;
			this.pwdHint.ToolTipTitle = "Password Hint";
			// 
			// transTextBox1
			// 
			this.transTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.transTextBox1.BackColor = System.Drawing.Color.Transparent;
			this.transTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.transTextBox1.ForeColor = System.Drawing.Color.Black;
			this.transTextBox1.Location = new System.Drawing.Point(73, 44);
			this.transTextBox1.Multiline = false;
			this.transTextBox1.Name = "transTextBox1";
			this.transTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.transTextBox1.ShortcutsEnabled = false;
			this.transTextBox1.Size = new System.Drawing.Size(125, 17);
			this.transTextBox1.TabIndex = 0;
			this.transTextBox1.Text = "";
			this.pwdHint.SetToolTip(this.transTextBox1, "");
			this.transTextBox1.WordWrap = false;
			this.transTextBox1.MouseEnter += new System.EventHandler(this.XPLogonAccount_MouseEnter);
			this.transTextBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.transTextBox1_KeyDown);
			this.transTextBox1.TextChanged += new System.EventHandler(this.transTextBox1_TextChanged);
			this.transTextBox1.MouseLeave += new System.EventHandler(this.XPLogonAccount_MouseLeave);
			// 
			// XPLogonAccount
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.transTextBox1);
			this.DoubleBuffered = true;
			this.Name = "XPLogonAccount";
			this.Size = new System.Drawing.Size(247, 73);
			this.Load += new System.EventHandler(this.XPLogonAccount_Load);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.XPLogonAccount_MouseClick);
			this.MouseEnter += new System.EventHandler(this.XPLogonAccount_MouseEnter);
			this.MouseLeave += new System.EventHandler(this.XPLogonAccount_MouseLeave);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

	}

	/// <summary>
	/// A RichTextBox with its border removed and transparent back colour and user paint enabled,
	/// used as the input field inside the tile.
	/// </summary>
	public class TransTextBox : System.Windows.Forms.RichTextBox {

		public TransTextBox() {
			SetStyle(ControlStyles.StandardClick, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			BorderStyle = BorderStyle.None;
		}
	}

	public class ScrollableAccountPanel : System.Windows.Forms.ScrollableControl
	{
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ScrollableAccountPanel
			// 
			this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.ScrollableAccountPanel_ControlRemoved);
			this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.ScrollableAccountPanel_ControlAdded);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// InitializeComponent wires the add and remove handlers before AutoScroll is turned on.
		/// </summary>
		public ScrollableAccountPanel() {
			InitializeComponent();
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			AutoScroll = true;
		}
		
		/// <summary>
		/// Every control is assumed to be as tall as the first when deciding whether to centre. For
		/// example, a 300px panel with three 73px controls needs 219px, so the stack starts at
		/// (300-219)/2 = 40. When the controls do not fit, the stack starts at 0 and the panel
		/// scrolls.
		/// </summary>
		private void ArrangeAccounts() {

			int SpawnHeight = 0;

			if (Controls.Count == 0)
				return;

			if (Controls[0].Height * Controls.Count < Height) {
				int ControlHeight = Controls[0].Height * Controls.Count;

				SpawnHeight = ((Height - ControlHeight) / 2);
			}

			for (int i = 0; i < Controls.Count; i++) {
				// When the vertical scroll bar shows, each control is narrowed by the bar's width
				// so the bar does not cover it.
				if (VScroll) {
					Controls[i].Width = Width - SystemInformation.VerticalScrollBarWidth;
				} else
					Controls[i].Width = Width - 1;

				Controls[i].Location = new Point(0, SpawnHeight);

				// Each next control starts below the actual height of the one before it.
				SpawnHeight+=Controls[i].Height;
			}
		}

		private void ScrollableAccountPanel_ControlAdded(object sender, System.Windows.Forms.ControlEventArgs e) {
			ArrangeAccounts();
		}

		private void ScrollableAccountPanel_ControlRemoved(object sender, System.Windows.Forms.ControlEventArgs e) {
			ArrangeAccounts();
		}

	}

	public class LoginAccountCollectionEditor : CollectionEditor {

		/// <summary>
		/// The designer edits a Collection of LoginAccount items.
		/// </summary>
		public LoginAccountCollectionEditor() : base(typeof(System.Collections.ObjectModel.Collection<LoginAccount>)) {}

		/// <summary>
		/// Always returns a default LoginAccount, whatever itemType is asked for.
		/// </summary>
		protected override object CreateInstance(Type itemType) {
			return new LoginAccount();
		}


		protected override Type CreateCollectionItemType() {
			return typeof(LoginAccount);
		}
	}

	public class LoginAccount {
		/// <summary>
		/// By default an account has a password but no value for it, so an empty text box never
		/// matches and login fails until Account_Password is set.
		/// </summary>
		private string name = "Name Here";
		private string subtext = "Sub text here";
		private string password;
		private bool hasPassword = true;
		private string passwordhint;
		private bool hasPasswordHint = false;
		private char mask = '*';
		private Image accImage;
		private Point location = new Point();

		public LoginAccount() {
		}

		/// <summary>
		/// The mask stays '*' and the location stays at its default.
		/// </summary>
		public LoginAccount(string pname, string psubtext, string ppwd, string ppwdHint, bool phaspwd, bool phaspwdhint, Image paccImage) {
			name = pname;
			subtext = psubtext;
			password = ppwd;
			hasPassword = phaspwd;
			passwordhint = ppwdHint;
			hasPasswordHint = phaspwdhint;
			accImage = paccImage;
		}

		/// <summary>
		/// '\0' makes the tile show the typed text instead of masking it.
		/// </summary>
		public char PasswordMask {
			get {
				return mask;
			}
			set {
				mask = value;
			}
		}

		public string Account_SubText {
			get {
				return subtext;
			}
			set {
				subtext = value;
			}
		}
		
		public string Account_Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		/// <summary>
		/// Makes the property grid mask this value when editing.
		/// </summary>
		[PasswordPropertyText(true)]
		public string Account_Password {
			get {
				return password;
			}
			set {
				password = value;
			}
		}

		// for internal use only
		internal System.Drawing.Point Account_Location {
			get {
				return location;
			}
			set {
				location = value;
			}
		}

		public string Account_PasswordHint {
			get {
				return passwordhint;
			}
			set {
				passwordhint = value;
			}
		}

		public bool Account_HasPasswordHint {
			get {
				return hasPasswordHint;
			}
			set {
				hasPasswordHint = value;
			}
		}

		public bool Account_HasPassword {
			get {
				return hasPassword;
			}
			set {
				hasPassword = value;
			}
		}

		public Image Account_Image {
			get {
				return accImage;
			}
			set {
				accImage = value;
			}
		}
	}

	public enum LogonControlStyle {
		none,
		textLeft,
		imageLeft,
		textimageLeft,
		textRight,
		imageRight,
		textimageRight,
		text,
		image,
		textimage,
		accounts
	}

	
	public enum LogonControlTheme {
		none,
		XPBlue,
		XPGreen,
		XPSilver,
		Darkness,
		Desert,
		BraroRia
	}
}
