/*
 * Drives the viewers' input and run-mode events. Most tests call Control's protected On* handlers
 * through reflection, while the drag test sends real mouse input through the external xdotool tool
 * and pumps messages until it ends. Firings are counted by the tasks that Host.Counted and
 * Host.Count attach to events, and results are read back through GetDescObject. The tests cover
 * drop filtering by type, dragging one viewer onto another, mouse and per-key events, a
 * transparent viewer lending its children to the form, clones inheriting tasks and handlers, and
 * closing.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EPControl;
using EPDataViewer;
using Xunit;

namespace EPDataViewer.Tests
{
	public class EventTests : Host
	{
		/// <summary>
		/// Property IDs passed as raw numbers to setProperty and GetDescObject below.
		/// </summary>
		private const short AllowDrop = 15, DropTypes = 16, DropData = 17, AllowDrag = 18;

		/// <summary>Calls c's protected handler of e's event, as Windows Forms does.</summary>
		private static void Raise(Control c, string handler, EventArgs e)
		{
			// Invoking the MethodInfo of Control's virtual handler dispatches to the control's
			// override, so the viewer's own handling runs as it would for a real message. The
			// method is looked up by name and by the runtime type of e.
			typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
		}

		private static DragEventArgs Dragged(string format, object data)
		{
			// Key state and position are 0, every effect is allowed and the effect starts at None,
			// so any change to Effect comes from the handler.
			return new DragEventArgs(new DataObject(format, data), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
		}

		[Fact]
		public void R9_AMatchingDragFiresTheDropEventsAndOthersAreRefused()
		{
			Run(6, 2);
			// A real directory holding one file gives the drag a file path and a directory path to
			// drop; both are deleted at the end.
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			string file = Path.Combine(dir, "a.txt");
			Directory.CreateDirectory(dir);
			File.WriteAllText(file, "a");
			head.setProperty(AllowDrop, null, true);
			head.setProperty(DropTypes, null, new DropTypes(enumDroptype.DropDirNames));
			// With only directory names accepted, the dragged file is refused: Effect stays None
			// and none of the four events fire, not even on leave.
			int[] n = Counted(head, 102, 103, 104, 105);
			DragEventArgs e = Dragged(DataFormats.FileDrop, new[] { file });
			Raise(head, "OnDragEnter", e);
			Raise(head, "OnDragLeave", EventArgs.Empty);
			Assert.Equal(DragDropEffects.None, e.Effect);
			Assert.Equal("0,0,0,0", string.Join(",", n));
			// Once directories and files are accepted, the same args get Effect All, and enter,
			// over, leave and drop each add one firing. The dropped directory is stored with type
			// DropDirectories.
			head.setProperty(DropTypes, null, new DropTypes(enumDroptype.DropDirectories, enumDroptype.DropFiles));
			Raise(head, "OnDragEnter", e);
			Raise(head, "OnDragOver", Dragged(DataFormats.FileDrop, new[] { file }));
			Raise(head, "OnDragLeave", EventArgs.Empty);
			Assert.Equal(DragDropEffects.All, e.Effect);
			Raise(head, "OnDragDrop", Dragged(DataFormats.FileDrop, new[] { dir }));
			Assert.Equal("1,1,1,1", string.Join(",", n));
			DropData d = (DropData)head.GetDescObject(DropData).objProperty.getValue();
			Assert.Equal(new[] { dir }, d.data);
			Assert.Equal(enumDroptype.DropDirectories, d.dropType.droptype);
			Directory.Delete(dir, true);
		}

		[Fact]
		public void R10_ALeftButtonDragCarriesTheViewerToATarget()
		{
			DataViewer[] g = Run(6, 2);
			head.setProperty(AllowDrag, null, true);
			g[1].setProperty(AllowDrop, null, true);
			g[1].setProperty(DropTypes, null, new DropTypes(enumDroptype.DropPerformer));
			int[] dropMe = Counted(head, 106), dropped = Counted(g[1], 105);
			// Both points are (115, 55) in client coordinates, converted to screen coordinates for
			// xdotool.
			Point a = head.PointToScreen(new Point(115, 55)), b = g[1].PointToScreen(new Point(115, 55));
			// The script presses the left button inside the head, moves 20 pixels right, then
			// moves near the target and onto it, and releases, with pauses between the moves.
			Process p = Process.Start("xdotool", string.Format("mousemove {0} {1} mousedown 1 sleep 0.2 mousemove {2} {1} sleep 0.2 mousemove {3} {4} sleep 0.2 mousemove {5} {4} sleep 0.3 mouseup 1", a.X, a.Y, a.X + 20, b.X - 10, b.Y, b.X));
			Stopwatch w = Stopwatch.StartNew();
			// The loop ends only once xdotool has exited and at least 2 seconds have passed;
			// meanwhile DoEvents lets this thread handle the drag messages.
			while (!p.HasExited || w.ElapsedMilliseconds < 2000)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			// The target receives one drop, and the dropped data is the dragged viewer itself.
			Assert.Equal(1, dropped[0]);
			Assert.Same(head, ((DropData)g[1].GetDescObject(DropData).objProperty.getValue()).data);
			Assert.Equal(1, dropMe[0]);
		}

		[Fact]
		public void R11_MouseAndKeyEventsFireWithPerKeyEvents()
		{
			Run(6, 2);
			// Per-key event IDs are 1000 plus the key code, and Keys.A's name and description are
			// read back from that ID.
			int a = 1000 + (int)Keys.A;
			int[] n = Counted(head, 0, 1, 2, 3, 4, 107, a);
			Raise(head, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
			Raise(head, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 40, 40, 0));
			Raise(head, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 40, 40, 0));
			Raise(head, "OnKeyDown", new KeyEventArgs(Keys.A));
			Raise(head, "OnKeyUp", new KeyEventArgs(Keys.A));
			Raise(head, "OnKeyDown", new KeyEventArgs(Keys.B));
			// Over the three mouse calls and three key calls, events 3 and 107 fire twice each.
			// The A key's own event fires once, and B's key down adds nothing to it.
			Assert.Equal("1,1,1,2,1,2,1", string.Join(",", n));
			Assert.Equal("A", head.getEventNameByID(a));
			Assert.Contains("A key", head.getEventDescByID(a));
		}

		[Fact]
		public void R12_ATransparentViewerLendsItsChildrenToTheFormAndHighlightsOnIt()
		{
			DataViewer[] g = Place(6, 2);
			// Transparency is set before Program.Load runs. Afterwards the member is hidden, and
			// its first label belongs to the form at the member's position plus (5, 5) and shows
			// row 1's name.
			head.setProperty(DataViewer.ID_BKtrans, null, true);
			EPControl.EPLabel label = (EPControl.EPLabel)g[1].Controls[0];
			EPDataViewerExample.Program.Load(form);
			Assert.False(g[1].Visible);
			Assert.Same(form, label.Parent);
			Assert.Equal(new Point(g[1].Left + 5, g[1].Top + 5), label.Location);
			Assert.Equal("Name 1", label.Text);
			using (Bitmap b = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
			using (Graphics gr = Graphics.FromImage(b))
			{
				// Painting the form's background puts blue on the form at the head's left edge but
				// not at the member's.
				Raise(form, "OnPaintBackground", new PaintEventArgs(gr, form.ClientRectangle));
				Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(head.Left, head.Top + 30).ToArgb());
				Assert.NotEqual(Color.Blue.ToArgb(), b.GetPixel(g[1].Left, g[1].Top + 30).ToArgb());
			}
		}

		[Fact]
		public void R13_MemberClonesTakeTheTasksAndHandlersOfTheirTemplates()
		{
			DataViewer[] g = Run(6, 2);
			clsMultiEvent click = (clsMultiEvent)((EPLabel)head.Controls[0]).getEventByIndex(0);
			int[] n = { 0 };
			// The template label's click gets a task adding 1 and a handler adding 10. After
			// OnLoadEvents the member's clone runs both, so one click gives 11.
			click.setTask(Count(n));
			click.AddHandler(delegate { n[0] += 10; });
			g[1].OnLoadEvents();
			Raise(g[1].Controls[0], "OnClick", EventArgs.Empty);
			Assert.Equal(11, n[0]);
		}

		[Fact]
		public void R14_ClosingTheHeadReachesEveryMembersChildren()
		{
			DataViewer[] g = Run(6, 3);
			int[] n = { 0 };
			// Every label of every viewer gets a counting task on event index 1, and closing only
			// the head must reach the members' labels as well.
			foreach (DataViewer v in g)
			{
				foreach (EPLabel l in v.Controls)
				{
					l.getEventByIndex(1).getBaseEvent().setTask(Count(n));
				}
			}
			head.OnClosing();
			Assert.Equal(4, n[0]);
		}
	}
}
