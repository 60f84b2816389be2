/*
 * Checks the run-mode behaviour of a loaded group: paging, moving the current viewer, search,
 * setting properties through actions, assigning actions to events, z-order and a fresh query.
 * Methods are invoked by number through Host.Do, and Host.Shown reads each viewer's first label,
 * giving "-" for a hidden viewer. With count viewers, viewer k on page p shows row p * count + k.
 * So 6 rows over 4 viewers make page 0 show rows 0 to 3 and page 1 show rows 4 and 5.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EPControl;
using EPDataViewer;
using EPDataViewerExample;
using Xunit;

namespace EPDataViewer.Tests
{
	public class RunModeTests : Host
	{
		[Fact]
		public void R1_ViewerKOnPagePShowsRowPTimesCountPlusK()
		{
			DataViewer[] g = Run(6, 4);
			Assert.Equal("Name 0,Name 1,Name 2,Name 3", Shown());
			Assert.Equal("30", g[3].Controls[1].Text);
			// Method 1 moves to the next page. The third and fourth viewers have no row there, so
			// they are hidden and report no data.
			Do(head, 1);
			Assert.Equal("Name 4,Name 5,-,-", Shown());
			Assert.True(g[1].HasData());
			Assert.False(g[2].HasData());
			Assert.False(head.HasData(4));
		}

		[Fact]
		public void AnEmptyTableLeavesEveryViewerEmptyOnPage0()
		{
			// With no rows there is only page 0. Neither method 1 nor method 4 leaves it, every
			// viewer is hidden and the last-page event never fires.
			Run(0, 3);
			int[] lastPage = Counted(head, DataViewer.IDE_LastPage);
			Do(head, 1);
			Do(head, 4);
			Assert.Equal("-,-,-", Shown());
			Assert.Equal(0, head.CurrentPage);
			Assert.Equal(0, lastPage[0]);
		}

		[Fact]
		public void EventIDsMapToTheirSlots()
		{
			// Event IDs 0 to 4 keep their slot, and IDs from 101 on take slots from 5 on (101 to
			// 5, 105 to 9, 107 to 11); 108 and negative IDs give -1.
			Assert.Equal(new[] { 0, 4, 5, 9, 11, -1, -1 }, new[] { 0, 4, 101, 105, 107, 108, -5 }.Select(DataViewer.EventIDtoIndex));
		}

		[Fact]
		public void R2_PagesEndOnThePageHoldingTheLastRow()
		{
			// 8 rows over 4 viewers give pages 0 and 1, and page 1 holds the last row, 7. Method 1
			// reaches it and fires the last-page event once; a second method 1 stays on page 1,
			// and method 2 then brings back page 0, neither of them firing the event.
			Run(8, 4);
			int[] lastPage = Counted(head, DataViewer.IDE_LastPage);
			Do(head, 1);
			Assert.Equal("Name 4,Name 5,Name 6,Name 7", Shown());
			Assert.Equal(1, lastPage[0]);
			Do(head, 1);
			Assert.Equal("Name 4,Name 5,Name 6,Name 7", Shown());
			Do(head, 2);
			Assert.Equal("Name 0,Name 1,Name 2,Name 3", Shown());
			// Method 4 jumps to page 1 and fires the event again, but not when it is already
			// there; method 3 returns to page 0.
			Do(head, 4);
			Assert.Equal("Name 4,Name 5,Name 6,Name 7", Shown());
			Assert.Equal(2, lastPage[0]);
			Do(head, 4);
			Assert.Equal(2, lastPage[0]);
			Do(head, 3);
			Assert.Equal("Name 0,Name 1,Name 2,Name 3", Shown());
		}

		[Fact]
		public void R3_NextAndPreviousMoveTheHighlightedViewerAcrossPages()
		{
			DataViewer[] g = Run(6, 4);
			head.setProperty(DataViewer.ID_CurUseBK, null, true);
			head.setProperty(DataViewer.ID_CurBKColor, null, Color.Yellow);
			// With the current-viewer colour on, method 6 moves the current viewer forward and
			// method 7 moves it back; method 7 at index 0 of page 0 stays put.
			Do(head, 7);
			Assert.Equal(0, head.CurrentIndex);
			Do(head, 6);
			Assert.Equal(1, head.CurrentIndex);
			Assert.Equal(Color.Yellow, g[1].BackColor);
			Assert.Equal(Color.White, g[0].BackColor);
			using (Bitmap b = new Bitmap(g[1].Width, g[1].Height))
			{
				g[1].DrawToBitmap(b, new Rectangle(Point.Empty, b.Size));
				// The current viewer also gets blue at its left and right edges, 10 pixels down.
				Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(0, 10).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(b.Width - 1, 10).ToArgb());
			}
			// Method 4 shows page 1 and makes its first viewer current.
			Do(head, 4);
			Assert.Equal(Color.White, g[1].BackColor);
			Assert.Equal(Color.Yellow, g[0].BackColor);
			// Page 1 has rows only at indexes 0 and 1, so the second of two steps forward stays at
			// 1.
			Do(head, 6);
			Do(head, 6);
			Assert.Equal(1, head.CurrentIndex);
			// Two steps back pass index 0 and move onto page 0's last viewer, index 3.
			Do(head, 7);
			Do(head, 7);
			Assert.Equal("Name 0,Name 1,Name 2,Name 3", Shown());
			Assert.Equal(3, head.CurrentIndex);
			// One step forward from there opens page 1 at index 0.
			Do(head, 6);
			Assert.Equal("Name 4,Name 5,-,-", Shown());
			Assert.Equal(0, head.CurrentIndex);
		}

		[Fact]
		public void R4_SearchShowsThePageOfTheFoundRowAndMakesItsViewerCurrent()
		{
			// 10 rows over 4 viewers give pages 0 to 2. Method 8 takes a field, a value, a
			// comparison and a flag. With the flag false, "NAME 6" finds row 6, shown on page 1 at
			// index 2 (6 = 1 * 4 + 2).
			Run(10, 4);
			EPField name = new EPField();
			name.Name = "Name";
			Do(head, 8, name, "NAME 6", enumLogicType.Equal, false);
			Assert.Equal("Name 4,Name 5,Name 6,Name 7", Shown());
			Assert.Equal(2, head.CurrentIndex);
			// With the flag true, "NAME 9" finds nothing, so the page and the current viewer stay
			// as they are.
			Do(head, 8, name, "NAME 9", enumLogicType.Equal, true);
			Assert.Equal("Name 4,Name 5,Name 6,Name 7", Shown());
			Assert.Equal(2, head.CurrentIndex);
			int[] lastPage = Counted(head, DataViewer.IDE_LastPage);
			name.Name = "Number";
			// The comparison may also be given as text. The first Number larger than 75 is row 8,
			// at index 0 of page 2, the last page, so the last-page event fires once.
			Do(head, 8, name, "75", "Larger");
			Assert.Equal("Name 8,Name 9,-,-", Shown());
			Assert.Equal(0, head.CurrentIndex);
			Assert.Equal(1, lastPage[0]);
		}

		[Fact]
		public void SearchStartsAtTheSelectedRowAndNeedsAValue()
		{
			Run(10, 4);
			// This selects row 5: page 1, index 1.
			Do(head, 1);
			Do(head, 6);
			EPField number = new EPField();
			number.Name = "Number";
			// A null value leaves everything as it is. The search for a Number over 15 starts at
			// row 5 and stays there, even though row 3 on page 0, showing 30 in R1, also passes.
			Do(head, 8, number, null, "Larger");
			Do(head, 8, number, 15, "Larger");
			Assert.Equal("Name 4,Name 5,Name 6,Name 7", Shown());
			Assert.Equal(1, head.CurrentIndex);
		}

		[Fact]
		public void R4_TheFieldDialogListsTheBoundTablesColumns()
		{
			Place(3, 2);
			object items = null;
			// showSelFieldDialog blocks in a modal dialog. A Windows Forms timer ticks on this
			// thread inside the dialog's message loop, reads the list, picks Number and closes the
			// dialog with OK.
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate
			{
				dlgSelectString dlg = Application.OpenForms.OfType<dlgSelectString>().FirstOrDefault();
				if (dlg != null)
				{
					t.Stop();
					items = string.Join(",", dlg.List.Items.Cast<string>());
					dlg.List.SelectedItem = "Number";
					dlg.DialogResult = DialogResult.OK;
				}
			};
			t.Start();
			object field = null;
			Assert.True(head.showSelFieldDialog(form, ref field));
			Assert.Equal("Name,Number", items);
			Assert.Equal("Number", ((EPField)field).Name);
		}

		[Fact]
		public void R5_SetPropertyActsOnTheOwnerOrTheCurrentViewer()
		{
			DataViewer[] g = Run(6, 4);
			clsPerformerProp enabled = new clsPerformerProp();
			enabled.PropertyID = DataViewer.ID_Enabled;
			// Method 0 sets a property given as a clsPerformerProp to a value, acting here on the
			// viewer it is called on.
			Do(g[2], 0, enabled, false);
			Assert.False(g[2].Enabled);
			clsPerformerProp forCurrent = new clsPerformerProp();
			forCurrent.PropertyID = DataViewer.ID_ForCur;
			// Once ForCur is set on g[3], its property actions go to the current viewer instead.
			// CurIndex picks viewer 1, which alone gets the highlight; Enabled and Cursor then
			// change g[1], while g[3] stays enabled.
			Do(g[3], 0, forCurrent, true);
			clsPerformerProp current = new clsPerformerProp();
			current.PropertyID = DataViewer.ID_CurIndex;
			head.setProperty(DataViewer.ID_CurUseBK, null, true);
			head.setProperty(DataViewer.ID_CurBKColor, null, Color.Yellow);
			Do(g[3], 0, current, 2);
			Do(g[3], 0, current, 1);
			Assert.Equal(1, head.CurrentIndex);
			Assert.Equal(new[] { 1 }, Enumerable.Range(0, 4).Where(i => g[i].BackColor == Color.Yellow));
			Do(g[3], 0, enabled, false);
			Assert.False(g[1].Enabled);
			Assert.True(g[3].Enabled);
			clsPerformerProp cursor = new clsPerformerProp();
			cursor.PropertyID = DataViewer.ID_Cursor;
			Do(g[3], 0, cursor, new EPCursor("Hand"));
			Assert.Equal(Cursors.Hand, g[1].Cursor);
		}

		[Fact]
		public void R6_AssignActionsGivesTheEventTheLoadedTask()
		{
			Run(6, 4);
			int[] fired = { 0 };
			// The hook hands out a counting task for action 7 only. Method 5 assigns that action
			// to the last-page event, so when method 4 fires the event it counts once.
			// Host.Dispose clears the hook.
			clsAppGlobals.OnLoadEventHandler = delegate(bool isAction, int id)
			{
				return isAction && id == 7 ? Count(fired) : null;
			};
			clsEventID onLastPage = new clsEventID();
			onLastPage.EventID = DataViewer.IDE_LastPage;
			clsPerformerActions actions = new clsPerformerActions();
			actions.ActionID = 7;
			Do(head, 5, onLastPage, actions);
			Do(head, 4);
			Assert.Equal(1, fired[0]);
		}

		[Fact]
		public void R7_BringToFront()
		{
			DataViewer[] g = Run(6, 4);
			// Method 9 moves g[2] to child index 0, the top of the form's z-order.
			Do(g[2], 9);
			Assert.Equal(0, form.Controls.GetChildIndex(g[2]));
		}

		[Fact]
		public void R8_AQueryAnewGoesBackToPage0WithTheNewRows()
		{
			Run(6, 4);
			// After moving to page 1, a new query of 3 rows on its own returns the group to page 0
			// with the new data; the fourth viewer has no row and is hidden.
			Do(head, 1);
			DataSet ds = Program.MakeTable(3);
			ds.Tables[0].Rows[0]["Name"] = "New";
			DataBind.Query(Program.PageID, Program.TableID, ds);
			Assert.Equal("New,Name 1,Name 2,-", Shown());
		}
	}
}
