using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MapEditor.Tests
{
    /// <summary>
    /// Answers the dialogs that the program's own code shows while an action runs: a file dialog
    /// gets the next queued file name(s) and its OK button; a message box is recorded and closed
    /// with its first button (Yes or OK), or with the queued answer.
    /// </summary>
    internal static class Ui
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static readonly List<string> Messages = new List<string>();
        public static readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        /// <summary>Queued in place of a file name, it presses the file dialog's Cancel.</summary>
        public const string Cancel = null;

        public static void Run(Action action, params string[] fileNames)
        {
            // Mono's file dialog opens in the folder it used last (kept in ~/.mono/mwf_config) and
            // hangs when that folder is gone, as the tests' temporary folders are: it opens in the
            // tests' own folder instead.
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue")
                .Invoke(null, new object[] { "FileDialog", "LastFolder", AppDomain.CurrentDomain.BaseDirectory });
            var files = new Queue<string>(fileNames);
            var timer = new Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        Messages.Add((string)Field(form, "msgbox_text"));
                        var buttons = (Button[])Field(form, "buttons");
                        // Mono's message box buttons are told apart by their text (Yes, No, ...)
                        string want = Answers.Count > 0 ? Answers.Dequeue().ToString() : buttons[0].Text;
                        buttons.First(b => b != null && b.Text == want).PerformClick();
                    }
                    else if (form.GetType().Name == "DialogForm" && form.Visible)
                    {
                        object dialog = Field(form, "owner");
                        if (!(dialog is FileDialog) || files.Count == 0) continue;
                        string file = files.Dequeue();
                        if (file == Cancel) { ((Button)Field(dialog, "cancelButton")).PerformClick(); continue; }
                        ((ComboBox)Field(dialog, "fileNameComboBox")).Text = file;
                        ((Button)Field(dialog, "openSaveButton")).PerformClick();
                    }
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
        }

        /// <summary>Several files for one multi-select open dialog.</summary>
        public static string Many(params string[] paths)
        {
            return string.Join(" ", paths.Select(p => "\"" + p + "\""));
        }

        public static object Field(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void Call(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(Any | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m != null) { m.Invoke(target, args); return; }
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        public static MouseEventArgs Mouse(MouseButtons button, int x, int y, int clicks = 1)
        {
            return new MouseEventArgs(button, clicks, x, y, 0);
        }
    }
}
