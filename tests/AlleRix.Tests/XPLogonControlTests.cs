/*
 * Tests XPLogonControl by hosting it on a real shown form and reaching its protected and private
 * members through reflection. Tests call handlers directly, read fields and paint controls into
 * bitmaps, so no test waits for timers or for the screen. The tests cover login events, painting,
 * themes, layout styles, tile positions, hints, hover fading and the designer's collection editor.
 * Each test gets its own form, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlleRix.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose afterwards, so no form or
    /// control is shared between tests.
    /// </summary>
    public class XPLogonControlTests : IDisposable
    {
        readonly Form form = new Form();

        public void Dispose() => form.Dispose();

        // Hosts the control on a shown form, so that it builds its tiles on Load as in a program.
        XPLogonControl Shown(int width, int height, params LoginAccount[] accounts)
        {
            var control = new XPLogonControl { Size = new Size(width, height) };
            foreach (var account in accounts)
                control.Accounts.Add(account);
            form.ClientSize = new Size(width, height);
            form.Controls.Add(control);
            // Tiles exist only after this call, and the tests that reach into control.Controls[0]
            // depend on it.
            form.Show();
            return control;
        }

        /// <summary>
        /// Finds an instance method, public or not and including inherited protected ones, by name
        /// and by the runtime types of the arguments. No argument may be null, because GetType is
        /// called on each. If no method matches, Invoke is reached on null and the test fails.
        /// </summary>
        static object Call(object target, string name, params object[] args)
        {
            var method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, args.Select(a => a.GetType()).ToArray(), null);
            return method.Invoke(target, args);
        }

        /// <summary>
        /// Reads a non-public instance field. Only fields declared on the target's own runtime type
        /// are found, not private fields of its base classes.
        /// </summary>
        static object Field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        /// <summary>
        /// Calls the protected OnPaint of the control into a bitmap the size of the control, so
        /// child controls aren't drawn. The caller must dispose the returned bitmap.
        /// </summary>
        static Bitmap Paint(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            using (var graphics = Graphics.FromImage(bitmap))
                Call(control, "OnPaint", new PaintEventArgs(graphics, control.ClientRectangle));
            return bitmap;
        }

        /// <summary>
        /// Cast throws if the column holds any control that isn't a tile.
        /// </summary>
        static XPLogonAccount[] Tiles(Control panel) => panel.Controls.Cast<XPLogonAccount>().ToArray();

        /// <summary>
        /// Single throws unless the tile holds exactly one TransTextBox.
        /// </summary>
        static TransTextBox Box(XPLogonAccount tile) => tile.Controls.OfType<TransTextBox>().Single();

        /// <summary>
        /// The fifth argument is true exactly when a password is given, as in the demo's accounts.
        /// </summary>
        static LoginAccount Account(string name, string password = null) =>
            new LoginAccount(name, "sub", password, null, password != null, false, null);

        [Fact]
        public void EnterOrTheButtonRaisesLoginWithTheAccount()
        {
            LoginAccount alice = Account("Alice", "secret"), guest = Account("Guest");
            var control = Shown(640, 400, alice, guest);
            var results = new List<(bool ok, LoginAccount account)>();
            control.Login += (sender, ok, account) => results.Add((ok, account));
            XPLogonAccount[] tiles = Tiles(control.Controls[0]);

            // Enter with the right password, Enter with a wrong one, then a click on the guest's
            // button, which needs no typing. This should give three events in that order.
            Box(tiles[0]).Text = "secret";
            Call(Box(tiles[0]), "OnKeyDown", new KeyEventArgs(Keys.Return));
            Box(tiles[0]).Text = "wrong";
            Call(Box(tiles[0]), "OnKeyDown", new KeyEventArgs(Keys.Return));
            // Painting first lets LoginRect hold the button's place, so the click can be aimed 2
            // px inside its top-left corner.
            Paint(tiles[1]).Dispose();
            var button = (Rectangle)Field(tiles[1], "LoginRect");
            Call(tiles[1], "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, button.X + 2, button.Y + 2, 0));

            Assert.Equal(3, results.Count);
            Assert.True(results[0].ok);
            Assert.Same(alice, results[0].account);
            Assert.False(results[1].ok);
            // A failed attempt reports a new account carrying the name and the typed text, not the
            // stored account.
            Assert.NotSame(alice, results[1].account);
            Assert.Equal("Alice", results[1].account.Account_Name);
            Assert.Equal("wrong", results[1].account.Account_Password);
            Assert.True(results[2].ok);
            Assert.Same(guest, results[2].account);
        }

        [Fact]
        public void TypingRepaintsTheTile()
        {
            var tile = Tiles(Shown(640, 400, Account("Alice", "secret")).Controls[0])[0];
            int invalidated = 0;
            tile.Invalidated += (sender, e) => invalidated++;

            // Setting Text alone must invalidate the tile, with no key events.
            Box(tile).Text = "s";

            Assert.True(invalidated > 0);
        }

        [Fact]
        public void EveryTileDrawsItsLogOnButton()
        {
            var tile = Tiles(Shown(640, 400, Account("Alice", "secret")).Controls[0])[0];

            using (var picture = Paint(tile))
            {
                var button = (Rectangle)Field(tile, "LoginRect");
                // A new bitmap starts fully transparent, so any pixel with alpha above zero on the
                // button's middle row shows that something was drawn there.
                Assert.Contains(Enumerable.Range(button.X, button.Width), x => picture.GetPixel(x, button.Y + button.Height / 2).A > 0);
            }
        }

        [Fact]
        public void PaintsHeaderFooterAndCentreAndHidingOneGrowsTheCentre()
        {
            // At 411 by 300 the header takes 40 px, the footer 60 px and the centre the 200 px
            // between them.
            var control = Shown(411, 300);
            control.ColorHeaderColor = Color.Red;
            control.ColorFooterColor = Color.Lime;
            control.ColorCenterMainColor = Color.Blue;
            control.ColorCenterEmphasisColor = Color.Blue;
            control.HeaderText = "Welcome";

            using (var picture = Paint(control))
            {
                // The pixels sampled lie in the header (y 5), the footer (y 290) and the centre (y
                // 150). The emphasis colour is set to blue too, so the centre pixel is blue
                // whichever of the two colours is drawn there.
                Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(405, 5).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), picture.GetPixel(205, 290).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), picture.GetPixel(100, 150).ToArgb());
                // Some pixel in the header row y 20 that isn't red shows that the header text was
                // drawn.
                Assert.Contains(Enumerable.Range(0, 200), x => picture.GetPixel(x, 20).ToArgb() != Color.Red.ToArgb());
            }
            Assert.Equal(new Rectangle(0, 40, 411, 200), control.RectCenter);
            control.ShowHeader = false;
            Assert.Equal(new Rectangle(0, 0, 411, 240), control.RectCenter);
            control.ShowFooter = false;
            Assert.Equal(new Rectangle(0, 0, 411, 300), control.RectCenter);

            // A picture background covers the whole control wherever the control sits.
            control.Location = new Point(50, 60);
            control.ShowBitmapBackground = true;
            using (var tile = new Bitmap(8, 8))
            {
                using (var graphics = Graphics.FromImage(tile))
                    graphics.Clear(Color.Yellow);
                control.BitmapBackground = tile;
                using (var picture = Paint(control))
                    Assert.Equal(Color.Yellow.ToArgb(), picture.GetPixel(20, 20).ToArgb());
            }
        }

        [Fact]
        public void ThemeSetsItsColoursAndNoneChangesNothing()
        {
            var control = Shown(411, 300);
            // The midlines are set to red first, so seeing black afterwards proves that Darkness
            // sets them too.
            control.ColorMidlineColor1 = Color.Red;
            control.ColorMidlineColor2 = Color.Red;

            control.SetThemeStyle = LogonControlTheme.Darkness;
            // The asserts expect Darkness's colours, so setting none leaves every colour as it
            // was.
            control.SetThemeStyle = LogonControlTheme.none;

            Assert.Equal(Color.Black, control.ColorCenterMainColor);
            Assert.Equal(Color.Orange, control.ColorCenterEmphasisColor);
            Assert.Equal(Color.Black, control.ColorHeaderColor);
            Assert.Equal(Color.Black, control.ColorFooterColor);
            Assert.Equal(Color.Orange, control.ForeColor);
            Assert.Equal(Color.Black, control.ColorMidlineColor1);
            Assert.Equal(Color.Black, control.ColorMidlineColor2);
        }

        [Fact]
        public void LayoutStylesPlaceTheAccountColumns()
        {
            LoginAccount[] accounts = { Account("A"), Account("B"), Account("C") };
            var control = Shown(640, 400, accounts);

            Control column = control.Controls[0], tile = column.Controls[0];
            // The text style removes the column and disposes both the column and its tile, and
            // hides the midline.
            control.LogonControlStyle = LogonControlStyle.text;
            Assert.Empty(control.Controls);
            Assert.True(column.IsDisposed && tile.IsDisposed);
            Assert.False(control.ShowMidLine);

            control.LogonControlStyle = LogonControlStyle.textLeft;
            Assert.True(control.ShowMidLine);
            // With a 640 px wide control, 320 is the middle, so textLeft keeps one column, holding
            // all three tiles, on the left half.
            Assert.True(control.Controls.Cast<Control>().Single().Right < 320);
            Assert.Equal(3, control.Controls[0].Controls.Count);

            control.LogonControlStyle = LogonControlStyle.imageRight;
            Assert.True(control.Controls.Cast<Control>().Single().Left > 320);

            control.LogonControlStyle = LogonControlStyle.accounts;
            Assert.Equal(2, control.Controls.Count);
            Assert.True(control.Controls[0].Right < 320 && control.Controls[1].Left > 320);
            // In the accounts style the tiles alternate between two columns: A and C go left and B
            // goes right. Each tile's lacc field holds its account.
            Assert.Equal(new[] { accounts[0], accounts[2] }, Tiles(control.Controls[0]).Select(t => Field(t, "lacc")));
            Assert.Equal(new[] { accounts[1] }, Tiles(control.Controls[1]).Select(t => Field(t, "lacc")));
        }

        [Fact]
        public void ColumnCentresTilesThatFitAndRebuildsWhenTheCountChanges()
        {
            // 405 - 40 - 60 = 305 px of centre give a 300 px column.
            // The tiles are 73 px high, or more where Mono scales them to its larger font.
            var control = Shown(640, 405, Account("A"), Account("B"), Account("C"));
            Control column = control.Controls[0];
            // For example, with 73 px tiles, top is (300 - 219) / 2 = 40, so the tiles sit at 40,
            // 113 and 186.
            int height = column.Controls[0].Height, top = (300 - 3 * height) / 2;
            Assert.Equal(300, column.Height);
            Assert.Equal(new[] { top, top + height, top + 2 * height }, column.Controls.Cast<Control>().Select(t => t.Top));

            control.Accounts.Add(Account("D"));
            control.Accounts.Add(Account("E"));
            // The count-check handler is called directly instead of waiting for its timer, to
            // trigger the rebuild for five accounts.
            Call(control, "countcheck_Tick", control, EventArgs.Empty);

            // Five 73 px tiles take 365 px, more than the 300 px column, so they stack from 0
            // instead of being centred. The column is looked up again because it has been rebuilt.
            Assert.Equal(Enumerable.Range(0, 5).Select(i => i * height), control.Controls[0].Controls.Cast<Control>().Select(t => t.Top));
        }

        [Fact]
        public void HintGoesOnTheBoxAndAnAccountWithoutPasswordHidesIt()
        {
            var hinted = new LoginAccount("Alice", "sub", "secret", "pet's name", true, true, null);
            XPLogonAccount[] tiles = Tiles(Shown(640, 400, hinted, Account("Guest")).Controls[0]);

            // The hint is read from the tooltip bound to the password box, not to the tile.
            Assert.Equal("pet's name", ((ToolTip)Field(tiles[0], "pwdHint")).GetToolTip(Box(tiles[0])));
            Assert.True(Box(tiles[0]).Visible);
            // Guest was made without a password, so its tile hides the box.
            Assert.False(Box(tiles[1]).Visible);
        }

        [Fact]
        public void HoverFadesUpTo225AndBackTo50()
        {
            var tile = Tiles(Shown(640, 400, Account("Alice", "secret")).Controls[0])[0];
            var timer = (Timer)Field(tile, "transTimer");

            // Calling the enter handler and then ticking by hand gives 60 after one tick. The loop
            // then ticks until the tile stops its own timer, which must happen at 225.
            Call(tile, "XPLogonAccount_MouseEnter", tile, EventArgs.Empty);
            Call(tile, "transTimer_Tick", timer, EventArgs.Empty);
            Assert.Equal(60, Field(tile, "currTrans"));
            while (timer.Enabled)
                Call(tile, "transTimer_Tick", timer, EventArgs.Empty);
            Assert.Equal(225, Field(tile, "currTrans"));

            // After the leave handler, the tile fades back down until the timer stops at 50.
            Call(tile, "XPLogonAccount_MouseLeave", tile, EventArgs.Empty);
            while (timer.Enabled)
                Call(tile, "transTimer_Tick", timer, EventArgs.Empty);
            Assert.Equal(50, Field(tile, "currTrans"));
        }

        [Fact]
        public void DesignerEditorCreatesDefaultAccounts()
        {
            // The editor is looked up the way the designer finds it, through the Accounts
            // property's attributes.
            var editor = TypeDescriptor.GetProperties(typeof(XPLogonControl))["Accounts"].GetEditor(typeof(UITypeEditor));

            // CreateInstance is protected on CollectionEditor, so it is reached through Call. The
            // Type object's runtime type is RuntimeType, which the binder accepts for the Type
            // parameter.
            var account = (LoginAccount)Call(editor, "CreateInstance", typeof(LoginAccount));

            Assert.IsType<LoginAccountCollectionEditor>(editor);
            Assert.Equal("Name Here", account.Account_Name);
            Assert.Equal("Sub text here", account.Account_SubText);
        }
    }
}
