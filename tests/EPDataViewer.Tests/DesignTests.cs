/*
 * Checks what a group of DataViewer controls does in design mode: how viewers join and leave
 * groups, how changes to the head reach the members' cloned children, deletion, a binary
 * serialization round trip, cloning, UI texts and custom drawings. Each test starts from
 * Host.Place, which queries a fresh table, places the viewers on a new form, takes the viewer with
 * component ID 1 as head and returns head.records. So g[0] is the head and later entries follow in
 * Index order. Host.Dispose disposes the form and resets the global hooks a test may set.
 */
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using EPControl;
using EPDataViewer;
using Xunit;

namespace EPDataViewer.Tests
{
	public class DesignTests : Host
	{
		[Fact]
		public void D1_TheFirstViewerHeadsAGroupAndLaterOnesJoinWithClones()
		{
			// Three viewers share group 1 with Index 0 to 2. The last member holds children with
			// the head's IDs 101 and 102, yet its first child is a different object from the
			// head's, so members get copies rather than the head's own controls.
			DataViewer[] g = Place(6, 3);
			Assert.Equal(new[] { 1, 1, 1 }, g.Select(v => v.GroupID));
			Assert.Equal(new[] { 0, 1, 2 }, g.Select(v => v.Index));
			Assert.Equal(new[] { 101, 102 }, g[2].Controls.Cast<IPerformer>().Select(p => p.ID));
			Assert.NotSame(head.Controls[0], g[2].Controls[0]);
		}

		[Fact]
		public void D2_GroupOffersTheHeadsAndTheViewerAndMovesItBetweenGroups()
		{
			DataViewer[] g = Place(6, 2);
			// Only members may change group: the head's GroupID is read-only, while a member's
			// offers 1, the head's group, and 2, its own ID, as in D4, where the second viewer has
			// ID 2.
			Assert.True(head[DataViewer.ID_GroupID].bReadOnly);
			PropDynamicNumberDesc group = (PropDynamicNumberDesc)g[1][DataViewer.ID_GroupID];
			Assert.False(group.bReadOnly);
			Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, group.GetCount()).Select(group.GetValue));
			// Choosing its own ID makes the member head of a new group: Index 0, no cloned
			// children, and the old head's records shrink to one.
			g[1].setProperty(DataViewer.ID_GroupID, null, 2);
			Assert.Equal(0, g[1].Index);
			Assert.Empty(g[1].Controls);
			Assert.Single(head.records);
			// Rejoining group 1 appends it again at Index 1 and rebuilds both clones.
			g[1].setProperty(DataViewer.ID_GroupID, null, 1);
			Assert.Equal(1, g[1].Index);
			Assert.Equal(2, head.records.Length);
			Assert.Equal(2, g[1].Controls.Count);
		}

		[Fact]
		public void D2_AViewerThatJoinsAnotherGroupLeavesItsOldOne()
		{
			// Viewer 4 first heads its own group. When viewer 2 then joins it, viewer 2 leaves
			// group 1: the head's records close up to head and g[2], with g[2] renumbered to 1,
			// and the joiner is appended after g[3].
			DataViewer[] g = Place(6, 4);
			g[3].setProperty(DataViewer.ID_GroupID, null, 4);
			g[1].setProperty(DataViewer.ID_GroupID, null, 4);
			Assert.Equal(new[] { head, g[2] }, head.records);
			Assert.Equal(1, g[2].Index);
			Assert.Equal(new[] { g[3], g[1] }, g[3].records);
		}

		[Fact]
		public void D3_HeadAndChildChangesReachTheMembers()
		{
			// After each change the test raises the notification itself (OnPropertyChanged,
			// OnMoved, OnResized) before the member is checked.
			DataViewer[] g = Place(6, 2);
			head.setProperty(DataViewer.ID_BKcolor, null, Color.Red);
			head.OnPropertyChanged(null, DataViewer.ID_BKcolor, Color.Red);
			head.setProperty(DataViewer.ID_Left, null, 99);
			head.OnPropertyChanged(null, DataViewer.ID_Left, 99);
			Assert.Equal(Color.Red, g[1].BackColor);
			// The back colour is copied to the member but Left is not: the member keeps 140, the
			// same position it has after reload in D4.
			Assert.Equal(140, g[1].Left);
			EPLabel label = (EPLabel)head.Controls[0];
			label.setProperty(EPLabel.ID_Text, null, "X");
			head.OnPropertyChanged(label, EPLabel.ID_Text, "X");
			// Property 1 is set on the head's label, and after OnMoved the member's clone stands
			// at Left 30.
			label.setProperty(1, null, 30);
			head.OnMoved(label);
			Assert.Equal("X", g[1].Controls[0].Text);
			Assert.Equal(30, g[1].Controls[0].Left);
			// Resizing also works the other way: the member's new client size is passed on to the
			// head.
			g[1].Size = new Size(200, 80);
			g[1].OnResized(null);
			Assert.Equal(g[1].ClientSize, head.ClientSize);
		}

		[Fact]
		public void D3_AddedAndDeletedItemsRebuildTheMembersClones()
		{
			DataViewer[] g = Place(6, 3);
			EPLabel label = new EPLabel();
			label.ID = 103;
			head.Controls.Add(label);
			// Adding a child to the head and calling OnAddItem gives the last member a third
			// clone; removing it and calling OnItemDeleted drops it again.
			head.OnAddItem(label);
			Assert.Equal(3, g[2].Controls.Count);
			head.Controls.Remove(label);
			head.OnItemDeleted(label);
			Assert.Equal(2, g[2].Controls.Count);
		}

		[Fact]
		public void D3_DeletingAMemberRenumbersAndDeletingTheHeadDeletesItsMembers()
		{
			DataViewer[] g = Place(6, 4);
			// The hook calls BeforeDeleted and then removes the viewer from the form; Host.Dispose
			// sets it back to null.
			clsAppGlobals.Design_DeleteControl = delegate(EPForm f, IPerformer c)
			{
				((DataViewer)c).BeforeDeleted();
				f.Controls.Remove((Control)c);
			};
			clsAppGlobals.Design_DeleteControl(form, g[1]);
			// Deleting g[1] closes the gap: g[2] and g[3] move down to Index 1 and 2.
			Assert.Equal(new[] { g[0], g[2], g[3] }, head.records);
			Assert.Equal(new[] { 1, 2 }, new[] { g[2].Index, g[3].Index });
			// Called directly on the head, BeforeDeleted leaves the head as the only viewer both
			// on the form and in its records.
			head.BeforeDeleted();
			Assert.Single(head.records);
			Assert.Equal(new Control[] { head }, form.Controls.OfType<DataViewer>());
		}

		[Fact]
		public void D4_SavedViewersLoadBackIntoTheirGroup()
		{
			DataViewer[] g = Place(6, 2);
			head.setProperty(DataViewer.ID_BKcolor, null, Color.Red);
			DataSet table = head.GetDataBind().DataSource;
			BinaryFormatter f = new BinaryFormatter();
			MemoryStream s = new MemoryStream();
			// Head and member are written one after the other to the same stream and read back in
			// that order.
			f.Serialize(s, head);
			f.Serialize(s, g[1]);
			s.Position = 0;
			DataViewer h = (DataViewer)f.Deserialize(s), m = (DataViewer)f.Deserialize(s);
			Assert.Equal(Color.Red, h.GetDescObject(DataViewer.ID_BKcolor).objProperty.getValue());
			// The loaded head's binding points at the very DataSet instance queried before saving,
			// not at a copy read from the stream.
			Assert.Same(table, h.GetDataBind().DataSource);
			// On its own, the member keeps ID 2, group 1, Index 1 and Left 140.
			Assert.Equal(new[] { 2, 1, 1, 140 }, new[] { m.ID, m.GroupID, m.Index, m.Left });
			using (EPForm loaded = new EPForm())
			{
				loaded.Controls.Add(h);
				loaded.Controls.Add(m);
				// The group is checked only after both viewers sit on a form and
				// onDeserializeFirst0 has run over it.
				EPForm.onDeserializeFirst0(loaded);
				Assert.Equal(1, h.GroupID);
				Assert.Equal(new[] { h, m }, h.records);
			}
		}

		[Fact]
		public void D5_CloneCopiesEveryPropertyValue()
		{
			Place(6, 1);
			head.setProperty(DataViewer.ID_BKcolor, null, Color.Red);
			DataViewer copy = (DataViewer)head.Clone();
			// Every property value must match the clone's, except DataBind, which is checked
			// below: its table is the same object in both.
			for (int i = 0; i < head.Count; i++)
			{
				if (i != DataViewer.ID_DataBind)
				{
					Assert.Equal(head.GetDescObject(i).objProperty.getValue(), copy.GetDescObject(i).objProperty.getValue());
				}
			}
			Assert.Same(head.GetDataBind().table, copy.GetDataBind().table);
			// Changing the copy leaves the head red, so the copy holds its own values.
			copy.setProperty(DataViewer.ID_BKcolor, null, Color.Blue);
			Assert.Equal(Color.Red, head.GetDescObject(DataViewer.ID_BKcolor).objProperty.getValue());
		}

		[Fact]
		public void D6_TextsComeFromTheUITextTables()
		{
			DataViewer[] g = Place(6, 2);
			// Names, descriptions, events and methods are looked up by ID. Only the head lists
			// events: it has 12, against the member's 0.
			Assert.Equal("Group", head.GetPropertyName(DataViewer.ID_GroupID));
			Assert.Equal("Link to a data table.", head.GetPropertyDesc(DataViewer.ID_DataBind));
			Assert.Equal("DragDrop", head.getEventNameByID(105));
			Assert.Equal("Mouse key pressed", head.getEventDescByID(0));
			Assert.Equal("Search", head.getMethod(8).MethodName);
			Assert.Equal("Make the next page the current page.", head.getMethod(1).MethodDesc);
			Assert.Equal("DataViewer", head.StaticTypeName);
			Assert.Equal("Data viewer", head.StaticDescription);
			Assert.Equal("Performer", head.StaticCategory);
			Assert.NotNull(head.ImageIcon);
			Assert.Equal(7, head.GetUITexts().Count(t => t != null));
			Assert.Equal(12, head.getEventCount());
			Assert.Equal(0, g[1].getEventCount());
		}

		[Fact]
		public void D7_DrawingsArePaintedUntilDeleted()
		{
			Place(6, 1);
			clsDrawing d = new clsDrawing();
			// The drawing covers x 110 to 115 and y 52 to 56, so pixel (110, 54) lies inside it.
			// That pixel is red until DelControlDrawing removes the drawing by its nActID.
			d.Bounds = new Rectangle(110, 52, 6, 5);
			head.AddControlDrawing(d);
			Assert.Equal(Color.Red.ToArgb(), Pixel(110, 54));
			head.DelControlDrawing(d.nActID);
			Assert.NotEqual(Color.Red.ToArgb(), Pixel(110, 54));
		}

		private int Pixel(int x, int y)
		{
			// Renders the whole head into a bitmap of its size and reads one pixel as ARGB; the
			// bitmap is disposed on each call.
			using (Bitmap b = new Bitmap(head.Width, head.Height))
			{
				head.DrawToBitmap(b, new Rectangle(Point.Empty, b.Size));
				return b.GetPixel(x, y).ToArgb();
			}
		}
	}
}
