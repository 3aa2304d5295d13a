using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VBJSDemo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// VBJSFrm as a user drives it, against the device's stand-in (stubs/hidlib): its keys file
	/// plays the keys, its log shows what the form wrote and closed.
	/// </summary>
	public class VBJSFrmTests : IDisposable
	{
		/// <summary>
		/// A report with nothing pressed: eleven bytes, of which the form shows the first nine as
		/// Buttons and the last as Flags.
		/// </summary>
		private const string NoKeys = "00 00 00 00 00 00 00 00 00 00 00";

		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own random folder
		/// under the temp path.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		private readonly string keysPath;

		private readonly string logPath;

		private VBJSFrm form;

		public VBJSFrmTests()
		{
			Directory.CreateDirectory(folder);
			keysPath = Path.Combine(folder, "keys");
			logPath = Path.Combine(folder, "log");
			Environment.SetEnvironmentVariable("HID_STANDIN_KEYS", keysPath);
			Environment.SetEnvironmentVariable("HID_STANDIN_LOG", logPath);
			File.WriteAllText(keysPath, NoKeys);
		}

		public void Dispose()
		{
			// A test may have closed the form already, and closing a shown form disposes it.
			if (form != null && !form.IsDisposed)
			{
				form.Close();
			}
			Directory.Delete(folder, true);
		}

		private string[] Log()
		{
			return File.Exists(logPath) ? File.ReadAllLines(logPath) : new string[0];
		}

		/// <summary>
		/// Lets the form's timer run until done holds, for five seconds at most.
		/// </summary>
		private static void Pump(Func<bool> done)
		{
			// Pump never fails by itself; on timeout the caller's next assertion fails instead.
			DateTime deadline = DateTime.Now.AddSeconds(5);
			while (!done() && DateTime.Now < deadline)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		private void ShowForm()
		{
			form = new VBJSFrm();
			form.Show();
			Application.DoEvents();
		}

		private void OpenDevice()
		{
			ShowForm();
			form.CmdEnumerate.PerformClick();
			form.DeviceList.SelectedIndex = 0;
			// Waits until the reader timer has shown a first report, which needs the device opened
			// by selecting its entry.
			Pump(() => form.ButtonValues.Text.StartsWith("Buttons: "));
		}

		private void PressAndRead(string report, string flags)
		{
			File.WriteAllText(keysPath, report);
			Pump(() => form.FlagValues.Text == flags);
			Assert.Equal(flags, form.FlagValues.Text);
		}

		private int[] LitSquares()
		{
			// A square counts as lit when its BackColor is Lime; Shape1 is indexed by short.
			return Enumerable.Range(0, 16).Where(index => form.Shape1[(short)index].BackColor == Color.Lime).ToArray();
		}

		[Fact]
		public void MainOpensTheWindowInTheProgramsFolder()
		{
			// Starts elsewhere so that a move to the program's folder can be seen.
			Environment.CurrentDirectory = folder;
			bool shown = false;
			string current = null;
			EventHandler check = null;
			// Runs once the message loop is idle, removing itself first so it fires only once;
			// closing the form ends the loop so Main returns.
			check = (sender, e) =>
			{
				Application.Idle -= check;
				Form opened = Application.OpenForms["VBJSFrm"];
				shown = opened.Visible;
				current = Environment.CurrentDirectory;
				opened.Close();
			};
			Application.Idle += check;

			VBJSFrm.Main();

			Assert.True(shown);
			Assert.Equal(Path.GetDirectoryName(typeof(VBJSFrm).Assembly.Location), current);
		}

		[Fact]
		public void EnumerateListsTheWantedInterfaceOnly()
		{
			ShowForm();
			form.CmdEnumerate.PerformClick();
			Assert.Equal(new object[] { "PID: 271, Usg: 001, UP: 00C -- splat device #  2" }, form.DeviceList.Items.Cast<object>());

			File.Delete(keysPath);
			form.CmdEnumerate.PerformClick();
			Assert.Empty(form.DeviceList.Items);
		}

		[Fact]
		public void ClickingADeviceOpensItAndClosesTheOneBefore()
		{
			OpenDevice();
			Assert.True(form.Reader.Enabled);
			Assert.All(new[] { form.Command1, form.Command2, form.Command3, form.Command4, form.Command5, form.Command6, form.Command7, form.Command8 }, button => Assert.True(button.Enabled));

			form.CmdEnumerate.PerformClick();
			form.DeviceList.SelectedIndex = 0;
			// Selecting again first closes the handle opened before, logged with the 2 that also
			// ends the list entry.
			Assert.Equal(new[] { "close 2" }, Log());
			Assert.True(form.Reader.Enabled);

			form.CmdEnumerate.PerformClick();
			// With no new selection, an unplug makes the reader log cleanup, not close, for the
			// handle still open.
			File.Delete(keysPath);
			Pump(() => !form.Reader.Enabled);
			Assert.Equal(new[] { "close 2", "cleanup 2" }, Log());
		}

		[Fact]
		public void PressedKeysShowTheReportAndLightTheirSquares()
		{
			OpenDevice();
			PressAndRead("01 04 00 08 00 00 00 00 00 00 03", "Flags: 03");
			Assert.Equal("Buttons: 01 04 00 08 00 00 00 00 00 ", form.ButtonValues.Text);
			Assert.Matches("^UNIT ID: [0-9A-F]{2}$", form.UnitID.Text);
			Assert.Equal(new[] { 0, 9, 15 }, LitSquares());

			// An empty report must turn every square off again.
			PressAndRead(NoKeys, "Flags: 00");
			Assert.Empty(LitSquares());
		}

		[Fact]
		public void LedAndBacklightButtonsWriteTheirReportsAndStopSingleLed()
		{
			OpenDevice();
			foreach (Button button in new[] { form.Command2, form.Command3, form.Command4, form.Command1, form.Command8, form.Command5 })
			{
				// Single LED is started before each button so that every button is seen to stop
				// it; starting it writes nothing, as the log holds only the six button reports.
				form.Command7.PerformClick();
				button.PerformClick();
				Assert.Equal("Start Single LED*", form.Command7.Text);
			}
			Assert.Equal(new[] { "00 00 00 00 00 00 00 00 40", "00 00 00 00 00 00 00 00 80", "00 00 00 00 00 00 00 00 C0", "00 00 00 00 00 00 00 00 00", "00 00 00 00 00 FF FF FF 20", "00 00 00 00 00 00 00 00 20" }, Log());
		}

		[Fact]
		public void SingleLedLightsThePressedKeysOnceForEachNewReport()
		{
			OpenDevice();
			form.Command7.PerformClick();
			Assert.Equal("Single LED Running", form.Command7.Text);
			PressAndRead("01 04 00 08 00 00 00 00 00 00 01", "Flags: 01");
			// Holding the same report for 300 ms shows that the write happens once per new report,
			// not once per timer tick.
			DateTime later = DateTime.Now.AddMilliseconds(300);
			Pump(() => DateTime.Now > later);
			Assert.Equal(new[] { "00 00 00 00 00 01 82 00 20" }, Log());

			form.Command7.PerformClick();
			Assert.Equal("Start Single LED*", form.Command7.Text);
			// Once Single LED is stopped, a new report writes nothing more.
			PressAndRead(NoKeys, "Flags: 00");
			Assert.Single(Log());
		}

		[Fact]
		public void SetUnitIdWritesItAndTheNextReportShowsIt()
		{
			OpenDevice();
			form.Text1.Text = "42";
			form.Command6.PerformClick();
			Assert.Equal(new[] { "00 89 89 00 00 00 00 2A 10" }, Log());
			Pump(() => form.UnitID.Text == "UNIT ID: 2A");
			Assert.Equal("UNIT ID: 2A", form.UnitID.Text);

			// Neither an empty box nor 256 writes anything.
			foreach (string text in new[] { "", "256" })
			{
				form.Text1.Text = text;
				form.Command6.PerformClick();
			}
			Assert.Single(Log());
		}

		[Fact]
		public void UnpluggingStopsReadingAndClosingThenLeavesTheDevice()
		{
			OpenDevice();
			File.Delete(keysPath);
			Pump(() => !form.Reader.Enabled);
			Assert.False(form.Reader.Enabled);
			Assert.Equal("Device Disconnected", form.DeviceList.SelectedItem);
			Assert.True(form.CmdEnumerate.Focused);
			// Unplugging cleans up the handle without closing it.
			Assert.Equal(new[] { "cleanup 2" }, Log());

			// With the device already left, closing the window logs nothing more.
			form.Close();
			Assert.Equal(new[] { "cleanup 2" }, Log());
		}

		[Fact]
		public void ClosingTheWindowClosesTheOpenDevice()
		{
			OpenDevice();
			// Closing the window closes the device that is still open.
			form.Close();
			Assert.Equal(new[] { "close 2" }, Log());
		}
	}
}
