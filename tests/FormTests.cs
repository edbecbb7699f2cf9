/*
 * Runs NUnit tests against the photo-sorting window, driving it the way a user would. TestForm
 * raises the window's protected mouse, key, wheel and drop handlers, and Answers closes the
 * message boxes that show up while those handlers run. Each test builds solid-colour JPEGs in a
 * fresh temporary folder and loads them with Loaded. It then reads the grid back from Form1's
 * private static fields through reflection, or samples drawn pixels. Pump keeps the message queue
 * moving, so work the window queues can finish before a test checks the result.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace Sortphotos.Tests
{
	static class Program
	{
		// Runs the tests in this process, so that Form1_Shown sees no command-line folder.
		static int Main()
		{
			// Passes the runner this assembly's path and returns the runner's exit code.
			return NUnit.ConsoleRunner.Runner.Main(new string[] { Assembly.GetExecutingAssembly().Location });
		}
	}

	// Form1 with the protected event raisers that a user's mouse, keys and drops go through.
	class TestForm : Form1
	{
		public void Mouse(MouseButtons button, int x, int y)
		{
			// Sends one click with wheel delta 0 at client point (x, y).
			OnMouseDown(new MouseEventArgs(button, 1, x, y, 0));
		}

		public void Drop(string path)
		{
			// Carries a FileDrop payload holding one path, as Explorer would offer a dragged
			// folder or file.
			OnDragDrop(new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[] { path }), 0, 0, 0,
			                             DragDropEffects.Copy, DragDropEffects.Copy));
		}

		public void Key(Keys key)
		{
			OnKeyDown(new KeyEventArgs(key));
		}

		public void Wheel(int delta)
		{
			// Sends the wheel turn at point (0, 0); a notch is usually ±120.
			OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta));
		}
	}

	// Answers each MessageBox in turn, as a user would, and counts them.
	class Answers : IDisposable
	{
		/// <summary>
		/// This is the Windows Forms timer, so Tick runs on the UI thread, including while a modal
		/// message box runs its own loop.
		/// </summary>
		readonly Timer timer = new Timer();
		public int Count;

		public Answers(params DialogResult[] answers)
		{
			timer.Interval = 50;
			// Each tick answers at most one box: the first open MessageBoxForm with no result yet.
			// Setting DialogResult closes that box. Boxes past the supplied answers get OK.
			timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms)
				{
					if (box.GetType().Name == "MessageBoxForm" && box.DialogResult == DialogResult.None)
					{
						box.DialogResult = Count < answers.Length ? answers[Count] : DialogResult.OK;
						Count++;
						return;
					}
				}
			};
			timer.Start();
		}

		public void Dispose()
		{
			// Stops the timer, so boxes shown after the using block are not answered.
			timer.Dispose();
		}
	}

	/// <summary>
	/// Every test gets its own parent folder, so files left behind in one test can't affect the
	/// next.
	/// </summary>
	[TestFixture]
	public class FormTests
	{
		/// <summary>
		/// Photos indexes this array by position, so a folder holds at most four photos.
		/// </summary>
		static readonly Color[] colors = { Color.Red, Color.Lime, Color.Blue, Color.Yellow };
		string parent;

		[SetUp]
		public void MakeParent()
		{
			// Photos and anything the window writes stay under this random folder, and the rename
			// test checks that nothing else appears in it.
			parent = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(parent);
		}

		[TearDown]
		public void RemoveParent()
		{
			Directory.Delete(parent, true);
		}

		// A folder of solid-colour JPEGs, the i-th name in colors[i].
		string Photos(params string[] names)
		{
			// Each image is saved as a 40x30 JPEG. A solid colour survives the lossy encoding well
			// enough for Tone's 128 thresholds.
			string dir = Path.Combine(parent, "photos");
			Directory.CreateDirectory(dir);
			for (int i = 0; i < names.Length; i++)
			{
				using (Bitmap bmp = new Bitmap(40, 30))
				{
					using (Graphics g = Graphics.FromImage(bmp))
						g.Clear(colors[i]);
					bmp.Save(Path.Combine(dir, names[i]), ImageFormat.Jpeg);
				}
			}
			return dir;
		}

		static void Pump(Func<bool> done)
		{
			// The loop tries at most 400 times with 25 ms sleeps, about ten seconds, and processes
			// queued messages between checks.
			for (int i = 0; i < 400 && !done(); i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(25);
			}
			Assert.IsTrue(done(), "timed out");
		}

		static T Find<T>(Form form, string name) where T : Control
		{
			// Find searches nested controls too, and indexing [0] throws if no control has that
			// name.
			return (T)form.Controls.Find(name, true)[0];
		}

		static void Raise(Control control, string method, EventArgs e)
		{
			// Reflection reaches protected On* raisers on controls that have no PerformClick, such
			// as a Label or PictureBox.
			control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		static MouseEventArgs LeftClick()
		{
			return new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
		}

		static T Field<T>(string name)
		{
			// Form1's state here is static, so it is read without an instance.
			return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		// The file names in grid order.
		static string Grid()
		{
			string[] names = Array.ConvertAll(Field<string[]>("photoname"), n => n == null ? null : Path.GetFileName(n));
			// Only the first photoCount entries are joined, because the arrays may be longer than
			// the loaded set.
			return String.Join(" ", names, 0, Field<int>("photoCount"));
		}

		// The centre of a slot's cell, in the grid's own maths.
		static Point Cell(Form form, int slot)
		{
			int cell = Convert.ToInt32(Find<NumericUpDown>(form, "Pixels").Value);
			// Example: with 160-pixel cells, slot 1 is in column 1 and starts at x = 160 + 8 =
			// 168, with its centre at 248.
			int cols = (form.ClientRectangle.Width - 8 - Find<VScrollBar>(form, "vScrollBar1").Width) / cell;
			return new Point((slot % cols) * cell + 8 + cell / 2, (slot / cols) * cell + 8 + cell / 2);
		}

		static TestForm Open()
		{
			TestForm form = new TestForm();
			form.Show();
			// The help screen disables getfolder, so a disabled button means the form has finished
			// showing.
			Pump(() => !Find<Button>(form, "getfolder").Enabled);
			return form;
		}

		static void Click(TestForm form, MouseButtons button, int slot)
		{
			Point p = Cell(form, slot);
			form.Mouse(button, p.X, p.Y);
		}

		// Past the help screen and the quick instructions, then the folder dropped on the window.
		static TestForm Loaded(string dir)
		{
			TestForm form = Open();
			Find<Button>(form, "helpClose").PerformClick();
			Raise(Find<Label>(form, "quickInfo"), "OnClick", EventArgs.Empty);
			form.Drop(dir);
			// Loading has finished once the folder box shows the path and getfolder is enabled
			// again.
			Pump(() => Find<TextBox>(form, "folder").Text == dir && Find<Button>(form, "getfolder").Enabled);
			return form;
		}

		/// <summary>
		/// The help screen comes first. Closing it shows the quick instructions, and clicking them
		/// enables folder choosing. F1 brings help back and disables folder choosing again.
		/// </summary>
		[Test]
		public void StartShowsHelpThenQuickInstructionsThenControls()
		{
			using (TestForm form = Open())
			{
				RichTextBox help = Find<RichTextBox>(form, "helpTextBox");
				Button getfolder = Find<Button>(form, "getfolder");
				Label quickInfo = Find<Label>(form, "quickInfo");
				Assert.IsTrue(help.Visible);
				StringAssert.Contains("RENAME / RELOAD", help.Text);

				Find<Button>(form, "helpClose").PerformClick();
				Assert.IsFalse(help.Visible);
				Assert.IsTrue(quickInfo.Visible);
				Assert.IsFalse(getfolder.Enabled);

				Raise(quickInfo, "OnClick", EventArgs.Empty);
				Assert.IsFalse(quickInfo.Visible);
				Assert.IsTrue(getfolder.Enabled);

				form.Key(Keys.F1);
				Assert.IsTrue(help.Visible);
				Assert.IsFalse(getfolder.Enabled);
			}
		}

		/// <summary>
		/// Names sort without regard to case, an upper-case .JPG is accepted, and the .txt file is
		/// skipped.
		/// </summary>
		[Test]
		public void DroppedFolderLoadsItsPhotosInNameOrder()
		{
			string dir = Photos("c.jpg", "A.JPG", "b.jpg");
			File.WriteAllText(Path.Combine(dir, "note.txt"), "not a photo");
			using (TestForm form = Loaded(dir))
			{
				Assert.AreEqual("A.JPG b.jpg c.jpg", Grid());
				Image[] photo = Field<Image[]>("photo");
				// Each image's Tag holds its slot number.
				for (int i = 0; i < 3; i++)
					Assert.AreEqual(i, photo[i].Tag);

				// A dropped file is refused and the grid stays.
				using (Answers answers = new Answers(DialogResult.OK))
				{
					form.Drop(Path.Combine(dir, "b.jpg"));
					Assert.AreEqual(1, answers.Count);
				}
				Assert.AreEqual("A.JPG b.jpg c.jpg", Grid());
			}
		}

		// The main colours of a pixel of the window as drawn: "R", "G", "B", or "RGB" for white.
		static string Tone(Form form, int x, int y)
		{
			using (Bitmap shot = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
			{
				form.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
				Color c = shot.GetPixel(x, y);
				// White passes all three thresholds, so it reads "RGB".
				return (c.R > 128 ? "R" : "") + (c.G > 128 ? "G" : "") + (c.B > 128 ? "B" : "");
			}
		}

		[Test]
		public void GridDrawsNumberedThumbnailsAtTheCellSize()
		{
			using (TestForm form = Loaded(Photos("a.jpg", "b.jpg", "c.jpg")))
			{
				// Slot 1 starts at x = 168, its number box 40x24 at its top left; the red frame is round slot 0.
				Assert.AreEqual("G", Tone(form, 248, 68));
				// (198, 20) lies inside slot 1's number box, which spans x 168–208 and y 8–32.
				Assert.AreEqual("RGB", Tone(form, 198, 20));
				Assert.AreEqual("R", Tone(form, 3, 68));

				form.Key(Keys.F4);
				// After F4, the same pixel shows the photo instead of the number box.
				Assert.AreEqual("G", Tone(form, 198, 20));

				// At 80 px a cell, slot 1 starts at x = 88.
				Find<NumericUpDown>(form, "Pixels").Value = 80;
				// 128 = 88 + 40, which places this point inside slot 1 at the smaller size.
				Assert.AreEqual("G", Tone(form, 128, 38));

				// One column scrolls: the wheel rolled down (a negative delta) scrolls down, rolled up back.
				form.ClientSize = new Size(150, 300);
				form.Refresh();
				VScrollBar scroll = Find<VScrollBar>(form, "vScrollBar1");
				form.Wheel(-120);
				// A downward notch of 120 moves the scroll bar by 120.
				Assert.AreEqual(120, scroll.Value);
				form.Wheel(120);
				Assert.AreEqual(0, scroll.Value);
			}
		}

		/// <summary>
		/// A left click on slot 2, with next click at 0, swaps a.jpg and c.jpg. The next-click
		/// position then advances to 1, and the tags are renumbered by position.
		/// </summary>
		[Test]
		public void LeftClickPutsThePhotoAtNextClick()
		{
			string dir = Photos("a.jpg", "b.jpg", "c.jpg");
			using (TestForm form = Loaded(dir))
			{
				Click(form, MouseButtons.Left, 2);
				Assert.AreEqual("c.jpg b.jpg a.jpg", Grid());
				Assert.AreEqual("Next click=1", Find<Label>(form, "label2").Text);
				Image[] photo = Field<Image[]>("photo");
				for (int i = 0; i < 3; i++)
					Assert.AreEqual(i, photo[i].Tag);

				// < from slot 0 wraps to the last; with unsaved changes, a new load answered No keeps the grid.
				Find<Button>(form, "reset2button").PerformClick();
				Find<Button>(form, "reset2button").PerformClick();
				Assert.AreEqual("Next click=2", Find<Label>(form, "label2").Text);
				using (Answers answers = new Answers(DialogResult.No))
				{
					form.Drop(dir);
					// One question appears, and answering No leaves the swapped order in place.
					Pump(() => answers.Count == 1);
				}
				Assert.AreEqual("c.jpg b.jpg a.jpg", Grid());
			}
		}

		[Test]
		public void RightClickPreviewsAndSideButtonsStepRound()
		{
			string dir = Photos("a.jpg", "b.jpg", "c.jpg");
			// exif.jpg is taken from the folder above the test assembly and replaces b.jpg, so
			// only b carries EXIF data.
			File.Copy(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "../exif.jpg"), Path.Combine(dir, "b.jpg"), true);
			using (TestForm form = Loaded(dir))
			{
				Label name = Find<Label>(form, "DT_name");
				Label date = Find<Label>(form, "DateTimeLabel");
				PictureBox preview = Find<PictureBox>(form, "preview");
				Click(form, MouseButtons.Right, 1);
				Assert.IsTrue(preview.Visible);
				Assert.AreEqual("b.jpg", name.Text);
				// For b, the date label shows the EXIF date, formatted by DateTime.ToString in the
				// current culture.
				Assert.AreEqual(new DateTime(2019, 5, 4, 10, 11, 12).ToString(), date.Text);
				// While the preview is open, choosing a folder is disabled.
				Assert.IsFalse(Find<Button>(form, "getfolder").Enabled);

				Find<Button>(form, "Pnext").PerformClick();
				Assert.AreEqual("c.jpg", name.Text);
				// c.jpg has no EXIF date, so its file's last-write time is shown.
				Assert.AreEqual(File.GetLastWriteTime(Path.Combine(dir, "c.jpg")).ToString(), date.Text);
				// Stepping past the last slot wraps to slot 0, and stepping back from slot 0 wraps
				// to the last.
				Find<Button>(form, "Pnext").PerformClick();
				Assert.AreEqual("a.jpg", name.Text);
				Find<Button>(form, "Pback").PerformClick();
				Assert.AreEqual("c.jpg", name.Text);

				Raise(preview, "OnMouseClick", LeftClick());
				Assert.IsFalse(preview.Visible);
				Assert.IsTrue(Find<Button>(form, "getfolder").Enabled);
			}
		}

		/// <summary>
		/// After answering Yes, the grid is checked to be a reordering of the same four names, with
		/// tags renumbered to the new slots.
		/// </summary>
		[Test]
		public void MixKeepsThePhotosAndTheirNumbersFollow()
		{
			using (TestForm form = Loaded(Photos("a.jpg", "b.jpg", "c.jpg", "d.jpg")))
			{
				using (new Answers(DialogResult.Yes))
					Raise(Find<Button>(form, "mixup"), "OnMouseClick", LeftClick());
				string[] names = Grid().Split(' ');
				Array.Sort(names);
				Assert.AreEqual("a.jpg b.jpg c.jpg d.jpg", String.Join(" ", names));
				Image[] photo = Field<Image[]>("photo");
				for (int i = 0; i < 4; i++)
					Assert.AreEqual(i, photo[i].Tag);
			}
		}

		[Test]
		public void RenameWritesGridOrderInsideTheFolder()
		{
			string dir = Photos("000.jpg", "b.jpg", "c.jpg");
			// These are the bytes expected at 000, 001 and 002 once the click puts c.jpg first.
			// The target 000.jpg already exists, so the renaming must not lose it.
			byte[][] before = Array.ConvertAll(new string[] { "c.jpg", "b.jpg", "000.jpg" }, n => File.ReadAllBytes(Path.Combine(dir, n)));
			TestForm form = Loaded(dir);
			Click(form, MouseButtons.Left, 2);
			using (Answers answers = new Answers(DialogResult.Yes))
			{
				Find<Button>(form, "button_rr").PerformClick();
				// The two boxes are the Yes to confirm and one further message.
				Assert.AreEqual(2, answers.Count);
			}
			// Nothing besides the photo folder is left in parent.
			CollectionAssert.AreEqual(new string[] { dir }, Directory.GetFileSystemEntries(parent));
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files);
			Assert.AreEqual(3, files.Length);
			for (int i = 0; i < 3; i++)
			{
				Assert.AreEqual(String.Format("{0:D3}.jpg", i), Path.GetFileName(files[i]));
				// Each new name holds the bytes of the photo at that grid position.
				CollectionAssert.AreEqual(before[i], File.ReadAllBytes(files[i]));
			}

			// Renamed means saved: closing asks nothing.
			using (Answers answers = new Answers())
			{
				form.Close();
				Assert.AreEqual(0, answers.Count);
			}
			Assert.IsTrue(form.IsDisposed);

			// A photo gone from the folder stops the renaming at its error, with no success message, and
			// the order stays unsaved: Yes, the error, No to closing.
			form = Loaded(dir);
			Click(form, MouseButtons.Left, 2);
			File.Delete(Path.Combine(dir, "001.jpg"));
			using (Answers answers = new Answers(DialogResult.Yes, DialogResult.OK, DialogResult.No))
			{
				Find<Button>(form, "button_rr").PerformClick();
				Assert.AreEqual(3, answers.Count);
			}
			// Answering Yes to the unsaved-changes question lets the close go through, and the
			// form is disposed.
			using (Answers answers = new Answers(DialogResult.Yes))
			{
				form.Close();
				Assert.AreEqual(1, answers.Count);
			}
			Assert.IsTrue(form.IsDisposed);
		}

		/// <summary>
		/// After a swap, answering No to the close question keeps the window open, and Yes closes
		/// and disposes it.
		/// </summary>
		[Test]
		public void ClosingWithUnsavedChangesAsksFirst()
		{
			TestForm form = Loaded(Photos("a.jpg", "b.jpg"));
			Click(form, MouseButtons.Left, 1);
			using (new Answers(DialogResult.No))
				form.Close();
			Assert.IsTrue(form.Visible);
			using (new Answers(DialogResult.Yes))
				form.Close();
			Assert.IsTrue(form.IsDisposed);
		}
	}
}
