using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Dual_Input_Virtual_DRO;
using Microsoft.Win32;
using Mono.Data.Sqlite;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DualInputVirtualDRO.Tests
{
    /// <summary>
    /// Starts the main window as Program does, on fresh settings, and drives its controls by name.
    /// </summary>
    static class TestProgram
    {
        /// <summary>
        /// Clears the saved settings and makes an empty parts database from src/Parts.sql in the
        /// working directory, where the program looks for it.
        /// </summary>
        public static void ClearSavedData()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Form1.BaseKey, false);
            File.Delete(DatabaseFile);
            SqliteConnection.CreateFile(DatabaseFile);
            Stored(File.ReadAllText("Parts.sql"));
        }

        public const string DatabaseFile = "2D Parts.mdb";

        /// <summary>
        /// Runs SQL on the database file and returns the first value it gives.
        /// </summary>
        public static object Stored(string Sql)
        {
            using (SqliteConnection Connection = new SqliteConnection("Data Source=" + DatabaseFile))
            {
                Connection.Open();
                return new SqliteCommand(Sql, Connection).ExecuteScalar();
            }
        }

        /// <summary>
        /// A restart: axis numbers start again at 0, as they do in a new process.
        /// </summary>
        public static Form1 Start()
        {
            typeof(VirtualAxis).GetField("AxisCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            Form1 Form = new Form1();
            Form.Show();
            Application.DoEvents();
            return Form;
        }

        public static T Find<T>(Form Form, string Name) where T : Control
        {
            return (T)Form.Controls.Find(Name, true)[0];
        }

        public static void Click(Form Form, string Name)
        {
            Find<Button>(Form, Name).PerformClick();
        }

        public static void Type(Form Form, string Name, string Text)
        {
            Find<Control>(Form, Name).Text = Text;
        }

        public static string Text(Form Form, string Name)
        {
            return Find<Control>(Form, Name).Text;
        }

        /// <summary>
        /// Runs the window's message loop, and so its timers, until Done holds or 5 s pass.
        /// </summary>
        public static bool PumpUntil(Func<bool> Done)
        {
            Stopwatch Watch = Stopwatch.StartNew();
            while (!Done() && Watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return Done();
        }
    }

    /// <summary>
    /// The serial device stand-in of the start command: a socat pty pair, the program's end at
    /// Port and the device's end at Port + "-dev".
    /// </summary>
    sealed class DevicePort : IDisposable
    {
        readonly Process Socat;
        public readonly string Port;

        public DevicePort(string DeviceEnd)
        {
            Port = Path.Combine(Path.GetTempPath(), "dro-test-" + Guid.NewGuid().ToString("N"));
            Socat = Process.Start("socat", String.Format("pty,raw,echo=0,link={0} {1}", Port,
                DeviceEnd ?? String.Format("pty,raw,echo=0,link={0}-dev", Port)));
            TestProgram.PumpUntil(() => File.Exists(Port) && (DeviceEnd != null || File.Exists(Port + "-dev")));
        }

        public void Send(string Text)
        {
            using (FileStream Device = new FileStream(Port + "-dev", FileMode.Open, FileAccess.Write))
            {
                byte[] Bytes = Encoding.ASCII.GetBytes(Text);
                Device.Write(Bytes, 0, Bytes.Length);
            }
        }

        public void Dispose()
        {
            Socat.Kill();
            Socat.WaitForExit();
        }
    }
}
