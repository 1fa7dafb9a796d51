/*
 * Builds a window with an XPLogonControl holding three sample accounts above a read-only text box.
 * The control's theme and layout style can be set from the command-line arguments. The outcome of
 * each Login event is written to both the text box and the console.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AlleRix;

// Hosts an XPLogonControl with three accounts and logs every attempt.
// Usage: LogonDemo.exe [theme] [style], with names from LogonControlTheme and LogonControlStyle.
static class Program
{
    /// <summary>
    /// Makes a square bitmap with a filled circle of the given colour, inset one pixel on the right
    /// and bottom, so the demo needs no image files.
    /// </summary>
    static Bitmap Plain(int size, Color color)
    {
        var bitmap = new Bitmap(size, size);
        using (var graphics = Graphics.FromImage(bitmap))
            graphics.FillEllipse(new SolidBrush(color), 0, 0, size - 1, size - 1);
        return bitmap;
    }

    [STAThread]
    static void Main(string[] args)
    {
        var form = new Form { Text = "Log on", ClientSize = new Size(640, 420) };
        var log = new TextBox { Dock = DockStyle.Bottom, ReadOnly = true };
        var logon = new XPLogonControl
        {
            Dock = DockStyle.Fill,
            HeaderText = "Welcome",
            ControlText = "To begin, click your user name",
            ControlImage = Plain(48, Color.Gold),
        };
        // The three accounts show each case the demo exercises: one with a password and a hint,
        // one with a password and its own picture, and one with no password.
        logon.Accounts.Add(new LoginAccount("Alice", "Administrator", "secret", "Your first pet", true, true, null));
        logon.Accounts.Add(new LoginAccount("Bob", "User", "hunter2", null, true, false, Plain(48, Color.SteelBlue)));
        logon.Accounts.Add(new LoginAccount("Guest", "No password", null, null, false, false, null));
        // Enum.Parse matches names case-sensitively and throws on an unknown name, so a mistyped
        // argument ends the program before the form opens.
        if (args.Length > 0)
            logon.SetThemeStyle = (LogonControlTheme)Enum.Parse(typeof(LogonControlTheme), args[0]);
        if (args.Length > 1)
            logon.LogonControlStyle = (LogonControlStyle)Enum.Parse(typeof(LogonControlStyle), args[1]);
        logon.Login += (sender, ok, account) =>
        {
            // A failed attempt hands over an account whose Account_Password is the text that was
            // typed, so the failure line shows that text.
            string line = ok ? "Log on succeeded: " + account.Account_Name
                : "Log on failed: " + account.Account_Name + ", typed \"" + account.Account_Password + "\"";
            log.Text = line;
            Console.WriteLine(line);
        };
        // Adding the Fill control before the Bottom one makes the text box dock first, so the
        // logon control fills only the space above it.
        form.Controls.Add(logon);
        form.Controls.Add(log);
        Application.Run(form);
    }
}
