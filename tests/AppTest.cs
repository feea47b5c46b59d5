using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using SuprNovaXP;
using Xunit;

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<StandIn> { }

/// <summary>
/// Starts the stand-in web host on a free port with the sample site and points every request at it
/// before the first one. Settings, downloads and what the desktop opener is handed go to a
/// temporary folder; a test opener there writes each argument to opened.txt.
/// </summary>
public class StandIn : IDisposable
{
	public static readonly string Dir = Path.Combine(Path.GetTempPath(), "snxp-tests-" + Process.GetCurrentProcess().Id);
	public static readonly string Site = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/site"));
	readonly Process host;

	public StandIn()
	{
		Directory.CreateDirectory(Dir);
		host = Process.Start(new ProcessStartInfo("python3", "\"" + Site + "/../webhost.py\" \"" + Site + "\" 0") { UseShellExecute = false, RedirectStandardOutput = true });
		WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", int.Parse(host.StandardOutput.ReadLine()));
		File.WriteAllText(Dir + "/xdg-open", "#!/bin/sh\nprintf '%s\\n' \"$1\" >> " + Dir + "/opened.txt\n");
		Process.Start(new ProcessStartInfo("chmod", "+x " + Dir + "/xdg-open") { UseShellExecute = false }).WaitForExit();
		Environment.SetEnvironmentVariable("PATH", Dir + ":" + Environment.GetEnvironmentVariable("PATH"));
		Environment.CurrentDirectory = Dir;
		MainForm.AppPath = Dir;
	}

	public void Dispose()
	{
		host.Kill();
		Directory.Delete(Dir, true);
	}
}

/// <summary>
/// Each test starts from fresh settings (no version check, no donation reminder, downloads into
/// the temporary folder) and a new MainForm.
/// </summary>
[Collection("app")]
public abstract class AppTest : IDisposable
{
	protected MainForm form;
	readonly System.Collections.Generic.List<Timer> answers = new System.Collections.Generic.List<Timer>();

	protected AppTest()
	{
		File.Delete(Path.Combine(StandIn.Dir, "SuprNovaXP.config"));
		File.Delete(Path.Combine(StandIn.Dir, "opened.txt"));
		Preference pref = new Preference();
		pref.SetBoolPreference("CheckForNewOnStartUp", false);
		pref.SetIntPreference("DonationInt", 1);
		pref.SetStringPreference("TorrentPath", StandIn.Dir);
		form = new MainForm();
		// Mono's ListView selects and sorts only once its window exists.
		IntPtr listHandle = form.listView1.Handle;
	}

	public void Dispose()
	{
		answers.ForEach(t => t.Stop());
		form.Dispose();
	}

	protected static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

	protected void Click(string handler)
	{
		Call(form, handler, form, EventArgs.Empty);
	}

	protected T Field<T>(string name)
	{
		return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
	}

	/// <summary>Pumps the form's messages, as its own loop would, until done.</summary>
	protected static void Wait(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(30);
		while (!done())
		{
			Assert.True(DateTime.Now < end, "timed out");
			Application.DoEvents();
			System.Threading.Thread.Sleep(20);
		}
	}

	/// <summary>Chooses a section and page and presses Update, then waits for the list.</summary>
	protected void Update(string section, string page)
	{
		Field<ComboBox>("sectionCB").SelectedItem = section;
		Wait(() => Field<ComboBox>("pagesCB").Enabled || section == "News");
		Field<ComboBox>("pagesCB").SelectedItem = page;
		Click("updateButt_Click");
		Wait(() => Field<Button>("updateButt").Enabled);
	}

	protected string[] Column(int index)
	{
		string[] texts = new string[form.listView1.Items.Count];
		for (int i = 0; i < texts.Length; i++) texts[i] = form.listView1.Items[i].SubItems[index].Text;
		return texts;
	}

	protected void Select(string name)
	{
		foreach (ListViewItem item in form.listView1.Items) item.Selected = item.SubItems[2].Text == name;
	}

	/// <summary>Runs act on the next modal dialog, inside that dialog's own loop, until stopped.</summary>
	protected Timer OnDialog(Action<Form> act)
	{
		Timer timer = new Timer();
		answers.Add(timer);
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach (Form open in Application.OpenForms)
			{
				if (open.Modal && timer.Enabled)
				{
					timer.Stop();
					act(open);
					return;
				}
			}
		};
		timer.Start();
		return timer;
	}

	protected static T Find<T>(Control parent, Func<T, bool> match) where T : Control
	{
		foreach (Control child in parent.Controls)
		{
			T found = child is T && match((T)child) ? (T)child : Find(child, match);
			if (found != null) return found;
		}
		return null;
	}

	protected static void Press(Form dialog, string button)
	{
		Find<Button>(dialog, b => b.Text.Replace("&", "") == button).PerformClick();
	}

	/// <summary>Answers the next save dialog, which offers preset, with a file in the temporary folder.</summary>
	protected string SaveAs(string preset, string file)
	{
		string path = Path.Combine(StandIn.Dir, file);
		OnDialog(dialog =>
		{
			// Typed on the dialog's own thread, as a user's keys are: a long name scrolls the box.
			ComboBox name = Find<ComboBox>(dialog, c => c.Text == preset);
			name.BeginInvoke(new MethodInvoker(() =>
			{
				name.Text = "";
				foreach (char key in path)
				{
					name.Text += key;
					name.SelectionStart = name.Text.Length;
				}
				Press(dialog, "Save");
			}));
		});
		return path;
	}

	protected static byte[] SiteFile(string path)
	{
		return File.ReadAllBytes(Path.Combine(StandIn.Site, path));
	}
}
