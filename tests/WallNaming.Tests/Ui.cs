using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.Controls;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WallNaming.Tests
{
    /// <summary>Acts on the add-in's windows while they are open, as a user would.</summary>
    internal static class Ui
    {
        /// <summary>
        /// This is shared by all windows, which is why the assembly turns off parallel tests.
        /// </summary>
        private static Exception s_Failure;

        /// <summary>
        /// Runs the command as the host does; while its window is open, acts on it, then clicks the button.
        /// A message box that no Messages call answers is closed and fails the test.
        /// </summary>
        public static Result RunCommand(Document doc, Action<WallNamingManagementForm> act, string closeButton = "m_CloseBtn")
        {
            // This is queued first, because the window's ShowDialog blocks this thread. Timer
            // ticks run in that dialog's message loop.
            When<WallNamingManagementForm>(form =>
            {
                act(form);
                Get<Button>(form, closeButton).PerformClick();
            });
            List<string> unexpected = new List<string>();
            int ticks = 0;
            Timer guard = new Timer();
            guard.Interval = 20;
            guard.Tick += (sender, e) =>
            {
                List<HYMessageBox> boxes = Application.OpenForms.OfType<HYMessageBox>().ToList();
                // This counts consecutive ticks with a box open. 25 ticks of 20 ms is about half a
                // second before a box counts as unexpected.
                ticks = boxes.Count == 0 ? 0 : ticks + 1;
                if (ticks < 25) return;
                unexpected.AddRange(boxes.Select(Text));
                boxes.ForEach(box => box.Close());
            };
            guard.Start();
            string message = "";
            Result result = RevitHost.Program.RunCommand(doc, AppDomain.CurrentDomain.BaseDirectory, ref message);
            guard.Dispose();
            // This runs before the Empty check, so a failure inside a window is reported first.
            Check();
            Xunit.Assert.Empty(unexpected);
            return result;
        }

        private static string Text(HYMessageBox box)
        {
            return box.Controls.OfType<Label>().Single().Text;
        }

        /// <summary>Once a form of the type is shown and no message box is over it, hands it to the action; a failure closes it.</summary>
        public static void When<T>(Action<T> act, string title = null) where T : Form
        {
            Timer timer = new Timer();
            timer.Interval = 20;
            timer.Tick += (sender, e) =>
            {
                // The title picks out plain Form dialogs such as 材质选择.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (title == null || f.Text == title));
                // Waiting while a message box is open keeps the action from running under a modal
                // box.
                if (form == null || Application.OpenForms.OfType<HYMessageBox>().Any()) return;
                // The timer is disposed before acting, so the action runs only once even when it
                // opens nested dialogs.
                timer.Dispose();
                try
                {
                    act(form);
                }
                catch (Exception failure)
                {
                    // Only the first failure is kept.
                    s_Failure = s_Failure ?? failure;
                    // Closing the form lets ShowDialog return, so the test does not hang.
                    form.Close();
                }
            };
            timer.Start();
        }

        /// <summary>Rethrows what failed in a window.</summary>
        public static void Check()
        {
            Exception failure = s_Failure;
            s_Failure = null;
            if (failure != null) throw new Exception("Failed in a window: " + failure.Message, failure);
        }

        /// <summary>Answers each message box with OK while it lasts, keeping their texts.</summary>
        public static List<string> Messages(Action act)
        {
            List<string> messages = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 20;
            timer.Tick += (sender, e) =>
            {
                // ToList comes first because closing a box changes OpenForms.
                foreach (HYMessageBox box in Application.OpenForms.OfType<HYMessageBox>().Where(f => f.Visible).ToList())
                {
                    messages.Add(Text(box));
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                // The timer is disposed in finally, so later boxes are left to the RunCommand
                // guard.
                timer.Dispose();
            }
            return messages;
        }

        public static T Get<T>(object owner, string field)
        {
            // This reads a private instance field by name. A renamed field gives null and fails on
            // the cast or the first use.
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Raises a control's event through its protected On... method.</summary>
        public static void Raise(object control, string onEvent, EventArgs e)
        {
            control.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }

        /// <summary>The rows of the type list as shown: indented text and count.</summary>
        public static string[] TreeRows(WallNamingManagementForm form)
        {
            ListView tree = Get<TreeListView>(form, "m_CoordTreeListView");
            // Each indent level is two spaces. SubItems[1] holds the wall count.
            return tree.Items.Cast<ListViewItem>().Select(i => new string(' ', 2 * i.IndentCount) + i.Text + " " + i.SubItems[1].Text).ToArray();
        }

        /// <summary>Checks the types of the list by name, as a click on their boxes does.</summary>
        public static void CheckTypes(WallNamingManagementForm form, params string[] names)
        {
            foreach (TreeListViewItem item in Get<TreeListView>(form, "m_CoordTreeListView").Items.SelectMany(root => root.Items))
            {
                if (names.Contains(item.Text)) item.Checked = true;
            }
        }

        public static void Click(Form form, string button)
        {
            Get<Button>(form, button).PerformClick();
        }
    }
}
