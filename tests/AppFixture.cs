/*
 * Gives every test one running copy of the program: the constructor starts the database and the
 * service through a shell script, writes the settings file and runs the program's Main on a
 * background STA thread. Test code never touches the forms from its own thread; Ui queues an
 * action that a WinForms timer drains on the UI thread, and waits for it. Dialogs closes modal
 * dialogs and keeps their text, and Db works on the test database directly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using MySqlConnector;
using pelterio.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace pelterio.Tests
{
    /// <summary>
    /// All tests in the App collection share one AppFixture and, with parallel runs turned off, run
    /// one after another against the same static GlobalManager and Dialogs state.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>
    /// Starts MariaDB and the stand-in service (db/start.sh) on ports of their own, writes the
    /// settings file beside the build, then runs the program's own Main on a UI thread.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public const string ServiceUrl = "http://127.0.0.1:8099/Service.asmx";
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "pelterio-tests");

        public AppFixture()
        {
            string top = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(top, "db", "start.sh")))
            {
                // TrimEnd drops the base directory's trailing slash; without it GetDirectoryName
                // would return the same folder and the first pass would not move up.
                top = Path.GetDirectoryName(top.TrimEnd('/'));
            }
            // The ports 3317 and 8099 are the ones Db.Open and ServiceUrl use.
            Shell(Path.Combine(top, "db", "start.sh") + " " + Folder + " 3317 8099");
            // The test host runs from the SDK's folder, so the program's folder is pointed at the
            // build, where the settings file is written, and its files are read from there.
            string build = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            // The elements are the ones LoadSettings reads; the empty BoxIndex and InboxBarCode
            // give empty strings, and this PrintIp value picks keyboard scanning by
            // GlobalManager's own comment.
            File.WriteAllText(Path.Combine(build, "XMLUpdateValue.txt"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>\n  <user_name />\n  <ServiceUrl>" + ServiceUrl +
                "</ServiceUrl>\n  <PrintIp>127.0.0.3</PrintIp>\n  <Place>A</Place>\n  <BoxIndex />\n  <InboxBarCode />\n  <FactoryName>SR</FactoryName>\n  <SettingPassword>55556666</SettingPassword>\n</root>\n");
            Thread thread = new Thread(() =>
            {
                dispatcher.Interval = 20;
                dispatcher.Tick += (sender, e) =>
                {
                    Action action;
                    while (actions.TryDequeue(out action))
                    {
                        action();
                    }
                };
                // Start is called on this thread so the ticks arrive through this thread's message
                // loop; they only flow once Main's Application.Run is pumping, so actions queued
                // before then wait.
                dispatcher.Start();
                // Touching FlashName first runs GlobalManager's static constructor with the test
                // host's folder; LoadSettings is then called again by reflection so the sounds and
                // settings come from the build folder.
                GlobalManager.FlashName = build;
                typeof(GlobalManager).GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                // Invokes Program.Main, which blocks here in Application.Run while the login form
                // is open.
                typeof(FrmLogin).Assembly.EntryPoint.Invoke(null, null);
            });
            thread.IsBackground = true;
            // The apartment has to be set before Start, since Main's STAThread attribute has no
            // effect when Main is called on another thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            for (int i = 0; null == GlobalManager.LoginForm || !GlobalManager.LoginForm.Visible; i++)
            {
                if (i > 1200)
                {
                    throw new TimeoutException("the login screen did not come up");
                }
                Thread.Sleep(50);
            }
            // Dialogs posts through LoginForm.BeginInvoke, which needs the form's window handle,
            // so it starts only once the login form is visible.
            Dialogs.Start();
        }

        public void Dispose()
        {
            Shell("kill $(cat " + Folder + "/*.pid)");
        }

        static void Shell(string command)
        {
            Process process = Process.Start(new ProcessStartInfo("bash", "-c \"" + command + "\"") { UseShellExecute = false });
            process.WaitForExit();
        }

        static readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
        static readonly System.Windows.Forms.Timer dispatcher = new System.Windows.Forms.Timer();

        /// <summary>
        /// Runs the action on the UI thread, from a timer as the program's own events run, and
        /// waits for it, rethrowing what it throws.
        /// </summary>
        public static void Ui(Action action)
        {
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // A TargetInvocationException, which reflection wraps around the exception of a method
            // it calls, is unwrapped so the test sees the screen's own exception.
            actions.Enqueue(() =>
            {
                try
                {
                    action();
                }
                catch (TargetInvocationException e)
                {
                    error = e.InnerException;
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            });
            // After a timeout the action stays queued and may still run later.
            if (!done.WaitOne(60000))
            {
                throw new TimeoutException("the screen did not answer");
            }
            if (null != error)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }

    /// <summary>
    /// Closes the program's modal dialogs, answering questions with Answer, and records their
    /// text. It looks on the UI thread every 50 ms.
    /// </summary>
    public static class Dialogs
    {
        public static readonly List<string> Messages = new List<string>();
        public static DialogResult Answer = DialogResult.Yes;
        static System.Threading.Timer timer;

        public static void Start()
        {
            // The pool-thread timer only posts and does not wait; the posted Close still runs
            // while a dialog is up, because ShowDialog pumps its own message loop on the UI
            // thread.
            timer = new System.Threading.Timer(state => GlobalManager.LoginForm.BeginInvoke(new MethodInvoker(Close)), null, 50, 50);
        }

        static void Close()
        {
            // ToList takes a copy first, since setting DialogResult closes the dialog and changes
            // OpenForms; the Modal check leaves the login and menu forms alone.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
            {
                if (form is ComShowMessage)
                {
                    Messages.Add(form.Controls["label_message"].Text);
                    form.DialogResult = DialogResult.OK;
                }
                else
                {
                    // Any other modal form must keep its text in a private msgbox_text field, or
                    // GetField returns null and the call throws; it is answered with Answer, Yes
                    // unless a test changes it.
                    Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    form.DialogResult = Answer;
                }
            }
        }
    }

    /// <summary>
    /// The test database, through MySqlConnector with parameters @p0, @p1, ...
    /// </summary>
    public static class Db
    {
        static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
        {
            MySqlCommand command = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }

        static MySqlConnection Open()
        {
            MySqlConnection connection = new MySqlConnection("Server=127.0.0.1;Port=3317;User ID=pelterio;Password=pelterio;Database=pelterio");
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs an insert or update and returns the new auto-increment id.
        /// </summary>
        public static int Insert(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
            {
                MySqlCommand command = Command(connection, sql, values);
                command.ExecuteNonQuery();
                return (int)command.LastInsertedId;
            }
        }

        public static DataTable Rows(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
            {
                DataTable table = new DataTable();
                new MySqlDataAdapter(Command(connection, sql, values)).Fill(table);
                return table;
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            DataTable table = Rows(sql, values);
            // Returns null when there is no row, otherwise the first column of the first row as
            // MariaDB types it, so count(*) comes back as a long.
            return 0 == table.Rows.Count ? null : table.Rows[0][0];
        }
    }
}
