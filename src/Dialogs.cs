/*
 * Builds two modal WinForms dialogs in code and returns what the user chose. Both place a root
 * panel with a text area above a bottom-docked button strip, use the first family of
 * MainForm.fonts for their text, and dispose the form once ShowDialog returns. NamePrompt collects
 * a short name, and ActivateLicensePrompt reports whether its Activate button closed the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Preflop_Mage
{
    public static class NamePrompt
    {
        /// <summary>
        /// Returns the text as typed, untrimmed, when the dialog ends with OK, and an empty string
        /// otherwise. MaxLength caps the result at 12 characters.
        /// </summary>
        public static string ShowDialog(string text, string caption)
        {
            Form prompt = new Form()
            {
                Width = 450,
                Height = 175,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                Text = caption,
                StartPosition = FormStartPosition.CenterScreen,
                BackColor = Color.WhiteSmoke
            };

            // With no control box, the title bar shows no close button.
            prompt.ControlBox = false;

            // The root panel fills the form. The add order further down decides how the two
            // top-docked panels stack.
            Panel panel_root = new Panel() {Dock = DockStyle.Fill, Padding = new Padding(20, 5, 20, 5)};
            Panel panel_buttons = new Panel() {Dock = DockStyle.Bottom, Height = 30};
            Panel panel_text = new Panel() { Dock = DockStyle.Top, Height = 50 };
            Panel panel_mainText = new Panel() { Dock = DockStyle.Top, Height = 40 };
            
            Button confirmation = new Button() {Text = "OK",TextAlign = ContentAlignment.MiddleCenter, Enabled = false, Dock = DockStyle.Right, DialogResult = DialogResult.OK, BackColor = Color.White, Font = new Font(MainForm.fonts.Families[0], 9F)};
            TextBox textBox = new TextBox() {Dock = DockStyle.Top, Font = new Font(MainForm.fonts.Families[0], 12F), MaxLength = 12};
            Label textLabel = new Label() {Text = text, BackColor = Color.WhiteSmoke, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(MainForm.fonts.Families[0], 12F), Dock = DockStyle.Top, AutoSize = false};


            // OK stays disabled until the trimmed text has at least three characters. For example,
            // "  ab " trims to "ab" and keeps it off, while "abc" enables it.
            textBox.TextChanged += (s, e) =>
            {
                if (textBox.Text.Trim().Length > 2)
                    confirmation.Enabled = true;
                else
                    confirmation.Enabled = false;
            };
            panel_mainText.Controls.Add(textLabel);
            panel_text.Controls.Add(textBox);
            panel_buttons.Controls.Add(confirmation);
            confirmation.Click += (sender, e) => { prompt.Close(); };
            panel_root.Controls.Add(panel_buttons);
            panel_root.Controls.Add(panel_text);
            panel_root.Controls.Add(panel_mainText);

            prompt.Controls.Add(panel_root);
            
            // Enter is routed to OK, and a disabled button ignores it.
            prompt.AcceptButton = confirmation;



            // The using block disposes the form only after the return value is computed, so
            // textBox.Text is read while the form still exists.
            using (prompt) return prompt.ShowDialog() == DialogResult.OK ? textBox.Text : "";
        }
    }
    public static class ActivateLicensePrompt
    {
        /// <summary>
        /// Returns true only when the Activate button closes the form, because its DialogResult of
        /// OK ends the modal loop. Cancel or the title-bar close button give false.
        /// </summary>
        public static bool ShowDialog(string text, string caption)
        {
            Form prompt = new Form()
            {
                Width = 450,
                Height = 175,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                Text = caption,
                StartPosition = FormStartPosition.CenterScreen,
                BackColor = Color.WhiteSmoke
            };

            Panel panel_root = new Panel() { Dock = DockStyle.Fill, Padding = new Padding(20, 15, 20, 5) };
            Panel panel_buttons = new Panel() { Dock = DockStyle.Bottom, Height = 30 };
            Panel panel_mainText = new Panel() { Dock = DockStyle.Top, Height = 120 };

            Button confirmation = new Button() { Text = "Activate", TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Right, DialogResult = DialogResult.OK, BackColor = Color.White, Font = new Font(MainForm.fonts.Families[0], 9F) };
            Button cancel = new Button() { Text = "Cancel", TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Left, DialogResult = DialogResult.Cancel, BackColor = Color.White, Font = new Font(MainForm.fonts.Families[0], 9F) };
            Label textLabel = new Label() { Text = text, BackColor = Color.WhiteSmoke, TextAlign = ContentAlignment.TopCenter, Font = new Font(MainForm.fonts.Families[0], 12F), Dock = DockStyle.Fill };

            panel_mainText.Controls.Add(textLabel);
            panel_buttons.Controls.Add(confirmation);
            panel_buttons.Controls.Add(cancel);
            cancel.Click += (sender, e) => { prompt.Close(); };
            panel_root.Controls.Add(panel_buttons);
            panel_root.Controls.Add(panel_mainText);

            prompt.Controls.Add(panel_root);

            // Enter presses Activate. No CancelButton is assigned, so Escape is not mapped to
            // Cancel.
            prompt.AcceptButton = confirmation;

            using (prompt) return prompt.ShowDialog() == DialogResult.OK;
        }
    }
}
