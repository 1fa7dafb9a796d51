/*
 * Draws a login screen with an optional header band, footer band, a gradient or bitmap centre
 * area, a vertical divider line, and a centred image and/or text. It also places panels of
 * per-account login controls beside these according to the chosen layout style. The layout
 * rectangles come from ComputeRects, which OnPaint, Load, Resize and the header/footer toggles
 * call before the rectangles are used. LoadAccountUI rebuilds every child control from the
 * Accounts collection when the style, size or band toggles change, and a timer polls the account
 * count to rebuild when items are added or removed. Each account control's success or failure is
 * passed on through the Login event together with a LoginAccount.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AlleRix
{
    /// <summary>
    /// All drawing happens in OnPaint, with double buffering turned on in InitializeComponent. The
    /// only lasting child controls are the panels added by LoadAccountUI, which removes everything
    /// else first.
    /// </summary>
    public class XPLogonControl:UserControl
    {
        /// <summary>
        /// Owns the countcheck timer, so disposing this container in Dispose also stops the
        /// polling.
        /// </summary>
        private IContainer components;
        private Label label1;
        /// <summary>
        /// A Windows Forms timer, enabled at construction with its default interval, that runs
        /// countcheck_Tick on the UI thread to notice changes in Accounts.Count.
        /// </summary>
        Timer countcheck;
        /// <summary>
        /// Variables for the default font and the layout rectangles for background painting.
        /// </summary>
        Font default_font;
        /// <summary>
        /// Header, footer and centre bounds in client coordinates, valid only after ComputeRects
        /// has run. A hidden header or footer gets a zero-size rectangle.
        /// </summary>
        Rectangle headRect, footRect, centRect;
        /// <summary>
        /// The last account count acted on by countcheck_Tick. It starts at zero, so an empty
        /// collection never triggers a rebuild there.
        /// </summary>
        int lastAccountCount;
        //used for labelcontrol.image
        Image controlImage;
        /// <summary>
        /// Backing store for ControlText, which the text layout styles measure and draw.
        /// </summary>
        string txt;
        //used to fire an event when login is entered. 
        public event LoginEventHandler Login;
        /// <summary>
        /// The signature of Login: IsSuccessful tells which account event fired, and la carries the
        /// account data passed on by the relay handlers.
        /// </summary>
        public delegate void LoginEventHandler(object sender, bool IsSuccessful, LoginAccount la);
        /// <summary>
        /// Member Variables for the control.
        /// </summary>
        #region member variables
        //Used to paint the background of the control
        Font logonTextFont = new Font("Microsoft Sans Serif", 25);
        Color logonTextForeColor = Color.White;
        Font headTextFont = new Font("Times New Roman", 18f);
        Color headTextColor = Color.White;
        string headText = "Test";
        Color centerMainColor = Color.DodgerBlue, centerEmphasisColor = Color.Aqua,
            headerColor = Color.DarkBlue, footerColor = Color.DarkBlue,
            midLineColor1 = Color.DodgerBlue, midLineColor2 = Color.DodgerBlue;
        /// <summary>
        /// Tiled over the whole client area instead of the gradient, but only while
        /// ShowBitmapBackground is true and this is not null.
        /// </summary>
        Image backBitmap;
        bool showBitmapBack = false;
        //Booleans for What to paint on the background.
        bool showFooter = true, showHeader = true, showMidLine = true;
        //Logon control type defaults to imageLeft.
        LogonControlStyle layoutstyle = LogonControlStyle.imageLeft;
        //Footer and Header Heights
        int headHeight = 40, footerHeight = 60;
        //Accounts for Login
        Collection<LoginAccount> accounts = new Collection<LoginAccount>();
        Collection<XPLogonAccount> accountcontrols = new Collection<XPLogonAccount>();
        Size imageSize = new Size(12, 12);
        /// <summary>
        /// Rectangles required for gradient brushes that do not support
        /// bounding a control with a large width and small height.
        /// </summary>
        Rectangle rectHeadLine, rectFootLine;
        #endregion
        /// <summary>
        /// Public display properties for the control.
        /// </summary>
        #region public display properties
        public Image BitmapBackground
        {
            get
            {
                return this.backBitmap;
            }
            set
            {
                this.backBitmap = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Turning this on clears both midline colours to transparent so the divider does not cover
        /// the bitmap. Turning it off leaves them transparent until a colour setter or SetTheme
        /// assigns them again.
        /// </summary>
        public bool ShowBitmapBackground
        {
            get
            {
                return this.showBitmapBack;
            }
            set
            {
                this.showBitmapBack = value;
                Invalidate();
                if (value == true)
                {
                    this.ColorMidlineColor1 = Color.Transparent;
                    this.ColorMidlineColor2 = Color.Transparent;
                }
            }
        }
        /// <summary>
        /// Reading always returns LogonControlTheme.none, so the property grid shows none after a
        /// theme is chosen. Writing applies that theme's colours at once through SetTheme.
        /// </summary>
        [Browsable(true)]
        public LogonControlTheme SetThemeStyle
        {
            get
            {
                return LogonControlTheme.none;
            }
            set
            {
                SetTheme(value);
            }
        }
        /// <summary>
        /// Hidden from the property grid. The FontChanged handler replaces any new value with the
        /// font captured in the constructor.
        /// </summary>
        [Browsable(false)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }
        
        /// <summary>
        /// Re-exposed only to mark it browsable. Size changes caused by docking reach
        /// XPLogonControl_Resize, which rebuilds the account panels.
        /// </summary>
        [Browsable(true)]
        public override DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
            set
            {
                base.Dock = value;
            }
        }
        public Font ControlTextFont
        {
            get
            {
                return logonTextFont;
            }
            set
            {
                logonTextFont = value;
                Invalidate();
            }
        }
        public Color ControlTextForeColor
        {
            get
            {
                return logonTextForeColor;
            }
            set
            {
                logonTextForeColor = value;
                Invalidate();
            }
        }
        public Image ControlImage
        {
            get
            {
                return controlImage;
            }
            set
            {
                controlImage = value;
                Invalidate();
            }
        }
        public string ControlText
        {
            get
            {
                return txt;
            }
            set
            {
                txt = value;
                Invalidate();
            }
        }
        public string HeaderText
        {
            get
            {
                return this.headText;
            }
            set
            {
                this.headText = value;
                Invalidate();
            }
        }
        public Color HeaderTextColor
        {
            get
            {
                return this.headTextColor;
            }
            set
            {
                this.headTextColor = value;
                Invalidate();
            }
        }
        public Font HeaderTextFont
        {
            get
            {
                return headTextFont;
            }
            set
            {
                this.headTextFont = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Storing the style rebuilds the account panels for it using the current centRect. It then
        /// hides the divider for text, image and textimage, which have nothing beside the centre
        /// content, and shows it for every other style.
        /// </summary>
        public LogonControlStyle LogonControlStyle
        {
            get
            {
                return this.layoutstyle;
            }
            set
            {
                this.layoutstyle = value;
                LoadAccountUI();
                Invalidate();
                if (value == LogonControlStyle.text ||
                    value == LogonControlStyle.image ||
                    value == LogonControlStyle.textimage)
                {
                    this.ShowMidLine = false;
                }
                else
                {
                    this.ShowMidLine = true;
                }
            }
        }
        /// <summary>
        /// Has no setter: the designer edits and serializes the items in place. The control learns
        /// of added or removed items only through the countcheck poll.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            Editor(typeof(LoginAccountCollectionEditor), typeof(UITypeEditor))]
        public Collection<LoginAccount> Accounts
        {
            get
            {
                return accounts;
            }
        }
        public Color ColorCenterMainColor
        {
            get
            {
                return this.centerMainColor;
            }
            set
            {
                // Also overwrites both midline colours, so set ColorMidlineColor1 and 2 after this
                // if the divider should differ. SetTheme relies on this to reset the divider to
                // the theme's main colour.
                this.centerMainColor = value;
                //Center main colors are the same as midline collor
                this.midLineColor1 = centerMainColor;
                this.midLineColor2 = centerMainColor;
                Invalidate();
            }
        }
        public Color ColorCenterEmphasisColor
        {
            get
            {
                return this.centerEmphasisColor;
            }
            set
            {
                this.centerEmphasisColor = value;
                Invalidate();
            }
        }
        public Color ColorHeaderColor
        {
            get
            {
                return this.headerColor;
            }
            set
            {
                this.headerColor = value;
                Invalidate();
            }
        }
        public Color ColorFooterColor
        {
            get
            {
                return this.footerColor;
            }
            set
            {
                this.footerColor = value;
                Invalidate();
            }
        }
        public Color ColorMidlineColor1
        {
            get
            {
                return this.midLineColor1;
            }
            set
            {
                this.midLineColor1 = value;
                Invalidate();
            }
        }
        public Color ColorMidlineColor2
        {
            get
            {
                return this.midLineColor2;
            }
            set
            {
                this.midLineColor2 = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Reports the rectangle from the most recent ComputeRects call, so it is empty before the
        /// control has loaded or painted.
        /// </summary>
        public Rectangle RectHeader
        {
            get
            {
                return this.headRect;
            }
        }
        public Rectangle RectFooter
        {
            get
            {
                return this.footRect;
            }
        }
        public Rectangle RectCenter
        {
            get
            {
                return this.centRect;
            }
        }
        /// <summary>
        /// Assigned during OnPaint only while the header is shown, so it keeps the last painted
        /// value after the header is hidden.
        /// </summary>
        internal Rectangle RectHeadLine
        {
            get
            {
                return this.rectHeadLine;
            }
        }
        internal Rectangle RectFooterLine
        {
            get
            {
                return this.rectFootLine;
            }
        }
        public Size ImageSize
        {
            get
            {
                return this.imageSize;
            }
            set
            {
                this.imageSize = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Only repaints. ComputeRects runs on the next paint, but the account panels keep their
        /// earlier size and position until a resize, load or another rebuild.
        /// </summary>
        public int HeaderHeight
        {
            get
            {
                return this.headHeight;
            }
            set
            {
                this.headHeight = value;
                Invalidate();
            }
        }
        public int FooterHeight
        {
            get
            {
                return this.footerHeight;
            }
            set
            {
                this.footerHeight = value;
                Invalidate();
            }
        }
        public bool ShowMidLine
        {
            get
            {
                return this.showMidLine;
            }
            set
            {
                this.showMidLine = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Recomputes the rectangles before rebuilding so the new panels are sized to the new
        /// centre area.
        /// </summary>
        public bool ShowHeader
        {
            get
            {
                return this.showHeader;
            }
            set
            {
                this.showHeader = value;
                ComputeRects();
                LoadAccountUI();
                Invalidate();
            }
        }
        public bool ShowFooter
        {
            get
            {
                return this.showFooter;
            }
            set
            {
                this.showFooter = value;
                ComputeRects();
                LoadAccountUI();
                Invalidate();
            }
        }
        #endregion
        /// <summary>
        /// Control's constructor. Initializes Components and associated events
        /// Used to init default font and that is it.
        /// </summary>
        public XPLogonControl()
        {
            // Must run first because it creates the timer and label and sets the size that the
            // later rectangle work depends on.
            InitializeComponent();
            //Init Events
            Login += new LoginEventHandler(OnLogin);
            ForeColor = Color.Black;
            // Captured after InitializeComponent, so the font XPLogonControl_FontChanged restores
            // is the one the control started with.
            default_font = base.Font;
        }
        /// <summary>
        /// Splits the client area from top to bottom. For the default 411 by 300 size with both
        /// bands shown, the header is (0,0,411,40), the footer (0,240,411,60) and the centre
        /// (0,40,411,200). Hiding the header makes it (0,0,0,0) and the centre (0,0,411,240); a
        /// hidden footer likewise collapses to (0,0,0,0).
        /// </summary>
        private void ComputeRects()
        {
            this.headRect = new Rectangle(0, 0, this.showHeader? this.Width : 0, showHeader? headHeight : 0);
            this.footRect = new Rectangle(0, this.showFooter? this.Height - this.footerHeight : 0, this.showFooter ? this.Width : 0, showFooter ? footerHeight : 0);
            this.centRect = new Rectangle(0, this.showHeader ? headHeight : 0, this.Width, this.Height - (showHeader? headHeight : 0) - (showFooter? footerHeight : 0));
        }
        /// <summary>
        /// Paints back to front: centre fill, divider, header band with its highlight strip and
        /// text, footer band with its highlight strip, then the image and/or text for the current
        /// style, so later items cover earlier ones. The rectangles are recomputed first because
        /// the size or band visibility may have changed since the last paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            ComputeRects();
            // Both band brushes are created on every paint, even when the bands are hidden, and
            // are released at the end of the method.
            SolidBrush headerBrush = new SolidBrush(this.headerColor), footerBrush = new SolidBrush(this.footerColor);
            /*Used to create a smoother image by center main color is background and addative color is brighter background.*/
            GraphicsPath gp = new GraphicsPath();
            // The ellipse has a diameter of Width/1.2 and is centred on the top-left corner of the
            // centre area. For Width 411 it is 342 pixels across at (-171, centRect.Y - 171), so
            // the emphasis colour is brightest at that corner and fades toward the main colour
            // outward.
            gp.AddEllipse(new Rectangle(
                centRect.X - (int)(Width / 1.2 / 2),
                centRect.Y - (int)(Width / 1.2 / 2),
                (int)(Width / 1.2), (int)(Width / 1.2)));
            PathGradientBrush pg = new PathGradientBrush(gp);
            pg.SurroundColors = new Color[] { ColorCenterMainColor };
            pg.CenterColor = ColorCenterEmphasisColor;
            //Copy a bitmap instead of drawing our own if background is set.
            if (this.showBitmapBack == false | this.backBitmap == null)
            {
                // A path gradient brush leaves points outside its ellipse unpainted, so this solid
                // fill goes down first to cover the rest of the centre area.
                SolidBrush centerBrush = new SolidBrush(ColorCenterMainColor);
                e.Graphics.FillRectangle(
                    centerBrush
                        , centRect);
                e.Graphics.FillRectangle(
                    pg, centRect);
                centerBrush.Dispose();
            }
            else
            {
                // The texture brush tiles the bitmap from the client origin across the whole
                // client area, so the header and footer drawn afterwards cover its top and bottom.
                TextureBrush backBrush = new TextureBrush(backBitmap);
                e.Graphics.FillRectangle(backBrush,
                    this.ClientRectangle);
                backBrush.Dispose();
            }
            pg.Dispose();
            gp.Dispose();
            //Draws the center line.
            if (this.ShowMidLine == true)
            {
                // One pixel wide at x = Width/2 - 1 (204 for Width 411), spanning the height of
                // the centre area.
                Rectangle rect = new Rectangle(Width / 2 - 1, centRect.Y, 1, centRect.Height);
                System.Drawing.Drawing2D.LinearGradientBrush midLineBrush =
                   new System.Drawing.Drawing2D.LinearGradientBrush(rect, midLineColor1,
                            midLineColor2, LinearGradientMode.Vertical);
                //InterpolationColors are a banded gradient blend with this many elements. manual color spray
                ColorBlend bl = new ColorBlend();
                Color[] cols = new Color[] {
                    ColorMidlineColor1, 
                    Color.WhiteSmoke, 
                    ColorMidlineColor2 };

                // The blend runs from the first colour to WhiteSmoke at the midpoint to the second
                // colour, so the divider is brightest halfway down. It replaces the brush's own
                // start and end colours.
                float[] positions = new float[] {0f, .5f, 1f};
                bl.Colors = cols;
                bl.Positions = positions;
                midLineBrush.InterpolationColors = bl;
                e.Graphics.FillRectangle(midLineBrush, rect);
                midLineBrush.Dispose();
            }
            //Do we paint the header image?
            if (this.showHeader)
            {
                e.Graphics.FillRectangle(headerBrush,
                    headRect);
                // A 2 pixel strip straddling the header/centre boundary, one pixel on each side.
                // It is drawn after the header fill so it stays visible.
                rectHeadLine = new Rectangle(this.centRect.X, this.centRect.Y - 1, this.centRect.Width, 2);
                System.Drawing.Drawing2D.LinearGradientBrush headLineBrush =
                    new System.Drawing.Drawing2D.LinearGradientBrush(rectHeadLine, headerColor,
                        headerColor, LinearGradientMode.Horizontal);
                //InterpolationColors are a banded gradient blend with this many elements. manual color spray
                ColorBlend blm = new ColorBlend();
                Color[] colsm = new Color[] {
                    headerColor, 
                    Color.WhiteSmoke, 
                    headerColor };

                // A horizontal blend from the header colour to WhiteSmoke at mid-width and back,
                // giving a highlight that peaks at the middle of the control.
                float[] positionsm = new float[] {0f, .5f, 1f};
                blm.Colors = colsm;
                blm.Positions = positionsm;
                headLineBrush.InterpolationColors = blm;
                e.Graphics.FillRectangle(headLineBrush, 
                    rectHeadLine);
                //Do we paint the header text?
                if (this.headText != "")
                {
                    // The header text is vertically centred in the header band and, if too wide,
                    // trimmed at a word with an ellipsis; horizontal alignment stays at the near
                    // edge.
                    StringFormat sf = new StringFormat();
                    sf.Trimming = StringTrimming.EllipsisWord;
                    sf.LineAlignment = StringAlignment.Center;
                    SolidBrush headTextBrush = new SolidBrush(this.headTextColor);
                    e.Graphics.DrawString(this.headText, headTextFont, headTextBrush, headRect, sf);
                    headTextBrush.Dispose();
                    sf.Dispose();
                }
                headLineBrush.Dispose();
            }
            //Do we paint the footer image
            if (this.ShowFooter)
            {
                e.Graphics.FillRectangle(footerBrush, 
                    footRect);
                // The footer strip is the bottom 2 pixels of the centre area, just above the
                // footer band, so unlike the header strip it lies wholly inside the centre.
                rectFootLine = new Rectangle(this.centRect.X, 
                    this.centRect.Y + this.centRect.Height - 2, 
                    this.centRect.Width, 2);
                System.Drawing.Drawing2D.LinearGradientBrush footLineBrush =
                    new System.Drawing.Drawing2D.LinearGradientBrush(rectFootLine, footerColor,
                        footerColor, LinearGradientMode.Horizontal);
                ColorBlend blm = new ColorBlend();
                Color[] colsm = new Color[] {
                    footerColor, 
                    Color.Orange, 
                    footerColor };

                // The same banded blend as the header strip, but with orange at mid-width.
                float[] positionsm = new float[] {0f, .5f, 1f};
                blm.Colors = colsm;
                blm.Positions = positionsm;
                footLineBrush.InterpolationColors = blm;
                e.Graphics.FillRectangle(footLineBrush, 
                    rectFootLine);
                footLineBrush.Dispose();
            }

            #region Draw Center Image
            /*Description: Here we determine what to paint on the center controls */
            if (this.LogonControlStyle == LogonControlStyle.image)
            {
                // The image styles centre the picture vertically in the centre area, plus 10
                // pixels. A 48 pixel image in centre (0,40,411,200) lands at y = 40 + 10 + 100 -
                // 24 = 126.
                if (controlImage != null)
                {
                    //LogonControlStyle.image
                    e.Graphics.DrawImage(controlImage,
                        new Point(Width / 2 - controlImage.Size.Width / 2,
                            centRect.Y + 10 + centRect.Height / 2 - controlImage.Size.Height / 2));
                }
            }
            else if(this.LogonControlStyle == LogonControlStyle.imageLeft)
            {
                // With imageLeft the account panel sits on the left, so the image is centred on
                // the right quarter line: x = 205 + 102 = 307, minus half its width, for Width
                // 411.
                if (controlImage != null)
                {
                    //LogonControlStyle.imageleft
                    e.Graphics.DrawImage(controlImage,
                        new Point(Width / 2 + Width / 2 / 2 - controlImage.Size.Width / 2,
                            centRect.Y + 10 + centRect.Height / 2 - controlImage.Size.Height / 2));
                }
            }
            else if(this.LogonControlStyle == LogonControlStyle.imageRight)
            {
                // imageRight mirrors this: the image is centred on x = 411/2/2 = 102, the middle
                // of the left half, while the panel takes the right half.
                if (controlImage != null)
                {
                    //LogonControlStyle.imageright
                    e.Graphics.DrawImage(controlImage,
                        new Point(Width / 2 / 2 - controlImage.Size.Width / 2,
                            centRect.Y + 10 + centRect.Height / 2 - controlImage.Size.Height / 2));
                }
            }
            else if (this.LogonControlStyle == LogonControlStyle.accounts)
            {
                //Labels display after the control loads.
            }
            else if (this.LogonControlStyle == LogonControlStyle.text)
            {
                //LogonControlStyle.text
                Point txtpoint = new Point();
                //center text horizontal, vertical
                txtpoint.X = Width / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Width / 2;
                txtpoint.Y = Height / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Height / 2;

                // The text is centred on the whole control height, not on the centre area. It is
                // drawn twice: first in gray, shifted one pixel right and down as a shadow, then
                // in ControlTextForeColor on top.
                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(System.Drawing.Color.Gray),
                    new Point(txtpoint.X + 1, txtpoint.Y + 1));
                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(ControlTextForeColor), txtpoint);
            }
            else if (LogonControlStyle == LogonControlStyle.textimage)
            {
                //LogonControlStyle.textimage
                Point txtpoint = new Point();
                // The text drops by half the image height and the image rises by the text height,
                // so the two stack around the middle with the image above. With no image, the text
                // sits where the text style puts it.
                txtpoint.X = Width / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Width / 2;
                txtpoint.Y = Height / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Height / 2 +
                    (this.controlImage != null ? this.controlImage.Size.Height / 2 : 0);

                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(System.Drawing.Color.Gray),
                    new Point(txtpoint.X + 1, txtpoint.Y + 1));
                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(ControlTextForeColor), txtpoint);
                if (controlImage != null)
                {
                    // Worked example: a 48 pixel image, a text height of 38 and the default
                    // 300-high control with centre (0,40,411,200). The text top is 150 - 19 + 24 =
                    // 155, and the image top is 40 + 10 + 100 - 24 - 38 = 88.
                    e.Graphics.DrawImage(controlImage,
                        new Point(Width / 2 - controlImage.Size.Width / 2,
                            centRect.Y + 10 + centRect.Height / 2 - controlImage.Size.Height / 2 -
                            (int)e.Graphics.MeasureString(ControlText, logonTextFont).Height));
                }
            }
            else if (LogonControlStyle == LogonControlStyle.textimageLeft)
            {
                //LogonControlStyle.textimageleft
                Point txtpoint = new Point();
                // The same stacking as textimage, but both items are centred on the right quarter
                // line, leaving the left half to the account panel.
                txtpoint.X = Width / 2 + Width / 2 / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Width / 2;
                txtpoint.Y = Height / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Height / 2 +
                    (this.controlImage != null ? this.controlImage.Size.Height / 2 : 0);

                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(System.Drawing.Color.Gray),
                    new Point(txtpoint.X + 1, txtpoint.Y + 1));
                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(ControlTextForeColor), txtpoint);
                if (controlImage != null)
                {
                    e.Graphics.DrawImage(controlImage,
                        new Point(Width / 2 + Width / 2 / 2 - controlImage.Size.Width / 2,
                            centRect.Y + 10 + centRect.Height / 2 - controlImage.Size.Height / 2 -
                            (int)e.Graphics.MeasureString(ControlText, logonTextFont).Height));
                }
            }
            else if (LogonControlStyle == LogonControlStyle.textimageRight)
            {
                //LogonControlStyle.textimageright
                Point txtpoint = new Point();
                // Both items are centred on the left quarter line, leaving the right half to the
                // account panel.
                txtpoint.X = Width / 2 / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Width / 2;
                txtpoint.Y = Height / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Height / 2 +
                    (this.controlImage != null ? this.controlImage.Size.Height / 2 : 0);

                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(System.Drawing.Color.Gray),
                    new Point(txtpoint.X + 1, txtpoint.Y + 1));
                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(ControlTextForeColor), txtpoint);
                if (controlImage != null)
                {
                    e.Graphics.DrawImage(controlImage,
                        new Point(Width / 2 / 2 - controlImage.Size.Width / 2,
                            centRect.Y + 10 + centRect.Height / 2 - controlImage.Size.Height / 2 -
                            (int)e.Graphics.MeasureString(ControlText, logonTextFont).Height));
                }
            }
            else if (LogonControlStyle == LogonControlStyle.textLeft)
            {
                //LogonControlStyle.textleft
                Point txtpoint = new Point();
                // The text-only counterpart of textimageLeft, centred at three quarters of the
                // width.
                txtpoint.X = Width / 2 + Width / 2 / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Width / 2;
                txtpoint.Y = Height / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Height / 2;

                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(System.Drawing.Color.Gray),
                    new Point(txtpoint.X + 1, txtpoint.Y + 1));
                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(ControlTextForeColor), txtpoint);
            }
            else if (LogonControlStyle == LogonControlStyle.textRight)
            {
                //LogonControlStyle.textright
                Point txtpoint = new Point();
                // The text-only counterpart of textimageRight, centred at one quarter of the
                // width.
                txtpoint.X = Width / 2 / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Width / 2;
                txtpoint.Y = Height / 2 - (int)e.Graphics.MeasureString(ControlText, logonTextFont).Height / 2;

                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(System.Drawing.Color.Gray),
                    new Point(txtpoint.X + 1, txtpoint.Y + 1));
                e.Graphics.DrawString(ControlText, logonTextFont,
                    new SolidBrush(ControlTextForeColor), txtpoint);
            }
            #endregion
            headerBrush.Dispose();
            footerBrush.Dispose();
        }
        //Rebuilds the account panels for the current layout.
        private void LoadAccountUI()
        {
            // Layout is suspended while children are removed and added. It is resumed without
            // forcing a layout pass, because every panel gets an explicit location and size.
            SuspendLayout();
            #region Create the account layout for the control.
            // This disposes and removes all children, including label1 and any panels built earlier,
            // before new ones are added. Every call rebuilds from the accounts collection.
            for (int i = Controls.Count - 1; i >= 0; i--)
                Controls[i].Dispose();
            Controls.Clear();
            /*Description: Here we need to use the Collection to create all the Account
             * login icons in a splitted control. two lists the first is
             * x<this.Width/2 * go in the list 1 else go into list 2 all inside
             * scollable panel.
             */
            if (LogonControlStyle != AlleRix.LogonControlStyle.image &
                    LogonControlStyle != AlleRix.LogonControlStyle.text &
                    LogonControlStyle != AlleRix.LogonControlStyle.textimage)
            {
                // The text, image and textimage styles leave the control with no children at all.
                // The remaining styles get one or two panels, each holding a new account control
                // for each LoginAccount.
                if (this.layoutstyle == LogonControlStyle.accounts)
                {
                    // Each panel is Width/2 - 10 wide and centRect.Height - 5 tall. For Width 411
                    // and centre (0,40,411,200) that is 195 by 195, with the left panel at (3,43)
                    // and the right one at (208,43).
                    ScrollableAccountPanel sap1 = new ScrollableAccountPanel();
                    sap1.Size = new Size(this.Width / 2 - 10, centRect.Height - 5);
                    sap1.Location = new Point(centRect.X + 3, centRect.Y + 3);
                    sap1.BackColor = Color.Transparent;
                    ScrollableAccountPanel sap2 = new ScrollableAccountPanel();
                    sap2.Size = new Size(this.Width / 2 - 10, centRect.Height - 5);
                    sap2.Location = new Point(Width / 2 + 3, centRect.Y + 3);
                    sap2.BackColor = Color.Transparent;

                    for (int i = 0; i < accounts.Count; i++)
                    {
                        // Accounts alternate between the two panels by index: with five accounts,
                        // indices 0, 2 and 4 go left and 1 and 3 go right. Order within each
                        // column follows the collection order.
                        if (i % 2 == 0)
                        {
                            XPLogonAccount xpla = new XPLogonAccount(accounts[i]);
                            // Each new account control is wired to the relay handlers, which turn
                            // its events into Login events raised by this control.
                            xpla.LoginSuccessful += new EventHandler(xpla_LoginSuccessful);
                            xpla.LoginFailure += new System.EventHandler(xpla_LoginFailure);
                            sap1.Controls.Add(xpla);
                        }
                        else
                        {
                            XPLogonAccount xpla = new XPLogonAccount(accounts[i]);
                            xpla.LoginSuccessful += new EventHandler(xpla_LoginSuccessful);
                            xpla.LoginFailure += new System.EventHandler(xpla_LoginFailure);
                            sap2.Controls.Add(xpla);
                        }
                    }
                    Controls.Add(sap1);
                    Controls.Add(sap2);
                }
                else if (layoutstyle == LogonControlStyle.imageLeft |
                    layoutstyle == LogonControlStyle.textimageLeft |
                    layoutstyle == AlleRix.LogonControlStyle.textLeft)
                {
                    // For imageLeft, textimageLeft and textLeft, a single left-hand panel holds
                    // every account, matching the image or text drawn in the right half.
                    ScrollableAccountPanel sap1 = new ScrollableAccountPanel();
                    sap1.Size = new Size(this.Width / 2 - 10, centRect.Height - 5);
                    sap1.Location = new Point(centRect.X + 3, centRect.Y + 3);
                    sap1.BackColor = Color.Transparent;

                    for (int i = 0; i < accounts.Count; i++)
                    {
                        XPLogonAccount xpla = new XPLogonAccount(accounts[i]);
                        xpla.LoginSuccessful += new EventHandler(xpla_LoginSuccessful);
                        xpla.LoginFailure += new System.EventHandler(xpla_LoginFailure);
                        sap1.Controls.Add(xpla);
                    }
                    Controls.Add(sap1);
                }
                else
                {
                    // Any style not matched above, such as imageRight, textimageRight and
                    // textRight, gets a single right-half panel holding every account.
                    ScrollableAccountPanel sap2 = new ScrollableAccountPanel();
                    sap2.Size = new Size(this.Width / 2 - 10, centRect.Height - 5);
                    sap2.Location = new Point(Width / 2 + 3, centRect.Y + 3);
                    sap2.BackColor = Color.Transparent;

                    for (int i = 0; i < accounts.Count; i++)
                    {
                        XPLogonAccount xpla = new XPLogonAccount(accounts[i]);
                        xpla.LoginSuccessful += new EventHandler(xpla_LoginSuccessful);
                        xpla.LoginFailure += new System.EventHandler(xpla_LoginFailure);
                        sap2.Controls.Add(xpla);
                    }
                    Controls.Add(sap2);
                }
            }
            #endregion
            ResumeLayout(false);
        }
        /// <summary>
        /// Each theme goes through the colour properties, so ColorCenterMainColor also resets both
        /// midline colours and every setter repaints. Values without a case, including none, change
        /// nothing. Header text colour, fonts and the bitmap setting are left as they are.
        /// </summary>
        public void SetTheme(LogonControlTheme thm)
        {
            switch (thm)
            {
                case LogonControlTheme.BraroRia:
                    this.ColorCenterMainColor = Color.FromArgb(255, 224, 192);
                    this.ColorCenterEmphasisColor = Color.FromArgb(255, 224, 192);
                    this.ColorFooterColor = Color.FromArgb(255, 128, 0);
                    this.ColorHeaderColor = Color.FromArgb(255, 128, 0);
                    this.ForeColor = Color.FromArgb(255, 128, 0);
                    break;
                case LogonControlTheme.Darkness:
                    this.ColorCenterMainColor = Color.Black;
                    this.ColorCenterEmphasisColor = Color.Orange;
                    this.ColorFooterColor = Color.Black;
                    this.ColorHeaderColor = Color.Black;
                    this.ForeColor = Color.Orange;
                    break;
                case LogonControlTheme.Desert:
                    this.ColorCenterMainColor = Color.Wheat;
                    this.ColorCenterEmphasisColor = Color.OldLace;
                    this.ColorFooterColor = Color.Tan;
                    this.ColorHeaderColor = Color.Tan;
                    this.ForeColor = Color.Black;
                    break;
                case LogonControlTheme.XPBlue:
                    this.ColorCenterMainColor = Color.DodgerBlue;
                    this.ColorCenterEmphasisColor = Color.Aqua;
                    this.ColorFooterColor = Color.DarkBlue;
                    this.ColorHeaderColor = Color.DarkBlue;
                    this.ForeColor = Color.Black;
                    break;
                case LogonControlTheme.XPGreen:
                    this.ColorCenterMainColor = Color.FromArgb(150, 168, 103);
                    this.ColorCenterEmphasisColor = Color.FromArgb(224, 231, 187);
                    this.ColorFooterColor = Color.FromArgb(114, 146, 29);
                    this.ColorHeaderColor = Color.FromArgb(114, 146, 29);
                    this.ForeColor = Color.Black;
                    break;
                case LogonControlTheme.XPSilver:
                    this.ColorCenterMainColor = Color.FromArgb(216, 217, 226);
                    this.ColorCenterEmphasisColor = Color.FromArgb(240, 241, 245);
                    this.ColorFooterColor = Color.FromArgb(104, 104, 127);
                    this.ColorHeaderColor = Color.FromArgb(104, 104, 127);
                    this.ForeColor = Color.Black;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Subscribed in the constructor, so Login always has at least this handler and the relay
        /// methods can invoke it without a null check. It does nothing with the result.
        /// </summary>
        private void OnLogin(object sender, bool IsSuccessful, LoginAccount la)
        {
        }
        #region Control Events
        /// <summary>
        /// ComputeRects must come before LoadAccountUI, which sizes the panels from centRect.
        /// Invalidate only queues a paint, which recomputes the rectangles itself, so placing it
        /// first is harmless.
        /// </summary>
        private void XPLogonControl_Resize(object sender, EventArgs e)
        {
            Invalidate();
            ComputeRects();
            LoadAccountUI();
        }
        /*Description: Used to evaluate whether or not the account count has changed.
         * This is the cleanest and simplest way that I could think of recalculating
         * the control rects.
         */
        private void countcheck_Tick(object sender, EventArgs e)
        {
            // Compares counts only, so editing or swapping an account in place leaves the panels
            // unchanged until some other rebuild.
            if (lastAccountCount != accounts.Count)
            {
                lastAccountCount = accounts.Count;
                // The rebuild uses the current centRect, as last set by ComputeRects.
                LoadAccountUI();
            }
        }
        /*Description: Used to prevent the fonts from changing with xpla_resize events.
         */
        private void XPLogonControl_FontChanged(object sender, EventArgs e)
        {
            // Any assigned font is replaced straight away by the one captured in the constructor,
            // so child account controls that inherit the parent's font keep that one.
            this.Font = default_font;
        }
        /*Postconditions: Call this once the control loads to compute the client rects*/
        private void XPLogonControl_Load(object sender, EventArgs e)
        {
            // The first build of rectangles and panels, at the size the control has when it loads.
            // ComputeRects goes first because LoadAccountUI reads centRect.
            ComputeRects();
            LoadAccountUI();
        }
        #endregion
        /*Description: Used to Check and raise the login events for any of the logon
         * user controls in the logon control.
         */
        private void xpla_LoginFailure(object sender, EventArgs e)
        {
            // Only XPLogonAccount controls created in LoadAccountUI are subscribed to this
            // handler, so the sender is one of them.
            XPLogonAccount xpla = (XPLogonAccount)sender;
            // A new LoginAccount is built from the stored account's fields, except the third
            // argument, which takes the current text of the sender's transTextBox1. Handlers
            // therefore see what was typed, and the stored account is left unchanged.
            Login(this, false, new LoginAccount(xpla.lacc.Account_Name,
                    xpla.lacc.Account_SubText,
                    xpla.transTextBox1.Text,
                    xpla.lacc.Account_PasswordHint,
                    xpla.lacc.Account_HasPassword,
                    xpla.lacc.Account_HasPasswordHint, xpla.lacc.Account_Image)
                );
        }
        private void xpla_LoginSuccessful(object sender, EventArgs e)
        {
            XPLogonAccount xpla = (XPLogonAccount)sender;
            // Unlike the failure path, this passes the stored LoginAccount object itself rather
            // than a new one.
            Login(this, true, xpla.lacc);
        }
        #region InitializeComponent
        /// <summary>
        /// components holds the timer, so disposing it stops countcheck. The base call handles the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates the hidden label and the enabled polling timer, and turns on double buffering
        /// for the full repaint. It sets the default 411 by 300 size and wires Load, FontChanged
        /// and Resize. The first LoadAccountUI call later disposes and removes the label.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new Label();
            countcheck = new Timer(components);
            SuspendLayout();
            //label1
            this.label1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(81, 144);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(241, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "All painting and account login controls are internal";
            this.label1.Visible = false;
            //countcheck
            countcheck.Enabled = true;
            countcheck.Tick += new EventHandler(countcheck_Tick);
            //Control
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(label1);
            DoubleBuffered = true;
            Name = "XPLogonControl";
            Size = new Size(411, 300);
            Load += new EventHandler(XPLogonControl_Load);
            FontChanged += new EventHandler(XPLogonControl_FontChanged);
            Resize += new EventHandler(XPLogonControl_Resize);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
