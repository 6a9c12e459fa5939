using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Teldalor.Tests
{
    /// <summary>
    /// Answers the modal windows the program opens: message boxes are recorded and closed, other
    /// forms go to the test's handler.
    /// </summary>
    internal static class Modal
    {
        public static readonly List<string> Messages = new List<string>();

        /// <summary>How a question (Yes/No message box) is answered.</summary>
        public static DialogResult Answer = DialogResult.No;

        public static void Run(Action action, Action<Form> onForm = null)
        {
            var seen = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Visible || !f.Modal || !seen.Add(f)) continue;
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        Messages.Add((string)Field(f, "msgbox_text"));
                        f.DialogResult = Answer;
                        f.Close();
                    }
                    else
                    {
                        onForm?.Invoke(f);
                    }
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
        }

        /// <summary>Runs the action and returns the message boxes it showed.</summary>
        public static List<string> Messages_Of(Action action)
        {
            Messages.Clear();
            Run(action);
            return Messages.ToList();
        }

        public static object Field(object target, string name)
        {
            for (Type t = target.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f.GetValue(target);
            }
        }

        /// <summary>Clicks a control (a picture-box button) as the mouse would.</summary>
        public static void Press(Control button)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>Calls a control's event handler as a click on it would.</summary>
        public static void Click(object target, string handler, EventArgs e = null)
        {
            target.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(target, new object[] { target, e ?? EventArgs.Empty });
        }
    }
}
