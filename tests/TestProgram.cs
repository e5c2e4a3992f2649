using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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

        static readonly string[] PartFields = { "PartIDField", "PartDescField", "NominalXField", "NominalYField", "UpperLimitXField",
                                                "UpperLimitYField", "LowerLimitXField", "LowerLimitYField", "PictureNameField", "PDFFileNameField" };

        /// <summary>
        /// Fills the part fields in order and presses Save.
        /// </summary>
        public static void SavePart(Form1 Form, params string[] Values)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                Type(Form, PartFields[i], Values[i]);
            }
            Click(Form, "SavePartBut");
        }

        /// <summary>
        /// Types each device's port into its axis's port box and presses Connect.
        /// </summary>
        public static void Connect(Form1 Form, DevicePort WidthDevice, DevicePort HeightDevice)
        {
            Type(Form, "WidthPortBox", WidthDevice.Port);
            Click(Form, "WidthConnectBut");
            Type(Form, "HeightPortBox", HeightDevice.Port);
            Click(Form, "HeightConnectBut");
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
    /// The serial device stand-ins of the start command, made with socat: for an input, a pty pair
    /// with the program's end at Port and the device's end at Port + "-dev"; for the printer, a pty
    /// at Port whose output is copied into the file Port + ".txt".
    /// </summary>
    sealed class DevicePort : IDisposable
    {
        readonly Process Socat;
        public readonly string Port = Path.Combine(Path.GetTempPath(), "dro-test-" + Guid.NewGuid().ToString("N"));

        public DevicePort(bool Printer)
        {
            Socat = Process.Start("socat", Printer ? String.Format("-u pty,raw,echo=0,link={0} OPEN:{0}.txt,creat", Port)
                                                   : String.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={0}-dev", Port));
            TestProgram.PumpUntil(() => File.Exists(Port) && (Printer || File.Exists(Port + "-dev")));
        }

        public void Send(string Text)
        {
            using (FileStream Device = new FileStream(Port + "-dev", FileMode.Open, FileAccess.Write))
            {
                byte[] Bytes = Encoding.ASCII.GetBytes(Text);
                Device.Write(Bytes, 0, Bytes.Length);
            }
        }

        /// <summary>
        /// The printer's commands, one a line, once the given number of labels has ended.
        /// </summary>
        public string[] Printed(int Labels)
        {
            Func<string> Text = () => File.Exists(Port + ".txt") ? File.ReadAllText(Port + ".txt") : "";
            TestProgram.PumpUntil(() => Text().Split('\n').Count(Line => Line == "P1") >= Labels);
            return Text().TrimEnd('\n').Split('\n');
        }

        public void Dispose()
        {
            Socat.Kill();
            Socat.WaitForExit();
            foreach (string End in new[] { Port, Port + "-dev", Port + ".txt" })
            {
                File.Delete(End);
            }
        }
    }
}
