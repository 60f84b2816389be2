/*
 * Shows one table row per viewer, and viewers that share a group ID form one page of consecutive
 * rows. The viewer with Index 0 is the group head. It holds the designed child controls, the data
 * binding, the selection settings and the records array. Every other member clones the head's
 * children in MakeItem and reads shared settings through TheFirst. After loading,
 * OnDeserializeFirst0 gathers the group through findAllRecords, and in run mode OnDeserialize2
 * lifts transparent children onto the parent and binds rows. Paging sets CurrentPage on every
 * member and calls distributeData, which maps page and index to a row.
 */
namespace EPDataViewer
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Data;
	using System.Runtime.Serialization;
	using EPControl;

	/// <summary>
	/// Summary description for DataViewer.
	/// </summary>
	[Serializable]
	public class DataViewer : System.Windows.Forms.UserControl, IPerformer, Iepid, IProperties, System.Runtime.Serialization.ISerializable ,ICloneable, IUIResource, IDeserialize2, IEPUIDesigner,IControlAttributes
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>

		private const short VERSION = 1;
		private System.ComponentModel.Container components = null;
		//
		public System.Windows.Forms.Control[] controls = null;
		/// <summary>
		/// Group members ordered by Index, with records[0] the head. findAllRecords hands the same
		/// array to every member, so changes made through any member's TheFirst reach the whole
		/// group.
		/// </summary>
		public DataViewer[] records = null;
		//
		public DataViewer theFirst = null;
		//
		public DataBindSource rowDataSource = null;
		//
		public int CurrentPage = 0;
		/// <summary>
		/// Last group ID this viewer acted on. OnPropertyChange compares it with GroupID to tell a
		/// real group change from a plain read. The indexer and MakeItem refresh it.
		/// </summary>
		private int nCurGroupID = 0;
		/// <summary>
		/// Zero-based index of the final page, computed by SetLastPage. Paging stops here, and
		/// reaching it raises OnLastPage.
		/// </summary>
		private int LastPage = 0;
		/// <summary>
		/// Rows per page, equal to the number of viewers in the group. It starts at 1 and is set
		/// from GetCount in MakeTableBind. distributeData multiplies it by CurrentPage.
		/// </summary>
		private int nRecPerPage = 1;
		//
		public const int IDE_LastPage = 101;

		private int nParentID = 0;

		/// <summary>
		/// Drag and key event IDs continue from IDE_LastPage, so EventIDtoIndex maps them to slots
		/// 6 through 11 by subtracting 101 and adding 5. For example, 102 maps to 6 and 107 to 11.
		/// </summary>
		private const int IDE_DragEnter = 102;
		private const int IDE_DragOver = 103;
		private const int IDE_DragLeave = 104;
		private const int IDE_DragDrop = 105;
		private const int IDE_DropMe = 106;		
		private const int IDE_KeyPress = 107;
		//
		private const int IDM_SetProp = 0;
		/// <summary>
		/// Method IDs double as indexes into objMethods and into the method UI text tables, so they
		/// must stay within 0 to MethodCount-1.
		/// </summary>
		private const int IDM_NextPage = 1;
		private const int IDM_PrevPage = 2;
		private const int IDM_FirstPage = 3;
		private const int IDM_LastPage = 4;
		private const int IDM_AssignActs = 5;
		private const int IDM_Next=6;
		private const int IDM_Prev=7;
		private const int IDM_Search=8;
		private const int IDM_BringUp=9;
		//
		private const int MethodCount = 10;//count of methods
		//
		public const short ID_Name = 0;
		/// <summary>
		/// Property IDs index propDescs, PROPNames and the UI text tables. moveSizeItem walks Left
		/// through Height as a range and enableSubControl walks Left through Enabled, so the order
		/// of these values matters.
		/// </summary>
		public const short ID_Left = 1;
		public const short ID_Top = 2;
		public const short ID_Width=3;
		public const short ID_Height=4;
		public const short ID_Visible=5;
		public const short ID_Enabled=6;
		public const short ID_TabOrder = 7;
		public const short ID_Cursor = 8;
		public const short ID_BKcolor = 9;
		public const short ID_BKtrans = 10;
		public const short ID_GroupID=11;
		public const short ID_Count=12;
		public const short ID_Index=13;
		public const short ID_DataBind=14;
		private const short ID_AllowDrop = 15;
		private const short ID_DropTypes = 16;
		private const short ID_DropData = 17;
		private const short ID_AllowDrag = 18;
		private const short ID_DragCursor = 19;
		private const short ID_NoDropCurs = 20;
		//
		public const short ID_CurIndex			= 21;
		/// <summary>
		/// The accessors near the end of the class read CurIndex, ForCurrent and the current-border
		/// and current-color settings through TheFirst, so only the head's values affect selection
		/// drawing.
		/// </summary>
		public const short ID_ForCur		    = 22;
		public const short ID_CurBoxWidth		= 23;
		public const short ID_CurBoxColor		= 24;
		public const short ID_CurUseBK		    = 25;
		public const short ID_CurBKColor		= 26;
		private const short ID_ZOrder           = 27;
		/// <summary>
		/// Length of propDescs and of the property name tables; it must be one more than the
		/// highest property ID.
		/// </summary>
		private const short PropertyCount = 28;

		private const ushort CatID = 35; //catalog ID of this control
		//
		private static short eventCount = 12;
		//
		private EPControl.IEvent[] EPevents = new EPControl.IEvent[eventCount];
		//events
		EPControl.clsEPEvent			eLastPage		= new EPControl.clsEPEvent(IDE_LastPage);

		/// <summary>
		/// Event objects are created per instance and placed into EPevents by initEvents. Their
		/// array slots, not their IDs, must line up with EventNames.
		/// </summary>
		EPControl.clsEPEvent			eDragEnter		= new EPControl.clsEPEvent(IDE_DragEnter);
		EPControl.clsEPEvent			eDragOver		= new EPControl.clsEPEvent(IDE_DragOver);
		EPControl.clsEPEvent			eDragLeave		= new EPControl.clsEPEvent(IDE_DragLeave);
		EPControl.clsEPEvent			eDragDrop		= new EPControl.clsEPEvent(IDE_DragDrop);
		EPControl.clsEPEvent			eDropMe			= new EPControl.clsEPEvent(IDE_DropMe);
		EPControl.KeyEvents				emKeyPress		= new EPControl.KeyEvents(IDE_KeyPress);

		/// <summary>
		/// Mouse and key events use IDs 0 to 4, which EventIDtoIndex maps to the slots of the same
		/// number.
		/// </summary>
		EPControl.clsEPMouseEvent		eMouseDown		= new EPControl.clsEPMouseEvent(0);
		EPControl.clsEPMouseEvent		eMouseMove		= new EPControl.clsEPMouseEvent(1);
		EPControl.clsEPMouseEvent		eMouseUp			= new EPControl.clsEPMouseEvent(2);
		EPControl.clsEPKeyEvent			eKeyDown			= new EPControl.clsEPKeyEvent(3);
		EPControl.clsEPKeyEvent			eKeyUp			= new EPControl.clsEPKeyEvent(4);

		//
		private static string[]         EventNames;
		private static string[]			EventDescs;
		//
		private static EPControl.clsMethod[] objMethods = new EPControl.clsMethod[MethodCount];
		/// <summary>
		/// Key and default text for the UI message tables built in InitUIRes.
		/// </summary>
		private static string TYPENAME = "DataViewer";
		private static string sDesc="Data viewer";
		//
		private IEPUIDesigner		grpOwner = null;
		private System.Drawing.Image instImg = null;
		/// <summary>
		/// Blank 16 by 16 bitmap that ImageIcon returns when no instance image is set.
		/// </summary>
		private static System.Drawing.Image DefImg;
		/// <summary>
		/// Component ID of this viewer. A head uses it as its GroupID, so a viewer whose GroupID
		/// equals its own ID leads its group.
		/// </summary>
		private int nID=0;
		//
		private static string[] PROPNames = new string[PropertyCount];
		private static string[] PROPDescs = new string[PropertyCount];
		//
		private bool bDirty = false;
		/// <summary>
		/// Per-instance property descriptions indexed by property ID and filled by
		/// initPropertyTypes during construction. Index, GroupID and most other viewer state live
		/// here rather than in fields.
		/// </summary>
		private EPControl.clsPropertyDesc[] propDescs=new EPControl.clsPropertyDesc[PropertyCount];
		//
		private static EPControl.clsUIMessages objUIType = null;
		private static EPControl.clsUIMessages objUIProperty = null;
		private static EPControl.clsUIMessages objUIPropertyDesc = null;
		private static EPControl.clsUIMessages objUIEvent = null;
		private static EPControl.clsUIMessages objUIEventDesc = null;
		private static EPControl.clsUIMessages objUIMethod = null;
		private static EPControl.clsUIMessages objUIMethodDesc = null;

		/// <summary>
		/// Makes OnDeserialize2 run once until ResetDeserialize clears the flag, which MakeItem
		/// does for freshly cloned children.
		/// </summary>
		private bool bDeserialized = false;
		/// <summary>
		/// Set at the end of setDefault or OnDeserialize2. A ZOrder change asks the form to reorder
		/// its controls only once this is set.
		/// </summary>
		private bool bLoaded  = false;
		private bool bCtrlSerialized = false;

		//
		private bool bNeedClear = false;
		/// <summary>
		/// False while distributeData finds no row for this viewer's slot. HasData(n) exposes it so
		/// Next does not move the selection onto an empty viewer.
		/// </summary>
		private bool bHasData = true;
		/// <summary>
		/// Read and written on the head. rebuildRecords uses it to clone into every member once,
		/// until AddItem, OnItemDeleted or GetObjectData clears it.
		/// </summary>
		public bool bRecordsBuilt = false;
		//

		public bool showSelFieldDialog(System.Windows.Forms.Form frmOwner, ref object   retValue)
		{
			// Lists the column names of the first table in the head's binding and lets the user
			// pick one. If retValue already holds an EPField, its name is preselected and that
			// object is updated; otherwise a new EPField is made. Returns false and leaves
			// retValue untouched when there is no binding, no table, or the dialog is not
			// confirmed.
			DataBind t = TheFirst.GetDataBind();
			if(t!=null)
			{
				DataSet ds = t.DataSource;
			if(ds!=null && ds.Tables.Count>0)
				{
					dlgSelectString dlg = new dlgSelectString();
					
					for(int i=0; i<ds.Tables[0].Columns.Count; i++)
					{
						dlg.LoadData(ds.Tables[0].Columns[i].ColumnName);
					}
					EPField fld=retValue as EPField;
					if(fld!=null)
					{
						dlg.SetSel(fld.Name);
					}
					else
						fld = new EPField();
					if (clsAppGlobals.ShowModule(dlg, frmOwner) == DialogResult.OK)
					{	
						fld.Name = dlg.sRet;
						retValue = fld;
						return true;

					}
				}
			}
			return false;
		}

		private void InitializeComponent()
		{
			this.BackColor = System.Drawing.Color.White;
			this.Name = "DataViewer";
		}

		public bool HasData()
		{
			return bHasData;
		}

		/// <summary>
		/// Asks member n whether its slot currently shows a row. An out-of-range n or an unbuilt
		/// group gives false.
		/// </summary>
		public bool HasData(int n)
		{
			return records!=null && n>=0 && n<records.Length && records[n].HasData();
		}

		public DataViewer()
		{
			Init();
		}

		/// <summary>
		/// The name arrays are filled before InitUIRes, which copies PROPNames, EventNames and the
		/// method names into the UI tables, so this order must be kept.
		/// </summary>
		static DataViewer()
		{
			EventNames = new string[eventCount];
			EventDescs = new string[eventCount];
			initMethodEventNames();
			initPropertyNames();
			InitUIRes();
			DefImg = new Bitmap(16, 16);
		}

		/// <summary>
		/// Shared by both constructors. propDescs must exist before any property access, and
		/// initEvents wires the mouse handlers.
		/// </summary>
		private void Init()
		{
			InitializeComponent();
			initPropertyTypes();
			initEvents();
		}

		//
		private void enableSubControl(System.Windows.Forms.Control ctrl)
		{
			// Replays OnPropertyChange for Left through Enabled so that a performer re-applies its
			// stored position, size, visibility and enabled state, then recurses. Children of a
			// control that is not a performer are not visited.
			if(ctrl is IPerformer)
			{
				bool tmp = false;
				for(int k=ID_Left;k<ID_Enabled+1;k++)
				{
					((IPerformer)ctrl).OnPropertyChange(k, null, ref tmp);
				}
				for(int i=0; i<ctrl.Controls.Count; i++)
				{
					enableSubControl(ctrl.Controls[i]);
				}
			}
		}
		
		/// <summary>
		/// Falls back to this viewer when no head was assigned, so a standalone viewer acts as its
		/// own head and shared reads never get null.
		/// </summary>
		public DataViewer TheFirst
		{
			get
			{
				if(theFirst == null)
				{
					theFirst = this;
				}
				return theFirst;
			}
			set
			{
				theFirst = value;
			}
		}

		/// <summary>
		/// A per-page count of zero is replaced by the group size first. If the count is still
		/// zero, LastPage stays 0.
		/// </summary>
		public void SetLastPage()
		{
			LastPage = 0;
			if(nRecPerPage==0)
			{
				nRecPerPage = GetCount();
			}
			if(nRecPerPage>0)
			{
				DataBind t = this.TheFirst.GetDataBind();
				DataSet ds = t.DataSource;
			
				if(ds!=null && ds.Tables.Count>0)
				{
					// The last page is the zero-based index of the page holding the last row. For
					// example, 10 rows at 4 per page gives LastPage 2 (rows 8 and 9), and 8 rows
					// give 1. An empty table gives 0.
					LastPage = (ds.Tables[0].Rows.Count-1)/nRecPerPage;
				}
			}
		}

		/// <summary>
		/// Resets the head's current index to 0 before redistributing, then repaints slot 0 and the
		/// previously current slot so the old highlight is cleared. Only members not already on
		/// page 0 are redistributed.
		/// </summary>
		public void GotoFirstPage()
		{
			if(records!=null)
			{
				int nOld = CurrentIndex;
				TheFirst.GetDescObject(ID_CurIndex).objProperty.setProperty(0);
				for(int i=0; i<records.Length; i++)
				{
					if(records[i].CurrentPage!=0)
					{
						records[i].CurrentPage = 0;
						records[i].distributeData();
					}
				}
				TheFirst.PaintSelection(0);
				TheFirst.PaintSelection(nOld);
			}
		}

		/// <summary>
		/// Does nothing when the viewer is already on the last page, so OnLastPage fires only on an
		/// actual move.
		/// </summary>
		public void GotoLastPage()
		{
			if(records!=null)
			{
				if(CurrentPage!=LastPage)
				{
					int nOld = CurrentIndex;
					TheFirst.GetDescObject(ID_CurIndex).objProperty.setProperty(0);
					for(int i=0; i<records.Length; i++)
					{
						records[i].CurrentPage = LastPage;
						records[i].distributeData();
					}
					TheFirst.PaintSelection(0);
					TheFirst.PaintSelection(nOld);
					TheFirst.FireOnLastPage();
				}
			}
		}

		/// <summary>
		/// Advances this viewer's page, then copies it to every member. For example, with LastPage
		/// 2 and CurrentPage 1 it moves to page 2 and fires OnLastPage; on page 2 the call does
		/// nothing.
		/// </summary>
		public void GotoNextPage()
		{
			if(records!=null)
			{
				if(CurrentPage<LastPage)
				{
					CurrentPage++;
					int nOld = CurrentIndex;
					TheFirst.GetDescObject(ID_CurIndex).objProperty.setProperty(0);
					for(int i=0; i<records.Length; i++)
					{
						records[i].CurrentPage = CurrentPage;
						records[i].distributeData();
					}
					TheFirst.PaintSelection(0);
					TheFirst.PaintSelection(nOld);
					if(CurrentPage==LastPage)
					{
						TheFirst.FireOnLastPage();
					}
				}
			}
		}

		/// <summary>
		/// Moves back one page, resets the selection to slot 0 and repaints it. On page 0 the call
		/// does nothing.
		/// </summary>
		public void GotoPrevPage()
		{
			if(records!=null)
			{
				if(CurrentPage>0)
				{
					CurrentPage --;
					int nOld = CurrentIndex;
					TheFirst.GetDescObject(ID_CurIndex).objProperty.setProperty(0);
					for(int i=0; i<records.Length; i++)
					{
						records[i].CurrentPage = CurrentPage;
						records[i].distributeData();
					}
					TheFirst.PaintSelection(0);
					TheFirst.PaintSelection(nOld);
				}
			}
		}

		/// <summary>
		/// Raises the event with the head as sender, whichever member did the paging.
		/// </summary>
		public void FireOnLastPage()
		{
			if(eLastPage!=null)
			{
				eLastPage.epHandler(TheFirst, null);
			}
		}

		/// <summary>
		/// Handler that the head registers on its DataBind in MakeTableBind. After a query it
		/// returns to page 0, recomputes LastPage and redistributes, then the head forwards the
		/// call to members 1 and up. Those members do not forward again because their Index is not
		/// 0.
		/// </summary>
		public void OnData(object sender, EventArgs e)
		{
			CurrentPage = 0;
			SetLastPage();
			distributeData();
			
			if(Index==0 && records!=null)
			{
				for(int i=1; i<records.Length; i++)
				{
					records[i].OnData(sender, e);
				}
			}
		}

		/// <summary>
		/// Maps this viewer's slot to a table row as row = CurrentPage * nRecPerPage + Index. For
		/// example, with 3 viewers per page on page 2, the viewer with Index 1 shows row 7. Nothing
		/// happens until MakeTableBind has created rowDataSource and the head has a data set.
		/// </summary>
		public void distributeData()
		{
			bHasData = false;
			DataBind t = TheFirst.GetDataBind();
			DataSet ds = t.DataSource;

			if(rowDataSource!=null && ds!=null)
			{
				int row = CurrentPage * nRecPerPage + Index;
				if(row < ds.Tables[0].Rows.Count)
				{
					bHasData = true;
					rowDataSource.nRowIndex = row;
					rowDataSource.FireOnRowIndexChange();

					// Re-applying each child's stored Visible value shows children that an earlier
					// pass hid when the slot ran past the last row.
					for (int i=0; i<controls.Length; i++)
					{
						IPerformer p = controls[i] as IPerformer;
						if (p != null)
							p.setProperty(ID_Visible, null, clsProperty.ToBool(p.GetDescObject(ID_Visible).objProperty.getCoreValue()));
					}
				}
				else
				{	// hide all the controls
					// Hides the children still hosted here. A transparent viewer in run mode has
					// moved its children to the parent, so the controls snapshot below is hidden
					// as well.
					for(int i=0; i<Controls.Count; i++)
					{
						Controls[i].Visible = false;
					}
					if (controls != null)
					{
						for(int i=0; i<controls.Length; i++)
						{
							if (controls[i] != null)
							{
								IPerformer p = controls[i] as IPerformer;
								if (p != null)
								{
									// Hides the performer through setProperty so its change
									// handling runs, then writes the saved value back without
									// notification, so a later pass with a row can restore the
									// designed visibility.
									object v = p.GetDescObject(ID_Visible).objProperty.getValue();
									p.setProperty(ID_Visible, null, false);
									p.GetDescObject(ID_Visible).objProperty.setTypeAndValue(v);
								}
								else
								{
									controls[i].Visible = false;
								}
							}
						}
					}
				}
				// The parent is repainted because transparent viewers and their lifted children
				// are drawn on it.
				System.Windows.Forms.Control ctrl = Parent;
				if(ctrl!=null)
				{					
					ctrl.Invalidate();
				}
			}
		}

		/// <summary>
		/// Reads this viewer's DataBind property. Members call it through TheFirst, so only the
		/// head's binding is used.
		/// </summary>
		public DataBind GetDataBind()
		{
			return PropDataBind.ToDataBind(propDescs[ID_DataBind].objProperty.getCoreValue());
		}

		/// <summary>
		/// Run-mode setup that binds this member's children to their own row source. A child
		/// DataBind that points at the same page and control as the head's table is detached from
		/// the shared query and row-change notifications, and its row handler moves to
		/// rowDataSource. Each viewer's children then follow that viewer's row instead of the
		/// table's current row.
		/// </summary>
		private void MakeTableBind()
		{
			if(controls!=null)
			{
				DataBind t = TheFirst.GetDataBind();
				DataSet ds = t.DataSource;

				if(ds!=null && ds.Tables.Count>0)
				{
					rowDataSource = new DataBindSource();
					rowDataSource.table = t.table;
				
					for(int i=0; i<controls.Length; i++)
					{
						IPerformer pfm = controls[i] as IPerformer;
						if (pfm!=null)
						{
							for (int j=0; j<pfm.Count; j++)
							{
								PropDataBindDesc p = pfm.GetDescObject(j) as PropDataBindDesc;
								if (p != null)
								{
									DataBind pt = p.objProperty.getCoreValue() as DataBind;
									if(pt!=null && pt.table!=null && pt.table.PageID == t.table.PageID && pt.table.ControlID == t.table.ControlID)
									{
										pt.RemoveOnQuery();
										fnOnRowIndexChange fchg = pt.RemoveOnRowChange();
										if (fchg != null)
											rowDataSource.SetOnRowChange(fchg);
										pt.EnableDataBind(false);
									}
								}
							}
						}
					}

					// Only the head subscribes to queries; OnData then forwards to the other
					// members.
					if(Index == 0)
					{
						t.SetOnQuery(new EventHandler(OnData));
					}

					// The page size is the number of viewers on the form with this group ID, the
					// head included.
					nRecPerPage = GetCount();
					SetLastPage();
					distributeData();
					if(Index == 0)
					{
						TheFirst.GetDescObject(ID_CurIndex).objProperty.setProperty(0);//assign the current page to the first item
						TheFirst.PaintSelection(0);				
					}
				}
			}
		}

		/// <summary>
		/// Snapshots the children into controls. In run mode, when the group is transparent, it
		/// hides this viewer and moves each child onto the nearest visible ancestor, converting its
		/// location through screen coordinates so it keeps its on-screen position. Each moved child
		/// is reset and run through OnDeserialize2 again after re-parenting, and nested viewers
		/// repeat the move.
		/// </summary>
		private void MakeTransparent()
		{
			controls = new System.Windows.Forms.Control[Controls.Count];
			for (int i=0; i<Controls.Count; i++)
				controls[i] = Controls[i];

			if(EPControl.clsAppGlobals.RunMode && IsTransParent)	// make it in the same level with all the other controls 
			{
				Visible = false;

				if(Controls.Count>0)
				{
					Controls.Clear();

					System.Windows.Forms.Control parent = Parent;
					while(!parent.Visible)
					{
						parent = parent.Parent;
					}

					for(int i=0; i<controls.Length; i++)
					{
						Point po = this.PointToScreen(controls[i].Location);
						po = parent.PointToClient(po);
						controls[i].Location = po;

						IDeserialize2 f = controls[i] as IDeserialize2;
						if(f!=null)
							f.ResetDeserialize();
	
						parent.Controls.Add(controls[i]);
						if(f!=null)
							f.OnDeserialize2();
						
						DataViewer vie = controls[i] as DataViewer;
						if(vie!=null)
						{
							vie.MakeTransparent();
						}
					}
				}
			}
		}		
	
		/// <summary>
		/// Asks the designer to delete every member except the head. The loop depends on each
		/// delete shrinking records, which BeforeDeleted on the deleted member does.
		/// </summary>
		private void ClearItems()
		{
			if(records!=null)
			{
				EPControl.EPForm form = findForm();
				while(records.Length>1)
				{
					if(EPControl.clsAppGlobals.Design_DeleteControl!=null)
						EPControl.clsAppGlobals.Design_DeleteControl(form, records[1]);
				}
			}
		}

		/// <summary>
		/// When a child is added to the head's layout, clearing bRecordsBuilt lets rebuildRecords
		/// clone the new layout into every member.
		/// </summary>
		private void AddItem(EPControl.IPerformer item)
		{
			if(Index == 0)
			{
				TheFirst.bRecordsBuilt = false;
				rebuildRecords();
			}
		}

		/// <summary>
		/// Copies a change on the head to every member, the head included. Name, Left, Top,
		/// Visible, Enabled and TabOrder are skipped, so each member keeps its own position and
		/// state while look and size are shared.
		/// </summary>
		private void propertyChanged(int index, object v)
		{
			if(Index==0 && index>ID_Top && index!=ID_Visible && index!=ID_Enabled && index!=ID_TabOrder && records!=null)
			{
				for(int i=0; i<records.Length; i++)
				{
					records[i].setProperty(index,null, v);
				}
			}
		}

		/// <summary>
		/// Gives every other member the client size of the resized viewer. item must be a
		/// DataViewer, and it is matched by Index so it is not resized again.
		/// </summary>
		public void dvSizeChanged(EPControl.IPerformer item)
		{
			if(Index==0 && records!=null)
			{
				DataViewer v = item as DataViewer;
				for(int i=0; i<records.Length; i++)
				{
					if(i!=v.Index)
					{
						records[i].ClientSize = new Size(v.ClientSize.Width, v.ClientSize.Height);
					}
				}
			}
		}

		//assign the same properties to other items
		private void ItempropertyChanged(EPControl.IPerformer item, int index, object v)
		{
			// On the head, forwards to members 1 and up. On a member, finds its clone by the
			// child's ID and sets the same property, so design edits to the head's children are
			// mirrored into every copy. This relies on clones carrying the ID of the child they
			// copy.
			if(Index==0)
			{
				if(records!=null)
				{
					for(int i=1; i<records.Length; i++)
						records[i].ItempropertyChanged(item, index, v);
				}
			}
			else
			{
				EPControl.IPerformer p = findItem(item.ID);
				if(p!=null)
				{
					p.setProperty(index, null, v);
				}
			}
		}

		/// <summary>
		/// Routes the same way as ItempropertyChanged, but copies Left, Top, Width and Height from
		/// the head's child and calls OnPropertyChange for each, so the clone moves and resizes to
		/// match.
		/// </summary>
		private void moveSizeItem(EPControl.IPerformer item)
		{
			if(Index == 0)
			{
				if(records!=null)
				{
					for(int i=1; i<records.Length; i++)
						records[i].moveSizeItem(item);
				}
			}
			else
			{
				EPControl.IPerformer p = findItem(item.ID);
				if(p!=null)
				{
					bool tmp=false;
					for(int k=ID_Left;k<ID_Height+1;k++)
					{
						p.GetDescObject(k).objProperty.setProperty(item.GetDescObject(k).objProperty.getCoreValue());
						p.OnPropertyChange(k, null, ref tmp);
					}
				}
			}
		}

		/// <summary>
		/// Depth-first search by performer ID through nested children that returns the first match.
		/// A matching child is returned before its own children are searched.
		/// </summary>
		private EPControl.IPerformer findItem(int id, System.Windows.Forms.Control ctrl)
		{
			EPControl.IPerformer itm = null;

			for(int i=0; i<ctrl.Controls.Count; i++)
			{
				itm = ctrl.Controls[i] as EPControl.IPerformer;
				if(itm!=null && itm.ID == id)
				{
					return itm;
				}
				else
				{
					if(ctrl.Controls[i].Controls.Count>0)
					{
						itm = findItem(id, ctrl.Controls[i]);
						if(itm!=null)
						{
							return itm;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same search, starting from this viewer's own children.
		/// </summary>
		private EPControl.IPerformer findItem(int id)
		{
			EPControl.IPerformer itm = null;

			for(int i=0; i<Controls.Count; i++)
			{
				itm = Controls[i] as EPControl.IPerformer;
				if(itm!=null && itm.ID == id)
				{
					return itm;
				}
				else
				{
					if(Controls[i].Controls.Count>0)
					{
						itm = findItem(id, Controls[i]);
						if(itm!=null)
						{
							return itm;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Clones the head's layout into every member once. The flag is set before the loop, so
		/// re-entrant calls made during MakeItem do nothing. MakeItem itself skips the head.
		/// </summary>
		private void rebuildRecords()
		{
			if(records!=null && TheFirst!=null && !TheFirst.bRecordsBuilt)
			{
				TheFirst.bRecordsBuilt = true;
				for(int i=0; i<records.Length; i++)
				{
					records[i].MakeItem();
				}
			}
		}
		/// <summary>
		/// Returns the first viewer anywhere under ctrl whose GroupID is non-zero and differs from
		/// this viewer's own ID, meaning a viewer in some other group.
		/// </summary>
		private DataViewer FindAnotherViewer(Control ctrl)
		{
			DataViewer v;
			for(int i=0; i<ctrl.Controls.Count; i++)
			{
				v = ctrl.Controls[i] as DataViewer;
				if(v!=null)
				{
					if(v.GroupID != 0 && v.GroupID != nID)
					{
						return v;
					}
				}
				v = FindAnotherViewer(ctrl.Controls[i]);
				if(v!=null)
				{
					return v;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Searches the whole form. setDefaultIndex uses the result to decide whether a new viewer
		/// starts its own group or joins an existing one.
		/// </summary>
		private DataViewer FindAnotherViewer()
		{
			EPControl.EPForm form = findForm();

			if(form!=null)
			{
				DataViewer v;
				for(int i=0; i<form.Controls.Count; i++)
				{
					v = form.Controls[i] as DataViewer;
					if(v!=null)
					{
						if(v.GroupID != 0 && v.GroupID != nID)
						{
							return v;
						}
					}
					v = FindAnotherViewer(form.Controls[i]);
					if(v!=null)
					{
						return v;
					}
				}
			}
			
			return null;
		}


		/// <summary>
		/// Appends every non-head viewer under ctrl that has this group's ID. Viewers are not
		/// searched inside, so a viewer nested in another viewer is not gathered.
		/// </summary>
		private void findAllRecords(System.Windows.Forms.Control ctrl)
		{
			int gid = GroupID;
			DataViewer v;
			for(int i=0; i<ctrl.Controls.Count; i++)
			{
				v = ctrl.Controls[i] as DataViewer;
				if(v!=null)
				{
					if(v.Index>0 && v.GroupID==gid)
					{					
						AddNewItem(v);
					}
				}
				else if(ctrl.Controls[i].Controls.Count>0)
				{
					findAllRecords(ctrl.Controls[i]);
				}
			}			
		}

		/// <summary>
		/// Rebuilds the group from the form, and runs only on a head. records starts with the head
		/// alone, and AddNewItem appends each match and numbers it in the order found, with form
		/// children first and nested controls depth-first. The renumbering pass then shares the
		/// array with every member, and the layout is cloned again.
		/// </summary>
		private void findAllRecords()
		{
			if(Index == 0)
			{
				int gid = GroupID;
				records = new DataViewer[1];
				records[0] = this;
				DataViewer v;
				EPControl.EPForm form = findForm();

				for(int i=0; i<form.Controls.Count; i++)
				{
					v = form.Controls[i] as DataViewer;
					if(v!=null)
					{
						if(v.Index>0 && v.GroupID==gid)
						{					
							AddNewItem(v);
						}
					}
					else if(form.Controls[i].Controls.Count>0)
					{
						findAllRecords(form.Controls[i]);
					}
				}

				for(int i=2; i<records.Length; i++)
				{
					for(int j=i; j>1; j--)
					{
						if(records[j].Index>=records[j-1].Index)
						{
							break;
						}
						else
						{
							v = records[j-1];
							records[j-1] = records[j];
							records[j] = v;
						}
					}
				}

				// Every member gets the head's array, so later changes made through any member's
				// TheFirst apply to the whole group.
				for(int i=1; i<records.Length; i++)
				{
					records[i].Index = i;
					records[i].records = records;
				}
				rebuildRecords();
			}
		}

		/// <summary>
		/// Grows records by one, appends v, gives it the next index and makes this viewer its head.
		/// Returns that index. For example, a head with two members gives v index 3; with records
		/// null, v gets 0.
		/// </summary>
		public int AddNewItem(DataViewer v)
		{						
			int nlen = 0;
			if(records!=null)
				nlen = records.Length;

			DataViewer[] dv = new DataViewer[nlen+1];
			for(int i=0; i<nlen; i++)
			{
				dv[i] = records[i];
			}

			dv[nlen] = v;
			v.Index = nlen;
			v.TheFirst = this;
			records = dv;
			return nlen;
		}

		/// <summary>
		/// Removes performer children and keeps all other controls. The index advances only past
		/// kept controls, because RemoveAt shifts the later ones down.
		/// </summary>
		private void clearData()
		{
			int i=0;
			while(i<Controls.Count)
			{
				if(Controls[i] is EPControl.IPerformer)
				{
					Controls.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}

		/// <summary>
		/// Clones the performer children of ctrl into tgt recursively. Each clone gets this viewer
		/// as group owner and has its deserialization flag reset so that OnDeserialize2 runs for it
		/// again. Non-performer children and their subtrees are not copied.
		/// </summary>
		public void MakeItem(Control ctrl,Control tgt)
		{			
			EPControl.IPerformer ip;
			EPControl.IPerformer obj;
			for(int i=0; i<ctrl.Controls.Count; i++)
			{
				ip = ctrl.Controls[i] as EPControl.IPerformer;
				if(ip!=null)
				{
					obj = EPControl.clsAppGlobals.ClonePerformer(ip);

					tgt.Controls.Add((Control)obj);
					obj.GroupOwner = this;
					
					EPControl.IDeserialize2 f = obj as EPControl.IDeserialize2;
					if(f!=null)
						f.ResetDeserialize();

					MakeItem(ctrl.Controls[i], (Control)obj);
				}
			}
		}
		
		/// <summary>
		/// Rebuilds a member as a copy of the head. It removes the member's performers, matches the
		/// head's client size and back color, then clones each of the head's children. Only members
		/// do this; on the head the call does nothing.
		/// </summary>
		public void MakeItem()
		{		
			if(Index>0)
			{
				//clear all controls
				clearData();

				ClientSize = new System.Drawing.Size(TheFirst.ClientSize.Width, TheFirst.ClientSize.Height);
				BackColor = TheFirst.BackColor;
				nCurGroupID = GroupID;

				EPControl.IPerformer ip;
				EPControl.IPerformer obj;

				for(int i=0; i<TheFirst.Controls.Count; i++)
				{
					ip = TheFirst.Controls[i] as EPControl.IPerformer;
					if(ip!=null)
					{						
						// The head's original children get the head as group owner, so design
						// notifications about them reach the head and are mirrored from there.
						ip.GroupOwner = TheFirst;

						obj = EPControl.clsAppGlobals.ClonePerformer(ip);
						this.Controls.Add((Control)obj);
						obj.GroupOwner = this;

						EPControl.IDeserialize2 f = obj as EPControl.IDeserialize2;
						if(f!=null)
							f.ResetDeserialize();

						// In design mode, pressing on a clone raises this member's MouseDown
						// event, so the clone is handled as part of the viewer.
						if(!EPControl.clsAppGlobals.RunMode)
							(obj as Control).MouseDown += new MouseEventHandler(this.eMouseDown.epMouseHandler);
						MakeItem(TheFirst.Controls[i],((Control)obj));	
					}
				}
			}			
		}

		/// <summary>
		/// Calls OnDeserializeFirst0 on each IDeserialize2 control in the tree, descending only
		/// into controls that do not implement it. An exception from one control is reported and
		/// the walk continues.
		/// </summary>
		private void onDeserializeFirst0(System.Windows.Forms.Control c)
		{
			EPControl.IDeserialize2 ip;

			for(int i=0; i<c.Controls.Count; i++)
			{
				ip = c.Controls[i] as EPControl.IDeserialize2;
				if(ip!=null)
				{
					try
					{
						ip.OnDeserializeFirst0();
					}
					catch(Exception ex)
					{
						EPControl.clsAppGlobals.NotifyException(ip, ex);
					}
				}
				else if(c.Controls[i].Controls.Count>0)
				{
					onDeserializeFirst0(c.Controls[i]);
				}
			}
		}

		/// <summary>
		/// Same walk as onDeserializeFirst0, but for the OnDeserialize2 phase.
		/// </summary>
		private void onDeserialControls2(System.Windows.Forms.Control c)
		{
			EPControl.IDeserialize2 ip;
			for(int i=0; i<c.Controls.Count; i++)
			{
				ip = c.Controls[i] as EPControl.IDeserialize2;
				if(ip!=null)
				{
					try
					{
						ip.OnDeserialize2();
					}
					catch(Exception ex)
					{
						EPControl.clsAppGlobals.NotifyException(ip, ex);
					}
				}
				else if(c.Controls[i].Controls.Count>0)
				{
					onDeserialControls2(c.Controls[i]);
				}
			}
		}


		/// <summary>
		/// Calls OnDeserialize on each performer and then on its children. Children of
		/// non-performers are not visited.
		/// </summary>
		private void onDeserialControls(System.Windows.Forms.Control c)
		{
			EPControl.IPerformer ip;
			for(int i=0; i<c.Controls.Count; i++)
			{
				ip = c.Controls[i] as EPControl.IPerformer;
				if(ip!=null)
				{
					try
					{
						ip.OnDeserialize();
					}
					catch(Exception ex)
					{
						EPControl.clsAppGlobals.NotifyException(ip, ex);
					}
					if(c.Controls[i].Controls.Count>0)
					{
						onDeserialControls(c.Controls[i]);
					}
				}
			}
		}

		/// <summary>
		/// Runs the three load phases over the children in order: the first phase, then
		/// OnDeserialize with Changed cleared, then OnDeserializeItem2. Each phase finishes for all
		/// children before the next starts, so a later phase sees every sibling already through the
		/// earlier one.
		/// </summary>
		private void OnDeserializeItem()
		{
			int i=0;
			EPControl.IDeserialize2 iob;
			for(i=0; i<Controls.Count; i++)
			{
				iob = Controls[i] as EPControl.IDeserialize2;
				if(iob!=null)
				{
					try
					{
						iob.OnDeserializeFirst0();
					}
					catch(Exception ex)
					{
						EPControl.clsAppGlobals.NotifyException(iob, ex);
					}
				}
				else if(Controls[i].Controls.Count>0)
				{
					onDeserializeFirst0(Controls[i]);
				}
			}

			EPControl.IPerformer ip;
			for(i=0; i<Controls.Count; i++)
			{
				ip = Controls[i] as EPControl.IPerformer;
				if(ip!=null)
				{
					try
					{
						ip.OnDeserialize();
						ip.Changed = false;
					}
					catch(Exception ex)
					{
						EPControl.clsAppGlobals.NotifyException(ip, ex);
					}
					if(Controls[i].Controls.Count>0)
					{
						onDeserialControls(Controls[i]);
					}
				}
			}

			OnDeserializeItem2();
		}

		/// <summary>
		/// Final phase of OnDeserializeItem, and also callable on its own. Failures are reported
		/// per control.
		/// </summary>
		public void OnDeserializeItem2()
		{
			for(int i=0; i<Controls.Count; i++)
			{
				EPControl.IDeserialize2 iob = Controls[i] as EPControl.IDeserialize2;
				if(iob!=null)
				{
					try
					{
						iob.OnDeserialize2();
					}
					catch(Exception ex)
					{
						EPControl.clsAppGlobals.NotifyException(iob, ex);
					}
				}
				else if(Controls[i].Controls.Count>0)
				{
					onDeserialControls2(Controls[i]);
				}
			}
		}

		/// <summary>
		/// Places a newly created viewer. If the form has no other group, it becomes a head whose
		/// GroupID is its own ID. Otherwise it joins the first group found, takes the next index
		/// from that head and clones the head's layout.
		/// </summary>
		private void setDefaultIndex()
		{
			DataViewer v = FindAnotherViewer();
			if(v==null)
			{
				propDescs[ID_GroupID].objProperty.setProperty(nID);
				propDescs[ID_Index].objProperty.setProperty(0);

				records = new DataViewer[1];
				records[0] = this;
				TheFirst = this;
			}
			else
			{
				propDescs[ID_GroupID].objProperty.setProperty(v.GroupID);
				propDescs[ID_Index].objProperty.setProperty(v.TheFirst.AddNewItem(this));
				TheFirst = v.TheFirst;
				MakeItem();
			}
		}

		/// <summary>
		/// Stored in the property table. Setting it goes straight to the property object, so
		/// OnPropertyChange and the regrouping logic do not run.
		/// </summary>
		public int GroupID
		{
			get
			{
				return clsProperty.ToInt(propDescs[ID_GroupID].objProperty.getCoreValue());
			}
			set
			{
				propDescs[ID_GroupID].objProperty.setProperty(value);
			}
		}

		/// <summary>
		/// Zero for the head. AddNewItem and findAllRecords assign member indexes, and users see
		/// the value as read-only.
		/// </summary>
		public int Index
		{
			get
			{
				return clsProperty.ToInt(propDescs[ID_Index].objProperty.getCoreValue());
			}
			set
			{
				propDescs[ID_Index].objProperty.setProperty(value);
			}
		}

		/// <summary>
		/// Counts the viewers with the given group ID anywhere under ctrl, including those inside
		/// other viewers.
		/// </summary>
		private int GetCount(System.Windows.Forms.Control ctrl, int id)
		{
			int n=0;
			DataViewer v;
			for(int i=0; i<ctrl.Controls.Count; i++)
			{
				v = ctrl.Controls[i] as DataViewer;
				if(v!=null)
				{
					if(v.GroupID==id)
					{
						n++;
					}
				}
				n+=GetCount(ctrl.Controls[i], id);
			}
			return n;
		}

		/// <summary>
		/// Size of the group on the form, the head included because its GroupID equals its ID.
		/// Returns 0 when the viewer is not on an EPForm.
		/// </summary>
		private int GetCount()
		{
			int n=0;
			int id = GroupID;
			DataViewer v;
			EPControl.EPForm form = findForm();
			if(form!=null)
			{
				for(int i=0; i<form.Controls.Count; i++)
				{
					v = form.Controls[i] as DataViewer;
					if(v!=null)
					{
						if(v.GroupID==id)
						{
							n++;
						}
					}
					n+=GetCount(form.Controls[i], id);
				}
			}
			return n;
		}

		/// <summary>
		/// Walks up the parents to the nearest EPForm, or returns null if there is none.
		/// </summary>
		private EPControl.EPForm findForm()
		{
			System.Windows.Forms.Control c = Parent;
			while(!(c is EPControl.EPForm) && c != null)
			{
				c = c.Parent;
			}
			return c as EPControl.EPForm;
		}

		/// <summary>
		/// Adds every head found under ctrl, and this viewer itself, as GroupID choices.
		/// </summary>
		private void buildSelection(System.Windows.Forms.Control ctrl, PropDynamicNumberDesc pp)
		{
			DataViewer v;
			for(int i=0; i<ctrl.Controls.Count; i++)
			{
				v = ctrl.Controls[i] as DataViewer;
				if(v!=null)
				{
					if(v.Index == 0 || v.ID == nID)
					{
						pp.AddItem(v.ID, v.InstanceName);
					}
				}
				buildSelection(ctrl.Controls[i], pp);
			}
		}
		/// <summary>
		/// Fills the GroupID dropdown. A head that already has members is offered only its own ID,
		/// so it cannot leave the group it leads. Otherwise the list holds every head on the form
		/// plus this viewer, whose own ID means starting a new group.
		/// </summary>
		private void buildSelection()
		{
			PropDynamicNumberDesc pp = (PropDynamicNumberDesc)propDescs[ID_GroupID];

			pp.Clear();

			if(Index==0 && GetCount()>1)
			{
				pp.AddItem(nID, InstanceName);
				return;
			}

			EPControl.EPForm form = findForm();
			if(form!=null)
			{
				DataViewer v;
				for(int i=0; i<form.Controls.Count; i++)
				{
					v = form.Controls[i] as DataViewer;
					if(v!=null)
					{
						if(v.Index == 0 || v.ID == nID)
						{
							pp.AddItem(v.ID, v.InstanceName);
						}
					}
					buildSelection(form.Controls[i], pp);
				}
			}
		}
		#region //new
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region //new
		//IObject members
		private static void initMethodEventNames()
		{
			// These slots must match EPevents in initEvents and the mapping in EventIDtoIndex: 0
			// to 4 are mouse and key events, 5 is OnLastPage, 6 to 10 are drag events and 11 is
			// the per-key event.
			EventNames[0] = "MouseDown";
			EventDescs[0] = "Mouse key pressed";

			EventNames[1] = "MouseMove";
			EventDescs[1] = "Mouse moving";

			EventNames[2] = "MouseUp";
			EventDescs[2] = "Mouse key released";

			EventNames[3] = "KeyDown";
			EventDescs[3] = "Key pressed";

			EventNames[4] = "KeyUp";
			EventDescs[4] = "Key released";
			
			EventNames[5] = "OnLastPage";
			EventDescs[5] = "Occurs when the last page is displayed.";

			EventNames[6] = "DragEnter";
			EventDescs[6] = "Occurs when an object is dragged into the performer's bounds.";

			EventNames[7] = "DragOver";
			EventDescs[7] = "Occurs when an object is dragged over the performer's bounds.";

			EventNames[8] = "DragLeave";
			EventDescs[8] = "Occurs when an object is dragged out of the performer's bounds.";

			EventNames[9] = "DragDrop";
			EventDescs[9] = "Occurs when a drag-and-drop operation is completed and data is dropped to the performer.";
			
			EventNames[10] = "DropMe";
			EventDescs[10] = "Occurs when a drag-and-drop operation is completed and this performer is dropped to somewhere.";

			EventNames[11] = "KeyPress";
			EventDescs[11] = "Occurs when a keyboard key is pressed. Each key is one event. You may assign actions to each key.";
			//
			objMethods[IDM_SetProp] = new clsMethodSetProp("Set property", "Change the property of this object", IDM_SetProp, 2);//
			objMethods[IDM_SetProp].setParamDesc(0, "Property", "The property to change");
			// The property parameter is limited to writable properties of the owning viewer and
			// cannot be edited in place.
			clsPropPerformerPropDesc d = new clsPropPerformerPropDesc();
			d.bRestrictToOwner = true;
			d.nAttributes = (short)EPControl.PropertyAttributes.Writable;
			d.bAllowInPlaceEdit = false;
			objMethods[IDM_SetProp].setParameterType(0, d);
			
			objMethods[IDM_SetProp].setParamDesc(1, "Value", "The value to set the property to");
			objMethods[IDM_SetProp].setParameterType(1, new clsPropertyDesc());
			//
			objMethods[IDM_NextPage] = new clsMethod("NextPage", "Make the next page the current page.", IDM_NextPage, 0);
			//
			objMethods[IDM_PrevPage] = new clsMethod("PreviousPage", "Make the previous page the current page.", IDM_PrevPage, 0);
			//
			objMethods[IDM_FirstPage] = new clsMethod("FirstPage", "Make the first page the current page.", IDM_FirstPage, 0);
			//
			objMethods[IDM_LastPage] = new clsMethod("LastPage", "Make the last page the current page.", IDM_LastPage, 0);
			//
			objMethods[IDM_Next] = new clsMethod("Next", "Make the next record the current record.", IDM_Next, 0);
			//
			objMethods[IDM_Prev] = new clsMethod("Previous", "Make the previous record the current record.", IDM_Prev, 0);
			//
			objMethods[IDM_AssignActs] = new clsMethod("AssignActions", "Assign actions to an event.", IDM_AssignActs, 2);//has a parameter
			// The event parameter defaults to this control's OnLastPage event, with an owner of
			// page 0 and control 0.
			objMethods[IDM_AssignActs].setParamDesc(0, "Event", "The event to assign the actions to.");			
			clsEventID eid=new clsEventID();
			clsPerformer p=new clsPerformer();
			p.ControlID = 0;
			p.PageID	= 0;
			eid.EventID = IDE_LastPage;
			eid.EventOwner = p;

			clsPropEventDesc pe=new clsPropEventDesc(0, false, eid);
			pe.bWritableEvent = false;
			objMethods[IDM_AssignActs].setParameterType(0, pe);
			objMethods[IDM_AssignActs].setParamDesc(1, "Actions", "The action(s) to be assigned to the event.");
			objMethods[IDM_AssignActs].setParameterType(1, new clsPropActionsDesc(1, false, null) );
			//
			objMethods[IDM_Search] = new clsMethod("Search", "Locate record by a field value and set the located record to be the current record.", IDM_Search, 4);//has 4 parameter
			// Search has four parameters. DO treats the case flag as optional and searches
			// case-sensitively when an action supplies only three.
			objMethods[IDM_Search].setParamDesc(0, "Field", "The field to search");
			PropFieldDesc fd = new PropFieldDesc();
			objMethods[IDM_Search].setParameterType(0, fd);

			objMethods[IDM_Search].setParamDesc(1, "Value", "The value to search for");
			objMethods[IDM_Search].setParameterType(1, new clsPropertyDesc());

			objMethods[IDM_Search].setParamDesc(2, "CompareLogic", "The comparing logic between Field and Value. Equal: Field=Value; BeginWith: Field begins with Value; Contains: Field contains Value; Included: Field is included inside Value; Larger: Field is larger than Value");
			objMethods[IDM_Search].setParameterType(2, new PropLogicTypeDesc());

			objMethods[IDM_Search].DefineParameter(3, "CaseSensitive", "It determines whether the search is case-sensitive when doing text search. True for case-sensitive search; False for case-insensitive search.", new clsPropBoolDesc(3, false, true));
			//
			objMethods[IDM_BringUp] = new clsMethod("BringToFront", "Bring this control to the front of all other controls.", IDM_BringUp, 0);
		}

		#region "events"
		/// <summary>
		/// IDs 0 to 4 map to themselves and IDs from 101 map to slot 5 and up. For example,
		/// IDE_DragOver 103 gives 103 - 101 + 5 = 7. IDs 5 to 100 give a negative result and IDs
		/// past the last slot give 12 or more; both return -1.
		/// </summary>
		public static int EventIDtoIndex(int ID)
		{
			int ind = -1;
			
			switch(ID)
			{
				case 0:
					ind=0;
					break;
				case 1:
					ind=1;
					break;
				case 2:
					ind=2;
					break;
				case 3:
					ind=3;
					break;
				case 4:
					ind=4;
					break;
				default: //ids of expanded controls start from 101
					ind = ID - IDE_LastPage + 5;
					if(ind<0 || ind>=eventCount)
						ind = -1;
					break;
			}
			return ind;
		}

		/// <summary>
		/// Replaces the event in one slot; index must lie within 0 to 11.
		/// </summary>
		public void SetEventObject(int index, EPControl.IEvent ev)
		{
			EPevents[index] = ev;
		}

		/// <summary>
		/// Fills EPevents in the slot order that the name tables use and gives each IEvent2 this
		/// viewer as owner. The control's mouse events feed the matching event objects.
		/// </summary>
		private void initEvents()
		{
			EPevents[0] = eMouseDown;
			EPevents[1] = eMouseMove;
			EPevents[2] = eMouseUp;
			EPevents[3] = eKeyDown;
			EPevents[4] = eKeyUp;
			EPevents[5] = eLastPage;

			EPevents[6] = eDragEnter;
			EPevents[7] = eDragOver;
			EPevents[8] = eDragLeave;
			EPevents[9] = eDragDrop;
			EPevents[10] = eDropMe;
			EPevents[11]=emKeyPress;

			// Per-key event IDs are this base plus the key code, and getEventByID and the name
			// lookups subtract it again. For example, key code 65 becomes ID 1065.
			emKeyPress.BaseEventID = 1000;

			for(int i=0;i<EPevents.Length; i++)
			{
				EPControl.IEvent2 iep=EPevents[i] as EPControl.IEvent2;
				if(iep!=null)
					iep.Owner = this;
			}


			MouseDown += new MouseEventHandler(this.eMouseDown.epMouseHandler);
			MouseMove += new MouseEventHandler(this.eMouseMove.epMouseHandler);
			MouseUp += new MouseEventHandler(this.eMouseUp.epMouseHandler);
		}

		/// <summary>
		/// Raises the general KeyDown event and the multi-key event. If the pressed key has its own
		/// assigned event, that event fires with the key code and the Alt, Control and Shift flags
		/// as parameters 0 to 3.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);
			eKeyDown.epKeyHandler(this,e);
			((clsMultiEvent)emKeyPress).epHandler(this, e);
			EPControl.IEvent ie=emKeyPress.GetKeyEventForFiring(e.KeyCode);
			if(ie != null)
			{
				EPKeyEventArgs eArg=new EPKeyEventArgs();

				eArg.setParameter(0, e.KeyCode);
				eArg.setParameter(1, e.Alt);
				eArg.setParameter(2, e.Control);
				eArg.setParameter(3, e.Shift);
				eArg.e = e;

				ie.getBaseEvent().FireEvent(this, eArg);
			}

		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp (e);
			eKeyUp.epKeyHandler(this,e);
		}
		#endregion
		public EPControl.IEvent getEventByIndex(int index)
		{
			if(index>=0 && index<EPevents.Length)
				return EPevents[index];
			return null;
		}

		/// <summary>
		/// Because objMethods is shared, each call re-points the method and its parameter types at
		/// this viewer and refreshes the localized name and description. Search also gets this
		/// viewer's field picker, so its Field parameter lists the head's columns.
		/// </summary>
		public EPControl.clsMethod getMethod(int index)
		{
			if(index>=0 && index<objMethods.Length)
			{
				objMethods[index].owner = this;
				for(int i=0; i<objMethods[index].ParamCount; i++)
				{
					objMethods[index].getParameterType(i).SetOwner(this);
				}
				if(index==IDM_Search)
				{
					PropFieldDesc pf=objMethods[index].getParameterType(0) as PropFieldDesc;
					if(pf!=null)
					{
						pf.ShowFieldsDialog = new fnShowSelectionDialog(this.showSelFieldDialog);
					}
				}

				objMethods[index].SetDescription(clsAppGlobals.objUIText.GetText(objUIMethod, (ushort)index), clsAppGlobals.objUIText.GetText(objUIMethodDesc, (ushort)index));

				return objMethods[index];
			}
			return null;
		}

		public void OnModeChange(bool bRun)
		{
		}

		/// <summary>
		/// Default names and descriptions. InitUIRes copies them into the localized tables, and the
		/// lookup methods read those tables instead of these arrays.
		/// </summary>
		private static void initPropertyNames()
		{
			PROPNames[ID_Name] = "Name";
			PROPDescs[ID_Name] = "DataViewerName";
			
			PROPNames[ID_Left] = "Left";
			PROPDescs[ID_Left] = "Left side position";
			
			PROPNames[ID_Top] = "Top";
			PROPDescs[ID_Top] = "Top side position";

			PROPNames[ID_Width] = "Width";
			PROPDescs[ID_Width] = "Width";

			PROPNames[ID_Height] = "Height";
			PROPDescs[ID_Height] = "Height";

			PROPNames[ID_Visible] = "Visible";
			PROPDescs[ID_Visible] = "Determines whether it is visible or hidden";

			PROPNames[ID_Enabled] = "Enabled";
			PROPDescs[ID_Enabled] = "Indicates whether it is enabled.";

			PROPNames[ID_Cursor] = "Cursor";
			PROPDescs[ID_Cursor] = "The cursor that appears when the mouse passes over the object";

			PROPNames[ID_TabOrder] = "TabOrder";
			PROPDescs[ID_TabOrder] = "Determines the order it gets focus when the user press TAB key.";

			PROPNames[ID_BKcolor] = "BackColor";
			PROPDescs[ID_BKcolor] = "Background color";	
		
			PROPNames[ID_BKtrans] = "Transparent";
			PROPDescs[ID_BKtrans] = "Indicates whether the background is transparent at runtime.";

			PROPNames[ID_GroupID] = "Group";
			PROPDescs[ID_GroupID] = "DataViewers in the same Group show different records of the same data table using the same display format.";

			PROPNames[ID_Count] = "Count/Page";
			PROPDescs[ID_Count] = "The number of records in one page";

			PROPNames[ID_Index] = "Index";
			PROPDescs[ID_Index] = "The sequence number of the record to be displayed in one page";

			PROPNames[ID_DataBind] = "DataBind";
			PROPDescs[ID_DataBind] = "Link to a data table.";

			PROPNames[ID_AllowDrop] = "AllowDrop";
			PROPDescs[ID_AllowDrop] = "Determines if the performer will receive drag-drop notifications and generate related events";

			PROPNames[ID_DropTypes] = "DropTypes";
			PROPDescs[ID_DropTypes] = "It includes the data types this performer will accept when the data is dropped to it. A Drop event will be fired when an accepted data is dropped.";

			PROPNames[ID_DropData] = "DropData";
			PROPDescs[ID_DropData] = "This is the data dragged over or dropped to this performer. You may only use this property in drag/drop events.";

			PROPNames[ID_AllowDrag] = "AllowDrag";
			PROPDescs[ID_AllowDrag] = "Determines if the performer can be dragged. If it is true, hold down left mouse button and move the mouse will start dragging this performer.";

			PROPNames[ID_DragCursor] = "DragCursor";
			PROPDescs[ID_DragCursor] = "This is the cursor you want to use when this performer is dragged over an object and that object will accept the drop of this performer.";

			PROPNames[ID_NoDropCurs] = "NoDropCursor";
			PROPDescs[ID_NoDropCurs] = "This is the cursor you want to use when this performer is dragged over an object and that object will accept the drop of this performer.";

			PROPNames[ID_CurIndex] = "CurrentIndex";
			PROPDescs[ID_CurIndex] = "This property belongs to the group. It indicates the current DataViewer to execute 'Set property' action. 0 indicates the first DataViewer in the group; 1 indicates the second DataViewer; etc.";

			PROPNames[ID_ForCur] = "ForCurrent";
			PROPDescs[ID_ForCur] = "True: 'Set property' action is executed by the DataViewer indicated by CurrentIndex property; False: 'Set property' action is executed by the DataViewer owning the action.";
			
			PROPNames[ID_CurBoxWidth] = "CurrentBorderWidth";
			PROPDescs[ID_CurBoxWidth] = "This property belongs to the group. It indicates the border width of the current DataViewer. 0 means no border. The current DataViewer is indicated by CurrentIndex property.";			

			PROPNames[ID_CurBoxColor] = "CurrentBorderColor";
			PROPDescs[ID_CurBoxColor] = "This property belongs to the group. It indicates the border color of the current DataViewer. The current DataViewer is indicated by CurrentIndex property.";			

			PROPNames[ID_CurUseBK] = "HighlightCurrent";
			PROPDescs[ID_CurUseBK] = "This property belongs to the group. It indicates whether the background color of the current DataViewer should be changed to the color indicated by CurrentBackColor property. The current DataViewer is indicated by CurrentIndex property.";			

			PROPNames[ID_CurBKColor] = "CurrentBackColor";
			PROPDescs[ID_CurBKColor] = "This property belongs to the group. It indicates the background color of the current DataViewer if HighlightCurrent property is True. The current DataViewer is indicated by CurrentIndex property.";			

			PROPNames[ID_ZOrder] = "Z-Order";
			PROPDescs[ID_ZOrder] = "Z-position of this control. The control with larger z-order number is on the front of other controls with smaller z-order numbers.";
		}

		public int ParentID
		{
			get
			{
				return nParentID;
			}
			set
			{
				nParentID = value;
			}
		}
	
		/// <summary>
		/// Returns the property description after refreshing values held by the control: position,
		/// size (only while Visible is set), the group count, and a member's copy of the head's
		/// current index. Out-of-range indexes return null.
		/// </summary>
		public EPControl.clsPropertyDesc this[int index]
		{
			get
			{
				EPControl.clsPropertyDesc r = null;
				
				if(index>=0 && index<propDescs.Length)
				{
					r = propDescs[index];
					switch(index)
					{
						case ID_Left:
							r.objProperty.setProperty(Location.X);
							break;
						case ID_Top:
							r.objProperty.setProperty(Location.Y);
							break;
						case ID_Width:
							if(clsProperty.ToBool(propDescs[ID_Visible].objProperty.getCoreValue()))
								r.objProperty.setProperty(Size.Width);
							break;
						case ID_Height:
							if(clsProperty.ToBool(propDescs[ID_Visible].objProperty.getCoreValue()))
								r.objProperty.setProperty(Size.Height);
							break;
						// Syncing nCurGroupID here keeps OnPropertyChange from treating the
						// displayed value as a change. In design mode the dropdown is rebuilt each
						// time it is read.
						case ID_GroupID:
							//get the current id
							nCurGroupID = GroupID;
							if(!EPControl.clsAppGlobals.RunMode)
							{
								buildSelection();
								PropDynamicNumberDesc p = (PropDynamicNumberDesc)propDescs[ID_GroupID];
								// With a single choice the viewer can only stay where it is, so
								// the field is locked.
								if(p.GetCount()<2)
								{
									r.bReadOnly = true;
								}
								else
								{
									r.bReadOnly = false;
								}
							}
							break;
						case ID_Count:
							r.objProperty.setProperty(GetCount());
							break;
						case ID_Index:
							r.bReadOnly = true;
							break;
						case ID_CurIndex:
							if(Index!=0)
							{
								r.objProperty.setProperty(TheFirst.GetDescObject(ID_CurIndex).objProperty.getCoreValue());
							}
							break;
					}
				}
				return r;
			}
		}

		EPControl.IEPUIDesigner EPControl.IPerformer.GroupOwner
		{
			get
			{
				return grpOwner;
			}
			set
			{
				grpOwner = value;
			}
		}

		//
		// brief 	Called when deserialize is done. 
		//
		public void OnDeserialize()
		{
			// Runs the first load phase on the children, then re-applies every stored property
			// except GroupID, whose handler would regroup the viewer, then runs OnDeserialize on
			// the performer children.
			EPControl.IDeserialize2 f;
			for(int i=0; i<Controls.Count; i++)
			{
				f = Controls[i] as EPControl.IDeserialize2;
				if(f!=null)
					f.OnDeserializeFirst0();
				EPControl.EPForm.onDeserializeFirst0(Controls[i]);
			}

			bool tmp = false;
			for(int j=ID_Left;j<PropertyCount;j++)
			{
				if(j!=ID_GroupID)
				{
					OnPropertyChange(j, null, ref tmp);
				}
			}

			EPControl.IPerformer p;
			for(int i=0; i<Controls.Count; i++)
			{
				p = Controls[i] as EPControl.IPerformer;
				if(p!=null)
					p.OnDeserialize();
				else
				{
					EPControl.EPForm.onDeserialControls(Controls[i]);
				}
			}
		}

		//
		// brief 	Get the triggered event name for a event ID. 
		//
		// param	Event ID.
		// Return	Name of the triggered event. null if not found.
		//
		public string getEventNameByID(int eventID)
		{
			// IDs at or above the key base return the key's name; all others go through
			// EventIDtoIndex to the localized event name.
			if(eventID>=emKeyPress.BaseEventID)
			{
				return EPControl.KeyEvents.GetKeyNameByKeyCode(eventID - emKeyPress.BaseEventID);
			}
			int index = EventIDtoIndex(eventID);

			if(index>=0 && index<EventNames.Length)
				return clsAppGlobals.objUIText.GetText(objUIEvent, (ushort)index);

			return null;
		}

		/// <summary>
		/// Notifies a performer that it is closing and, for a container, recurses into its
		/// children.
		/// </summary>
		private void OnControlClosing(System.Windows.Forms.Control ctrl)
		{
			EPControl.IPerformer p = ctrl as EPControl.IPerformer;
			if(p!=null)
			{
				p.OnClosing();
			}

			EPControl.IEPUIDesigner pu = ctrl as EPControl.IEPUIDesigner;
			if(pu!=null && pu.IsContainer)
			{
				for(int i=0; i<ctrl.Controls.Count; i++)
				{
					OnControlClosing(ctrl.Controls[i]);
				}
			}
		}
				
		/// <summary>
		/// The head forwards closing to the members, and each member notifies its cloned children.
		/// The head's own children are not walked here.
		/// </summary>
		public void OnClosing()
		{			
			if(Index== 0)
			{
				if(records!=null)
				{
					for(int i=1; i<records.Length; i++)
					{
						records[i].OnClosing();
					}
				}
			}
			else
			{
				for(int i=0; i<Controls.Count; i++)
				{
					OnControlClosing(Controls[i]);
				}
			}
		}
		//
		// brief 	Called when user language is changed.  
		//
		public void OnLanguageChange()
		{
			
		}
		//
		// brief 	Get the known event name for a event ID. 
		//
		// param	Event ID.
		// Return	Name of the event. null if not found.
		//
		public string getEventDescByID(int eventID)
		{
			if(eventID>=emKeyPress.BaseEventID)
			{
				return EPControl.KeyEvents.GetKeyDescriptionByKeyCode(eventID - emKeyPress.BaseEventID);
			}

			int index = EventIDtoIndex(eventID);

			if(index>=0 && index<EventDescs.Length)
				return clsAppGlobals.objUIText.GetText(objUIEventDesc, (ushort)index);
			return null;
		}
		//
		// brief 	Called after the user has completed the selection of a method and the parameters are ready to be set, when user selects a method to be assigned/runned.  
		//
		// param	Method	Selected method.
		//
		public void OnSetMethodParameter(EPControl.clsMethod Method)
		{
			
		}
		//
		// brief 	Get data assigned to the performer. 
		//
		// param	dataName	The name of the data.
		// Return	Value of the data.
		//
		public object getRunData(string dataName)
		{
			return null;
		}
		//
		// brief 	Set data to the performer.  
		//
		// param	dataName	The name of the data.
		// param	data		The value of the data.
		//
		public void setRunData(string dataName, object data)
		{
		}

		/// <summary>
		/// Design-time setup for a newly created viewer: it takes its instance name, is placed in a
		/// group, runs the load phases on any children, and is marked loaded.
		/// </summary>
		public void setDefault()
		{
			propDescs[ID_Name].objProperty.setProperty(InstanceName);

			setDefaultIndex();

			OnDeserializeItem();
			bLoaded = true;
		}
		//
		// brief 	Called by EasyPupil to let the designer prompt the user to set parameter for an action. 
		//
		// param	Method	The method object for the action.
		// param	objAct	The action to be assigned the parameter to.
		//
		public System.Windows.Forms.DialogResult SetActionParameters(EPControl.clsMethod Method, EPControl.clsAction objAct)
		{
			// Returns Retry without showing any UI.
			return  DialogResult.Retry;
		}
		//
		// brief 	Do something when rebind data.
		//
		public void OnRebindData()
		{
		}

		public short Version
		{
			get
			{
				return VERSION;
			}
		}
		//
		// brief 	Get the triggered event count for Performer object
		//
		// Return	Event count.
		//
		public int getEventCount()
		{
			// Only the head exposes events; members report zero.
			if(Index == 0)
				return eventCount;
			return 0;
		}
		//
		// brief 	Get the triggered event for Performer object by the event ID.  
		//
		// param	eventID	ID of the event.
		// Return	Event object.
		//
		public EPControl.IEvent getEventByID(int eventID)
		{
			// Every ID from the key base up is a per-key event, as in the name lookups.
			if(eventID>=emKeyPress.BaseEventID)
				return emKeyPress.GetKeyEvent((System.Windows.Forms.Keys)(eventID - emKeyPress.BaseEventID));
			
			int index = EventIDtoIndex(eventID);
			if(index>=0 && index<EPevents.Length)
				return EPevents[index];

			return null;
		}
		//
		// brief 	Get the method count for Performer object
		//
		// Return	Method count.
		//
		public int getMethodCount()
		{
			return MethodCount;
		}
		//
		// brief 	Execute the method for Performer
		//
		// param	Action	The action object that contain information about the method ID and parameters.
		// param	sender	The sender of the triggered event. If the method will be called from a triggered event, pass Sender to the method.
		// param	e		The event arguments. If the method will be called from a triggered event, pass E to the method.
		//
		public void DO(clsAction objAction, object sender, EPSTDEventArgs e)
		{
			// Dispatches on the action's method ID; IDs outside the known set do nothing.
			switch(objAction.nMethodID)
			{
				case IDM_SetProp:
				{
					//parameter 1: property
					clsPropPerformerProp pp=objAction.methodParams[0] as clsPropPerformerProp;

					clsPerformerProp objPropSel = objAction.methodParams[0].getValue() as clsPerformerProp;
					if(objPropSel!=null && pp!=null)
					{
						// Selection settings belong to the group, so they are set on the head, and
						// both the old and new current viewers are repainted.
						if(objPropSel.PropertyID==ID_CurIndex ||  objPropSel.PropertyID==ID_ForCur)
						{
							int nOld = CurrentIndex;
							TheFirst.setProperty(objPropSel.PropertyID, objPropSel.AdditionalID, objAction.methodParams[1].getCoreValue(objPropSel.AdditionalID));
							TheFirst.PaintSelection(nOld);
							TheFirst.PaintSelection(CurrentIndex);
							return;
						}
						// With ForCurrent set on the head, the property goes to the current member
						// instead of this viewer. An out-of-range current index does nothing.
						if(clsProperty.ToBool(TheFirst[ID_ForCur].objProperty.getCoreValue()))
						{
							if(TheFirst.records!=null)
							{
								int n = clsProperty.ToInt(TheFirst[ID_CurIndex].objProperty.getCoreValue());
								if(n>=0 && n<TheFirst.records.Length)
								{
									TheFirst.records[n].setProperty(objPropSel.PropertyID, objPropSel.AdditionalID, objAction.methodParams[1].getCoreValue(objPropSel.AdditionalID));
								}
							}
						}
						else
						{
							setProperty(objPropSel.PropertyID, objPropSel.AdditionalID, objAction.methodParams[1].getCoreValue(objPropSel.AdditionalID));
						}
					}
				}
					break;
				case IDM_NextPage:
					GotoNextPage();
					break;
				case IDM_PrevPage:
					GotoPrevPage();
					break;
				case IDM_FirstPage:
					GotoFirstPage();
					break;
				case IDM_LastPage:
					GotoLastPage();
					break;
				case IDM_AssignActs:
				{
					//Format:
					//Parameter 1: performer event		
					//Parameter 2: actions			
					//
					clsEventID e1 = objAction.methodParams[0].getCoreValue() as clsEventID;
					// Attaches a task loaded through the host callback to the chosen event.
					// Nothing happens when the event is not found or no loader callback is set.
					if(e1 != null)
					{
						clsPerformerActions v = objAction.methodParams[1].getCoreValue() as clsPerformerActions;
						if(v != null)
						{
							EPControl.IEvent ev = this.getEventByID(e1.EventID);
							if(ev != null && EPControl.clsAppGlobals.OnLoadEventHandler!=null)
							{
								clsTask t = EPControl.clsAppGlobals.OnLoadEventHandler(!v.bIsTask , v.ActionID);
								ev.getBaseEvent().setTask(t);
							}
						}
					}
				}
					break;
				case IDM_Next:
				{
					// The current slot is read from the head, because the selection belongs to the
					// group.
					int nIndex = clsProperty.ToInt(TheFirst.GetDescObject(ID_CurIndex).objProperty.getCoreValue());//current selection (belongs to the first), 0 is the first
					int nIndex2 = nIndex+1; //target selection
					
					// Stepping past the last slot moves to the next page with the first slot
					// selected. GotoNextPage repaints both the old slot and the first one.
					if(nIndex2>=nRecPerPage)
					{
						if(CurrentPage<LastPage)
						{
							GotoNextPage();
						}
					}
					else if(TheFirst.HasData(nIndex2))
					{
						// The target must hold a row, so on a partly filled last page the
						// selection stops at the last filled viewer. For example, with 10 rows at
						// 4 per page, page 2 holds rows 8 and 9, so Next from slot 1 does nothing.
						TheFirst.GetDescObject(ID_CurIndex).objProperty.setProperty(nIndex2);
						TheFirst.PaintSelection(nIndex);
						TheFirst.PaintSelection(nIndex2);
					}
				}
					break;
				case IDM_Prev:
				{
					// Previous moves the selection back one viewer. From slot 0 it shows the
					// previous page and selects that page's last viewer.
					int nIndex = clsProperty.ToInt(TheFirst.GetDescObject(ID_CurIndex).objProperty.getCoreValue());
					int nIndex2 = nIndex-1;
					
					if(nIndex2<0)
					{
						if(CurrentPage>0)
						{
							GotoPrevPage();
							DataBind t = TheFirst.GetDataBind();
							DataSet ds = t.DataSource;
							if(ds!=null&& ds.Tables.Count>0)
							{
								// The last slot of the page, capped by the table's row count. For
								// example, 4 per page with 10 rows gives slot 3; the cap matters
								// only when the whole table has fewer rows than a page.
								nIndex2 = nRecPerPage-1;
								if(nIndex2>=ds.Tables[0].Rows.Count)
								{
									nIndex2 = ds.Tables[0].Rows.Count-1;
								}

								TheFirst.GetDescObject(ID_CurIndex).objProperty.setProperty(nIndex2);
								// GotoPrevPage already set the selection to slot 0, so slot 0 is
								// repainted to clear it.
								TheFirst.PaintSelection(0);
								TheFirst.PaintSelection(nIndex2);
							}
						}
					}
					else
					{
						TheFirst.GetDescObject(ID_CurIndex).objProperty.setProperty(nIndex2);
						TheFirst.PaintSelection(nIndex);
						TheFirst.PaintSelection(nIndex2);
					}
				}
					break;
				case IDM_Search:
				{
					// Finds a row through the head's binding, starting from the selected row, then
					// shows the page that holds it and selects its slot. A negative result leaves
					// everything unchanged.
					DataBind t = TheFirst.GetDataBind();
					if(t!=null)
					{
						EPField f = objAction.methodParams[0].getValue() as EPField;

						if(f!=null)
						{
							//search field and value
							object v = objAction.methodParams[1].getCoreValue();
							if(v!=null)
							{
								enumLogicType lt = PropLogicType.ToLogicType(objAction.methodParams[2].getCoreValue());
								bool bCase = true;
								if(objAction.methodParams.Length>3)
								{
									bCase = clsProperty.ToBool(objAction.methodParams[3].getCoreValue());
								}
								int nIndex = CurrentIndex;
								// Absolute row of the current selection. For example, slot 2 on
								// page 3 with 4 per page is row 14.
								int nSelected = nIndex + CurrentPage*nRecPerPage;
								int nFound = t.Search(f.Name, v, lt, nSelected, bCase);
								if(nFound>=0)
								{
									// Splits the found row into page and slot. For example, row 13
									// with 4 per page gives page 3, slot 1.
									CurrentPage = Math.DivRem(nFound, nRecPerPage, out nSelected);

									if(records !=null)
									{
										for(int i=0; i<records.Length; i++)
										{
											records[i].CurrentPage = CurrentPage;
											records[i].distributeData();
										}

										TheFirst.GetDescObject(ID_CurIndex).objProperty.setProperty(nSelected);
										TheFirst.PaintSelection(nIndex);
										TheFirst.PaintSelection(nSelected);
										if(CurrentPage==LastPage)
										{
											TheFirst.FireOnLastPage();
										}
									}
								}
							}
						}
					}
				}
					break;
				case IDM_BringUp:
					BringToFront();
					break;
			}
		}//

		public string StaticParentCategory
		{
			get
			{
				return "";
			}
		}

		//
		// return	Catalog ID
		//
		public int ID
		{
			get
			{
				return nID;
			}
			set
			{
				nID = value;
			}
		}
		//
		// return		The category this Performer belongs to. 
		//
		public string StaticCategory
		{
			get
			{
				return EPControl.clsAppGlobals.objUIText.GetText(EPControl.ep.objCtrlTypes, (ushort)ep.CONTROLCATEGORY.Performer);
			}
		}
		//
		// return	Performer type name
		//
		public string StaticTypeName
		{
			get
			{
				return clsAppGlobals.objUIText.GetText(objUIType, (ushort)IDUIType.TypeName);
			}
			set
			{
				TYPENAME = value;
			}
		}
		//
		// return	The icon to be used to show the Performer when the program runs in Design Mode.
		//
		public System.Drawing.Image ImageIcon
		{
			set
			{
				instImg = value;
			}
			get
			{
				if(instImg != null)
					return instImg;
				return DefImg;
			}
		}
		//
		// return	Performer description
		//
		public string StaticDescription
		{
			get
			{
				return clsAppGlobals.objUIText.GetText(objUIType, (ushort)IDUIType.TypeDesc);
			}
			set
			{
				sDesc = value;
			}
		}
		//
		// return	Instance name of the Performer
		//
		public string InstanceName
		{
			// A null name reads as an empty string. Setting the name marks the viewer changed,
			// though Changed records that only in run mode.
			get
			{
				object o = propDescs[ID_Name].objProperty.getCoreValue();
				if(o==null)
					return "";
				else
					return o.ToString();
			}
			set
			{
				propDescs[ID_Name].objProperty.setProperty(value);
				Changed = true;
			}
		}
		#endregion //new

		#region "Property"
		//
		// brief 	Get the property object.
		//
		// param	index	Property index
		// Return	Property object
		//
		public clsPropertyDesc GetDescObject(int index)
		{
			// Unlike the indexer, returns the stored description without refreshing any value from
			// the control.
			if(propDescs!=null && index>=0 && index<propDescs.Length)
				return propDescs[index];
			return null;
		}
		//
		// brief 	Set the property to the the Performer
		//
		// param	index	Property index
		// param	key
		// param	oValue New value of the property
		//
		public void setProperty(int index, object key, object oValue)
		{
			// Multi-valued properties are set by key. OnPropertyChange runs only when the property
			// object reports that it accepted the value.
			if(index>=0 && index<propDescs.Length)
			{
				bool b=false;
				
				if(propDescs[index].objProperty.IsMultipleValued())
				{
					b = propDescs[index].objProperty.setProperty(key, oValue);
				}
				else
				{
					b = propDescs[index].objProperty.setProperty(oValue);
				}
				if(b)
				{
					bool tmp=false;
					this.OnPropertyChange(index, oValue, ref tmp);
				}
			}
		}	
		//
		// brief 	Get the property count.
		//
		// Return	Property count
		//
		public int Count
		{
			get
			{
				return PropertyCount;
			}
		}
		//
		// brief 	Get the property value.
		//
		// param	index	Property index.
		// param	key		
		// Return	Property value.
		//
		public object getProperty(int index, object key)
		{
			// Reads through the indexer, so position, size, count and the group selection are
			// refreshed before the value is returned.
			EPControl.clsPropertyDesc pd = this[index];
			if(pd!=null)
			{
				if(pd.objProperty.IsMultipleValued())
				{
					return pd.objProperty.getCoreValue(key);
				}
				else
				{
					return pd.objProperty.getCoreValue();
				}
			}
			return null;
		}
		//
		// brief 	Called by EasyPupil when a property is changed. It is not called when the performer is running in Run Mode.
		//
		// param	nIndex	Property index.
		// param	rawData	New value.
		// param	bReload	The program notifies EasyPupil to reload data after the designer returns true.
		//
		public void OnPropertyChange(int index, object rawData, ref bool bReload)
		{
			// Applies the stored value of one property to the control. The value comes from
			// propDescs, not from rawData, and a null stored value skips the property. Exceptions
			// from any case are reported to the host instead of thrown. In design mode every
			// handled change marks the viewer dirty.
			if(index>=0 && index < PropertyCount)
			{
				try
				{
					object o = propDescs[index].objProperty.getCoreValue();
					if(o!=null)
					{

						switch (index)
						{
							case ID_Left:
								if(o!=null)
									Left = clsProperty.ToInt(o);
								break;
							case ID_Top:
								if(o!=null)
									Top = clsProperty.ToInt(o);
								break;
							case ID_Width:
								if(o!=null)
								{
									int nsize = clsProperty.ToInt(o);
									if(nsize>0)
										Width = nsize;
								}
								break;
							case ID_Height:
								if(o!=null)
								{
									int nsize = clsProperty.ToInt(o);
									if(nsize>0)
										Height = nsize;
								}
								break;
							// Visibility is applied only in run mode; in design mode this handler
							// leaves the control's own visibility unchanged. A transparent viewer
							// stays hidden even when Visible is true, because its children are
							// drawn on the parent.
							case ID_Visible:
								if(clsAppGlobals.RunMode)
								{
									if(clsProperty.ToBool(o))
									{
										if(IsTransParent)
										{
											Visible = false;
										}
										else
										{
											Visible = true;
										}

										if(bLoaded && !bCtrlSerialized)
										{
											bCtrlSerialized = true;
										}
									}
									else
									{
										Visible = false;
									}
								}
								break;
							case ID_Enabled:
								if(clsAppGlobals.RunMode && o!=null)
								{
									Enabled = clsProperty.ToBool(o);
								}
								break;
							case ID_TabOrder:
								if(o!=null)
								{
									TabIndex = clsProperty.ToInt(o);
								}
								break;							
							case ID_Cursor:
								if(o!=null && clsAppGlobals.RunMode)
								{
									Cursor = clsPropCursor.ToEPCursor(o).cur;
								}
								break;

							case ID_BKcolor:
								BackColor = (Color)propDescs[ID_BKcolor].objProperty.getValue();
								break;
							// Transparency hides the viewer in run mode, and turning it off
							// restores the stored Visible value.
							case ID_BKtrans:
								if(clsAppGlobals.RunMode)
								{
									if(clsProperty.ToBool(o))
									{
										Visible = false;
									}
									else
									{
										Visible = clsProperty.ToBool(propDescs[ID_Visible].objProperty.getCoreValue());
									}
								}
								break;
							case ID_GroupID:
								// Regrouping runs only when the value differs from the last one
								// handled. A value equal to this viewer's own ID means starting a
								// new group; any other ID names the head to join.
								if(nCurGroupID!=GroupID)//if changed
								{
									nCurGroupID = GroupID;
									if(nCurGroupID == nID)
									{
										//create new cluster
										DataViewer oldFirst = TheFirst;
										// The head owns its child layout, while the copies it
										// previously cloned from another group are dropped. The
										// old head then rescans the form, so the group that the
										// viewer left drops it.
										Controls.Clear();
										records = new DataViewer[1];
										records[0] = this;
										TheFirst = this;
										controls = null;
										// Index 0 makes this viewer a head for IsContainer,
										// getEventCount, paging and serialization.
										Index = 0;

										oldFirst.findAllRecords();
									}
									else
									{
										//join an existing cluster
										DataViewer oldFirst = TheFirst;
										EPControl.EPForm form = findForm();
										// Assumes the chosen group ID belongs to a DataViewer on
										// the same form. The cast throws otherwise, and the catch
										// below reports the exception.
										TheFirst = (DataViewer)form.FindComponentByID(nCurGroupID);
										// Joining appends this viewer to the new head's records
										// and clones that head's layout into it.
										TheFirst.AddNewItem(this);
										MakeItem();
										oldFirst.findAllRecords();
									}
								}
								break;
							case ID_AllowDrop:
								// The AllowDrop property governs drops only in run mode; in design
								// mode drops are always accepted.
								if(clsAppGlobals.RunMode)
									AllowDrop = clsProperty.ToBool(propDescs[ID_AllowDrop].objProperty.getValue());
								else
									AllowDrop = true;
								break;
							// Copies the accepted drop types into the DropData description.
							case ID_DropTypes:
									((PropDropDataDesc)propDescs[ID_DropData]).dataTypes = PropDropTypes.ToDropTypes(propDescs[index].objProperty.getCoreValue());
								break;
							case ID_ZOrder:
								// After loading, the form re-sorts its controls by z-order.
								ZOrder = clsProperty.ToInt(propDescs[ID_ZOrder].objProperty.getCoreValue());
								if(bLoaded)
								{
									EPControl.EPForm frm = FindForm() as EPControl.EPForm;
									if(frm!=null && !frm.IsDisposed)
									{
										frm.SetZOrders();
									}
								}
								break;
						}
						if(!EPControl.clsAppGlobals.RunMode)
						{
							bDirty = true;
						}
					}
				}
				catch(Exception ex)
				{
					EPControl.clsAppGlobals.NotifyException(this, ex);
				}
			}
		}

		/// <summary>
		/// Reads the localized table, not PROPNames, which only supplies the defaults.
		/// </summary>
		public string GetPropertyName(int index)
		{
			if(index>=0 && index<PROPNames.Length)
				return clsAppGlobals.objUIText.GetText(objUIProperty, (ushort)index);
			return "";
		}

		public string GetPropertyDesc(int index)
		{
			if(index>=0 && index<PROPDescs.Length)
				return clsAppGlobals.objUIText.GetText(objUIPropertyDesc, (ushort)index);
			return "";
		}

		/// <summary>
		/// The setter takes effect only in run mode; in design mode OnPropertyChange sets bDirty.
		/// </summary>
		public bool Changed
		{
			get
			{
				return bDirty;
			}
			set
			{
				if(clsAppGlobals.RunMode)
				{
					bDirty = value;
				}
			}
		}

		/// <summary>
		/// Creates the description for each property ID along with its default. Index, Count and
		/// CurrentIndex are read-only for users because the group maintains them, and GroupID uses
		/// a dynamic number list that buildSelection fills.
		/// </summary>
		private void initPropertyTypes()
		{
			propDescs[ID_Name] = new EPControl.clsPropertyDesc(ID_Name, false, "Table0");
			propDescs[ID_Name].bRuntimeReadOnly = true;
			propDescs[ID_Name].nAttributes = (short)EPControl.PropertyAttributes.Readable;

			propDescs[ID_Left] = new EPControl.clsPropertyDesc(ID_Left, true, 0);

			propDescs[ID_Top] = new EPControl.clsPropertyDesc(ID_Top, true, 0);

			propDescs[ID_Width] = new EPControl.clsPropertyDesc(ID_Width, true, 100);

			propDescs[ID_Height] = new EPControl.clsPropertyDesc(ID_Height, true, 100);

			propDescs[ID_Visible] = new EPControl.clsPropBoolDesc(ID_Visible, true, true);

			propDescs[ID_Enabled] = new EPControl.clsPropBoolDesc(ID_Enabled, true, true);

			propDescs[ID_Cursor] = new EPControl.clsPropCursorDesc(ID_Cursor, true, new EPCursor());

			propDescs[ID_TabOrder] = new EPControl.clsPropertyDesc(ID_TabOrder, true, 0);

			propDescs[ID_BKcolor] = new EPControl.clsEPcolorDesc(ID_BKcolor, true, Color.White);

			propDescs[ID_BKtrans] = new EPControl.clsPropBoolDesc(ID_BKtrans, false, false);

			propDescs[ID_GroupID] = new PropDynamicNumberDesc(ID_GroupID, false, false);

			propDescs[ID_Count] = new EPControl.clsPropertyDesc(ID_Count, false, 0);
			propDescs[ID_Count].bReadOnly = true;

			propDescs[ID_Index] = new EPControl.clsPropertyDesc(ID_Index, false, 0);
			propDescs[ID_Index].bReadOnly = true;

			propDescs[ID_DataBind] = new PropTableBindDesc(ID_DataBind, false, null);

			propDescs[ID_AllowDrop] = new clsPropBoolDesc(ID_AllowDrop, false, false);
			propDescs[ID_DropTypes] = new PropDropTypesDesc(ID_DropTypes, false, null);
			propDescs[ID_DropData] = new PropDropDataDesc(ID_DropData, false, null);
			propDescs[ID_DropData].bRuntimeReadOnly = true;
			propDescs[ID_DropData].bReadOnly = true;
			propDescs[ID_AllowDrag] = new clsPropBoolDesc(ID_AllowDrag, false, false);
			propDescs[ID_DragCursor] = new clsPropFileDesc(ID_DragCursor, false, "");
			((clsPropFileDesc)propDescs[ID_DragCursor]).sTitle = "Select drag cursor";
			((clsPropFileDesc)propDescs[ID_DragCursor]).sFilter = "Cursor|*.cur";

			propDescs[ID_NoDropCurs] = new clsPropFileDesc(ID_NoDropCurs, false, "");
			((clsPropFileDesc)propDescs[ID_NoDropCurs]).sTitle = "Select no-drop cursor";
			((clsPropFileDesc)propDescs[ID_NoDropCurs]).sFilter = "Cursor|*.cur";
	
			propDescs[ID_ForCur] = new clsPropBoolDesc(ID_ForCur, false, false);
			propDescs[ID_CurIndex] = new clsPropertyDesc(ID_CurIndex, false, 0);
			propDescs[ID_CurIndex].bReadOnly = true;
			propDescs[ID_CurBoxWidth] = new clsPropertyDesc(ID_CurBoxWidth, false, 1);
			propDescs[ID_CurBoxColor] = new clsEPcolorDesc(ID_CurBoxColor, false, Color.Blue);
			propDescs[ID_CurUseBK] = new clsPropBoolDesc(ID_CurUseBK, false, false);
			propDescs[ID_CurBKColor] = new clsEPcolorDesc(ID_CurBKColor, false, Color.Blue);

			propDescs[ID_ZOrder] = new clsPropertyDesc(ID_ZOrder, false, 0);

			clsProperty.AssignOwner(this);
		}

		#endregion

		#region "Serialization"
		/// <summary>
		/// A head saves its full state through the performer serializer and clears bRecordsBuilt so
		/// the members are cloned again afterwards. A member saves only its index, version,
		/// identity, position, group and basic flags, because its children are rebuilt from the
		/// head.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(Index == 0)
			{
				info.AddValue("Index", Index);
				clsPerformerSerializer ser = new clsPerformerSerializer(this);
				ser.Save(info, context);
				bRecordsBuilt = false;
			}
			else
			{
				info.AddValue("Index", Index);
				info.AddValue("VER", VERSION);
				info.AddValue("ID", nID);
				info.AddValue("Name", InstanceName);
				info.AddValue("Left", Left);
				info.AddValue("Top", Top);
				info.AddValue("Group", GroupID);
				info.AddValue("Visible", clsProperty.ToBool(propDescs[ID_Visible].objProperty.getCoreValue()));
				info.AddValue("Enable", clsProperty.ToBool(propDescs[ID_Enabled].objProperty.getCoreValue()));
				info.AddValue("TabOrder", clsProperty.ToInt(propDescs[ID_TabOrder].objProperty.getCoreValue()));
				info.AddValue("zorder", clsProperty.ToInt(propDescs[ID_ZOrder].objProperty.getCoreValue()));
			}
		}

		/// <summary>
		/// Reads Index first to pick the format that GetObjectData wrote. A head reloads its
		/// properties, becomes its own group with a one-entry records array, and locks GroupID. A
		/// member with a matching version restores its position and group, and applies visibility
		/// and enabled state to the control only in run mode. If a later entry is missing, the
		/// catch keeps the defaults from that point on, and any other version keeps all defaults.
		/// </summary>
		protected DataViewer(SerializationInfo info, StreamingContext context)
		{
			Init();
			Index = info.GetInt32("Index");
			if(Index == 0)
			{
				propDescs[ID_GroupID].bReadOnly = true;
				clsPerformerSerializer ser = new clsPerformerSerializer(this);
				ser.Load(info, context);
				GroupID = nID;
				TheFirst = this;
				records = new DataViewer[1];
				records[0] = this;
			}
			else
			{
				short ver = info.GetInt16("VER");
				if(ver == VERSION)
				{
					nID = info.GetInt32("ID");
					InstanceName = info.GetString("Name");
					int x = info.GetInt32("Left");
					int y = info.GetInt32("Top");
					propDescs[ID_Left].objProperty.setProperty(x);
					propDescs[ID_Top].objProperty.setProperty(y);
					Left = x;
					Top = y;
					GroupID = info.GetInt32("Group");
					try
					{
						bool b = info.GetBoolean("Visible");
						propDescs[ID_Visible].objProperty.setProperty(b);
						if(clsAppGlobals.RunMode)
						{
							Visible = b;
						}
						b = info.GetBoolean("Enable");
						propDescs[ID_Enabled].objProperty.setProperty(b);
						if(clsAppGlobals.RunMode)
						{
							Enabled = b;
						}
						x = info.GetInt32("TabOrder");
						propDescs[ID_TabOrder].objProperty.setProperty(x);
						TabIndex = x;
						propDescs[ID_ZOrder].objProperty.setProperty(info.GetInt32("zorder"));
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Creates a fresh viewer and copies each property object with Clone2. Child controls,
		/// group membership and the component ID are not copied.
		/// </summary>
		public object Clone()
		{
			DataViewer obj = new DataViewer();
			int n = Count;
			for(int i=0; i<n; i++)
			{
				obj.GetDescObject(i).objProperty = GetDescObject(i).objProperty.Clone2();
			}
			return obj;
		}
		#endregion

		#region "Initialize design time UI text"	
		/// <summary>
		/// Builds the shared localized text tables from the default name arrays, so
		/// initMethodEventNames and initPropertyNames must run first.
		/// </summary>
		private static void InitUIRes()
		{
			objUIType = new clsUIMessages((ushort)2, CatID, TYPENAME, (ushort)0, TYPENAME);
			objUIType.SetDefault((ushort)IDUIType.TypeName, TYPENAME);
			objUIType.SetDefault((ushort)IDUIType.TypeDesc, sDesc);


				objUIProperty = new clsUIMessages((ushort)PropertyCount,CatID,TYPENAME,(ushort)100,"Properties");
				objUIPropertyDesc = new clsUIMessages((ushort)PropertyCount,CatID,TYPENAME,(ushort)300,"Property descriptions");
				for(ushort i=0;i<PropertyCount;i++){
					objUIProperty.SetDefault(i, PROPNames[i]);
					objUIPropertyDesc.SetDefault(i, PROPDescs[i]);
				}

			objUIEvent = new clsUIMessages((ushort)eventCount, CatID, TYPENAME, (ushort)600, "Events");
			objUIEventDesc = new clsUIMessages((ushort)eventCount, CatID, TYPENAME, (ushort)800, "Event descriptions");
			for(ushort i=0; i<eventCount; i++)
			{
				objUIEvent.SetDefault(i, EventNames[i]);
				objUIEventDesc.SetDefault(i, EventDescs[i]);
			}
			objUIMethod = new clsUIMessages((ushort)MethodCount, CatID, TYPENAME, (ushort)1000, "Method");
			objUIMethodDesc = new clsUIMessages((ushort)MethodCount, CatID, TYPENAME, (ushort)1200, "Method descriptions");
			for(ushort i=0; i<MethodCount; i++)
			{
				objUIMethod.SetDefault(i, objMethods[i].MethodName);
				objUIMethodDesc.SetDefault(i, objMethods[i].MethodDesc);
			}
		}

		/// <summary>
		/// Gives the host the seven shared text tables.
		/// </summary>
		public IUIText[] GetUITexts()
		{
			IUIText[] v = new IUIText[7];
			v[0] = objUIType;
			v[1] = objUIProperty;
			v[2] = objUIPropertyDesc;
			v[3] = objUIEvent;
			v[4] = objUIEventDesc;
			v[5] = objUIMethod;
			v[6] = objUIMethodDesc;
			return v;
		}
		#endregion //new

		public void ResetDeserialize()
		{
			bDeserialized = false;
		}

		/// <summary>
		/// First load phase: a head gathers its group here, while on members findAllRecords does
		/// nothing.
		/// </summary>
		public void OnDeserializeFirst0()
		{
			findAllRecords();
		}

		/// <summary>
		/// Second load phase, which runs once per reset. It passes the phase on to the children,
		/// fixes a member's position and size, and in run mode lifts the children of a transparent
		/// viewer and binds each viewer to its row.
		/// </summary>
		public void OnDeserialize2()
		{		
			if(!bDeserialized)
			{
				bDeserialized = true;

				EPControl.IDeserialize2 f;
				for(int i=0; i<Controls.Count; i++)
				{
					f = Controls[i] as EPControl.IDeserialize2;
					if(f!=null)
						f.OnDeserialize2();
					else
					{
						EPControl.EPForm.onDeserialControls2(Controls[i]);
					}
				}


				if(IsTransParent && EPControl.clsAppGlobals.RunMode)
				{
					EPForm frm = FindForm() as EPForm;
					if(frm!=null)
					{
						// A transparent viewer is hidden, so its selection highlight is drawn
						// during the form's background paint.
						frm.OnPaintBackGround += new PaintEventHandler(f_Paint);
					}
				}
				if(Index!=0)
				{
					// A member takes its position from its own stored properties and its size from
					// the head.
					Location = new Point(clsProperty.ToInt(propDescs[ID_Left].objProperty.getCoreValue()), clsProperty.ToInt(propDescs[ID_Top].objProperty.getCoreValue()));
					propDescs[ID_Width].objProperty.setProperty(TheFirst.Width);
					propDescs[ID_Height].objProperty.setProperty(TheFirst.Height);
					Size = new Size(TheFirst.Width, TheFirst.Height);
				}
				if(EPControl.clsAppGlobals.RunMode)
				{
					MakeTransparent();
					MakeTableBind();
				}
				bLoaded = true;
			}
		}

		/// <summary>
		/// Only the head accepts designed children; members hold clones.
		/// </summary>
		public bool IsContainer
		{
			get
			{
				return Index == 0;
			}
		}

		public bool IsGroup
		{
			get
			{
				return true;
			}
		}

		bool EPControl.IEPUIDesigner.CanDropInPerformer
		{
			get
			{
				return true;
			}
		}

		public void OnAddItem(EPControl.IPerformer item)
		{
			if(Index == 0)
			{
				AddItem(item);
			}
		}

		/// <summary>
		/// A null item means the whole group is cleared down to the head; otherwise the layout
		/// changed and the members are cloned again.
		/// </summary>
		public void OnItemDeleted(EPControl.IPerformer item)
		{
			if(Index == 0)
			{
				if(item == null)//clear all items except the first(index==0)
				{
					ClearItems();
				}
				else
				{
					TheFirst.bRecordsBuilt = false;
					rebuildRecords();
				}
			}
		}

		/// <summary>
		/// A deleted head first deletes its members. A deleted member is removed from the head's
		/// records, and every member after it moves down by one. For example, deleting index 2 of 4
		/// leaves 0, 1 and the old 3 renumbered to 2.
		/// </summary>
		public void BeforeDeleted()
		{
			if(Index == 0)
			{
				ClearItems();
			}
			else
			{
				if(TheFirst != null && TheFirst.records !=null && TheFirst.records.Length>0)
				{
					DataViewer[] dv = new DataViewer[TheFirst.records.Length-1];
					int j = this.Index;
					for(int i=0; i<TheFirst.records.Length; i++)
					{
						if(TheFirst.records[i].Index<Index)
						{
							dv[i] = TheFirst.records[i];
						}
						if(TheFirst.records[i].Index>Index)
						{
							dv[j] = TheFirst.records[i];
							dv[j].Index = j;
							j++;
						}
					}
					TheFirst.records = dv;
				}
			}
		}

		/// <summary>
		/// A null item means this viewer itself was resized, so the head copies its size to the
		/// other members; otherwise a child of the head was resized and its clones follow.
		/// </summary>
		public void OnResized(EPControl.IPerformer item)
		{
			if(item == null)
			{
				TheFirst.dvSizeChanged(this);
			}
			else
			{
				if(Index == 0)
				{
					moveSizeItem(item);
				}
			}
		}
		
		public void OnMoved(EPControl.IPerformer item)
		{
			if(Index==0 && item!=null)
			{
				moveSizeItem(item);
			}
		}

		/// <summary>
		/// A change to the viewer itself is copied to every member through the head, except
		/// GroupID, which each viewer keeps. A change to a child of the head is mirrored into the
		/// clones.
		/// </summary>
		public void OnPropertyChanged(EPControl.IPerformer item, int index, object v)
		{
			if(item==null)
			{
				if(index!=ID_GroupID)
				{
					TheFirst.propertyChanged(index, v);
				}
			}
			else if(Index == 0)
			{
				ItempropertyChanged(item, index, v);
			}
		}

		/// <summary>
		/// The snapshot taken by MakeTransparent; null until run-mode setup has run.
		/// </summary>
		public System.Windows.Forms.Control[] SubItems
		{
			get
			{
				return controls;
			}
		}

		#region "Drawing"
		protected clsDrawingList lstDrawingControls = null;
		
		/// <summary>
		/// A drawing with a negative action ID gets a fresh ID from the list before it is stored.
		/// </summary>
		public void AddControlDrawing( clsDrawing obj )
		{
			if( lstDrawingControls == null )
				lstDrawingControls = new clsDrawingList();
			
			if( obj.nActID < 0 )
				obj.nActID = lstDrawingControls.GetNewDrawingID();
			lstDrawingControls.AddDrawing( obj );
			Invalidate();
		}

		public void DelControlDrawing( int id )
		{
			if(lstDrawingControls != null)
			{
				lstDrawingControls.DeleteDrawingByID(id);
				Invalidate();
			}
		}
		#endregion


		/// <summary>
		/// The group member at the head's current index, or null when that index is out of range.
		/// </summary>
		public EPControl.IEPUIDesigner CurrentItem
		{
			get
			{
				if(records!=null)
				{
					int index = CurrentIndex;
					if(index>=0 && index<records.Length)
					{
						return records[index];
					}
				}
				return null;
			}
		}

		#region copy event handlers
		/// <summary>
		/// Copies the tasks and multi-event handlers from the head's child with the same ID onto a
		/// clone, so the clone responds like the original. Events are matched by index up to the
		/// clone's event count.
		/// </summary>
		private void copyEventHandler(EPControl.IPerformer p)//copy from index=0's controls and their sub-controls
		{
			//get count of events of this object
			int ne = p.getEventCount();
			EPControl.IPerformer ip;
			EPControl.IEvent e1=null;
			EPControl.IEvent e1_1;
			EPControl.clsMultiEvent e2=null;
			EPControl.clsMultiEvent e2_1;
			ip = TheFirst.findItem(p.ID);
			for(int i = 0; i<ne; i++)
			{
				e1 = ip.getEventByIndex(i);
				e1_1 = p.getEventByIndex(i);

				e1_1.getBaseEvent().setTask(e1.getBaseEvent().getTask());
			
				e2 = e1 as EPControl.clsMultiEvent;
				if(e2 != null)
				{
					e2_1 = e1_1 as EPControl.clsMultiEvent;
					EPControl.clsAppGlobals.CloneEventHandlers(e2, e2_1);
				}
			}
		}

		/// <summary>
		/// Walks every descendant of ctrl and copies handlers for each performer found.
		/// </summary>
		private void copyEventHandler(System.Windows.Forms.Control ctrl)
		{
			EPControl.IPerformer p;
			for(int i=0; i<ctrl.Controls.Count; i++)
			{
				p = ctrl.Controls[i] as EPControl.IPerformer;
				if(p!=null)
				{
					copyEventHandler(p);
				}

				copyEventHandler(ctrl.Controls[i]);
			}
		}

		//copy event handlers from the versions of this DataViewer group
		public void OnLoadEvents()
		{
			// Only members copy handlers; the head's children are the source.
			if(Index>0)
			{
				EPControl.IPerformer p;
				for(int i=0; i<Controls.Count; i++)
				{
					p = Controls[i] as EPControl.IPerformer;
					if(p!=null)
					{
						copyEventHandler(p);
					}
					copyEventHandler(Controls[i]);
				}
			}
		}
		#endregion

		/// <summary>
		/// When the custom cursors loaded, shows the drag cursor while a move is allowed and the
		/// no-drop cursor otherwise.
		/// </summary>
		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			if(UseCustomCursor)
			{
				e.UseDefaultCursors = false;

				if((e.Effect & DragDropEffects.Move) == DragDropEffects.Move)
				{
					Cursor.Current = MyNormalCursor;
				}
				else
				{
					Cursor.Current = MyNoDropCursor;
				}
			}
		}

		//
		Rectangle dragBoxFromMouseDown = Rectangle.Empty;
		private Point screenOffset;
		Cursor MyNoDropCursor = null;
		Cursor MyNormalCursor = null;
		/// <summary>
		/// Cleared when either cursor file fails to load, so OnGiveFeedback keeps the default
		/// cursors for that drag.
		/// </summary>
		bool UseCustomCursor = true;

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// In run mode with AllowDrag set, moving with the left button outside the drag box
			// starts a drag of this viewer in the "performer" format. The finally block starts the
			// drag even when the cursors fail to load. DropMe fires when the target accepted the
			// drop, and the cursors are disposed afterwards.
			if(EPControl.clsAppGlobals.RunMode && EPControl.clsProperty.ToBool(propDescs[ID_AllowDrag].objProperty.getCoreValue()))
			{
				if((e.Button & System.Windows.Forms.MouseButtons.Left) == MouseButtons.Left && dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
				{
					try
					{

						try
						{
							MyNormalCursor = new Cursor(EPControl.clsProperty.ToString(this.propDescs[ID_DragCursor].objProperty.getCoreValue()));
							MyNoDropCursor = new Cursor(EPControl.clsProperty.ToString(this.propDescs[ID_NoDropCurs].objProperty.getCoreValue()));
							UseCustomCursor = true;
						}
						catch
						{
							UseCustomCursor = false;
						}
					}
					finally
					{
						this.screenOffset = SystemInformation.WorkingArea.Location;

						// proceed with drag and drop, passing in the list item                    
						DataObject d = new DataObject();
						d.SetData("performer", this);

						DragDropEffects dde1 = this.DoDragDrop(d, DragDropEffects.All);

						if(dde1 != DragDropEffects.None)
						{
							//drop somewhere successfully
							eDropMe.epHandler(this, new EventArgs());
						}

						if(MyNormalCursor != null)
							MyNormalCursor.Dispose();
						if(MyNoDropCursor != null)
							MyNoDropCursor.Dispose();
					}
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// The drag starts once the pointer leaves a drag-sized box around where it went down.
			Size dragSize = SystemInformation.DragSize;
			dragBoxFromMouseDown = new Rectangle(new Point(e.X - dragSize.Width/2, e.Y - dragSize.Height/2), dragSize);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			// Clearing the box keeps a later move from starting a drag without a new press.
			dragBoxFromMouseDown = Rectangle.Empty;
		}

		/// <summary>
		/// Matches the dragged formats against DropTypes. For a file drop, the paths go into
		/// DropData, and the first accepted type that has a matching existing file or directory
		/// wins; an unmatched file drop returns false without checking other formats. A dragged
		/// performer matches DropPerformer. When drop is true, the matched type is recorded and
		/// DragDrop fires.
		/// </summary>
		protected bool GotDragData(System.Windows.Forms.DragEventArgs e, bool drop)
		{
			DropTypes dt = PropDropTypes.ToDropTypes(propDescs[ID_DropTypes].objProperty.getCoreValue());
			if(dt.Count>0)
			{
				string[] df = e.Data.GetFormats();
				if(df!=null)
				{
					object data;
					for(int i=0; i<df.Length; i++)
					{
						if(df[i] =="FileDrop")
						{
							string[] files;
							bool bFile=false;
							bool bDir=false;

							data = e.Data.GetData(df[i]);
							//
							DropData d=new DropData();
							d.dropType = new DropType();
							d.data = data;
							propDescs[ID_DropData].objProperty.setProperty(d);
							//
							if(data!=null)
							{
								files = data as string[];
								if(files!=null && files.Length>0)
								{
									for(int j=0; j<files.Length; j++)
									{
										if(!bFile && System.IO.File.Exists(files[j]))
											bFile = true;
										if(!bDir && System.IO.Directory.Exists(files[j]))
											bDir = true;
									}
								}
							}

							for(int j=0; j<dt.Count; j++)
							{
								if(dt[j]==enumDroptype.DropFiles)
								{
									if(bFile)
									{
										if(drop)
										{
											d.dropType.droptype = enumDroptype.DropFiles;
											eDragDrop.epHandler(this, new EventArgs());
										}
										return true;
									}
								}
								if (dt[j] == enumDroptype.DropDirectories)
								{
									if(bDir)
									{
										if(drop)
										{
											d.dropType.droptype = enumDroptype.DropDirectories;
											eDragDrop.epHandler(this, new EventArgs());
										}
										return true;
									}
								}
								if(dt[j] == enumDroptype.DropFileNames)
								{
									if(bFile)
									{
										if(drop)
										{
											d.dropType.droptype = enumDroptype.DropFileNames;
											eDragDrop.epHandler(this, new EventArgs());
										}
										return true;
									}
								}
								if(dt[j] == enumDroptype.DropDirNames)
								{
									if(bDir)
									{
										if(drop)
										{
											d.dropType.droptype = enumDroptype.DropDirNames;
											eDragDrop.epHandler(this, new EventArgs());
										}										
										return true;
									}
								}
							}
							return false;
						}

						if(df[i]=="performer")
						{
							EPControl.IPerformer p = e.Data.GetData(df[i]) as EPControl.IPerformer;
							DropData d=new DropData();
							d.dropType = new DropType();
							d.data = p;
							propDescs[ID_DropData].objProperty.setProperty(d);

							if(p!=null)
							{								
								for(int j=0; j<dt.Count; j++)
								{
									if(dt[j] == enumDroptype.DropPerformer)
									{
										if(drop)
										{
											d.dropType.droptype = enumDroptype.DropPerformer;
											eDragDrop.epHandler(this, new EventArgs());
										}
										return true;
									}
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// In run mode with AllowDrop set, an accepted drop fires DragDrop inside GotDragData and
		/// ends the drag-enter state, while an unaccepted drop is ignored without calling the base
		/// handler. Without AllowDrop, or in design mode, the base handler runs.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			if(EPControl.clsAppGlobals.RunMode)
			{
				if(clsProperty.ToBool(propDescs[ID_AllowDrop].objProperty.getCoreValue()))
				{
					if(GotDragData(drgevent, true))
					{
						bDragEnter = false;
						return;
					}
				}
				else
				{
					base.OnDragDrop (drgevent);
					return;
				}
			}
			else
			{
				base.OnDragDrop (drgevent);
			}
		}

		/// <summary>
		/// Set when an accepted drag enters, so DragLeave fires only after a matching DragEnter.
		/// </summary>
		private bool bDragEnter=false;
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			// Gated like OnDragDrop, but only checks acceptance; an accepted drag gets the All
			// effect and raises DragEnter.
			if(EPControl.clsAppGlobals.RunMode)
			{
				if(clsProperty.ToBool(propDescs[ID_AllowDrop].objProperty.getCoreValue()))
				{
					if(GotDragData(drgevent, false))
					{
						bDragEnter = true;
						drgevent.Effect = System.Windows.Forms.DragDropEffects.All;
						eDragEnter.epHandler(this, new EventArgs());
						return;
					}
				}
				else
				{
					base.OnDragEnter (drgevent);
					return;
				}
			}
			else
			{
				base.OnDragEnter (drgevent);
			}
		}

		protected override void OnDragLeave(System.EventArgs e)
		{
			base.OnDragLeave (e);
			if(bDragEnter)
			{
				bDragEnter = false;
				eDragLeave.epHandler(this, e);
			}
		}

		/// <summary>
		/// Gated like OnDragEnter; an accepted drag keeps the All effect and raises DragOver on
		/// each move.
		/// </summary>
		protected override void OnDragOver(System.Windows.Forms.DragEventArgs drgevent)
		{
			if(EPControl.clsAppGlobals.RunMode)
			{
				if(clsProperty.ToBool(propDescs[ID_AllowDrop].objProperty.getCoreValue()))
				{
					if(GotDragData(drgevent, false))
					{
						drgevent.Effect = System.Windows.Forms.DragDropEffects.All;
						eDragOver.epHandler(this, new EventArgs());
						return;
					}
				}
				else
				{
					base.OnDragOver (drgevent);
					return;
				}
			}
			else
			{
				base.OnDragOver (drgevent);
			}

		}

		//properties for run mode use
		public int CurrentIndex
		{
			// A group-wide value read from the head through the indexer.
			get
			{
				return EPControl.clsProperty.ToInt(TheFirst.getProperty(ID_CurIndex, null));
			}
		}

		public int CurrentBorderWidth
		{
			get
			{
				return EPControl.clsProperty.ToInt(TheFirst.getProperty(ID_CurBoxWidth, null));
			}
		}
		public Color CurrentBorderColor
		{
			get
			{
				return EPControl.clsProperty.ToColor(TheFirst.getProperty(ID_CurBoxColor, null));
			}
		}
		public bool UseCurrentBackColor
		{
			get
			{
				return EPControl.clsProperty.ToBool(TheFirst.getProperty(ID_CurUseBK, null));
			}
		}
		public Color CurrentBackColor
		{
			get
			{
				return EPControl.clsProperty.ToColor(TheFirst.getProperty(ID_CurBKColor, null));
			}
		}
		public Color BackGroundColor
		{
			get
			{
				return EPControl.clsProperty.ToColor(TheFirst.getProperty(ID_BKcolor, null));
			}
		}
		/// <summary>
		/// Transparency is a group setting read from the head.
		/// </summary>
		public bool IsTransParent
		{
			get
			{
				return EPControl.clsProperty.ToBool(TheFirst.getProperty(ID_BKtrans, null));
			}
		}

		/// <summary>
		/// Repaints the selection state of member n; an out-of-range n does nothing.
		/// </summary>
		public void PaintSelection(int n)
		{
			if (records != null && n>=0 && n<records.Length)
			{
				records[n].PaintSelection();
			}
		}

		/// <summary>
		/// Draws directly, outside any paint event, then invalidates the parent so transparent
		/// highlights refresh.
		/// </summary>
		public void PaintSelection()
		{
			f_Paint(null, null);

			System.Windows.Forms.Control parent = Parent;
			if(parent!=null)
			{
				parent.Invalidate();
			}
		}

		/// <summary>
		/// Draws this viewer's selection state. With null arguments it draws on the form through a
		/// new Graphics shifted to this viewer's origin, so coordinates start at 0. From the form's
		/// background paint it uses the event's Graphics and the viewer's Location. An opaque
		/// viewer changes BackColor and invalidates instead of drawing.
		/// </summary>
		private void f_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g;
			int nBorderWidth = CurrentBorderWidth;
			int nMyIndex = Index;
			int nCurrent = clsProperty.ToInt(TheFirst.GetDescObject(ID_CurIndex).objProperty.getCoreValue());

			if(e==null)
			{
				Form p1 = FindForm();
				if(p1==null)
				{
					return;
				}
				Point pt = new Point(0, 0);
				pt = PointToScreen(pt);
				pt = p1.PointToClient(pt);
				
				g = p1.CreateGraphics();
				g.TranslateTransform(pt.X, pt.Y);
			}
			else
				g = e.Graphics;

			if(nCurrent == nMyIndex)
			{
				if (IsTransParent)
				{
					if(UseCurrentBackColor)
					{
						SolidBrush b=new SolidBrush(CurrentBackColor);
						if(e==null)
						{
							g.FillRectangle(b, 0, 0, Width, Height);
						}
						else
						{
							g.FillRectangle(b, Location.X, Location.Y, Width, Height);
						}
						b.Dispose();
					}
					if(nBorderWidth>0)
					{
						Pen p=new Pen(CurrentBorderColor, CurrentBorderWidth);

						if(e==null)
						{
							g.DrawRectangle(p, 0, 0,  Width, Height);
						}
						else
						{
							g.DrawRectangle(p, Location.X, Location.Y,  Width, Height);
						}
						p.Dispose();
					}
					bNeedClear = true;
				}
				else
				{
					if(UseCurrentBackColor)
					{
						BackColor = CurrentBackColor;
					}
					if(nBorderWidth>0)
					{
						Invalidate();
					}
				}
			}
			else
			{
				if (IsTransParent)
				{
					if(bNeedClear)
					{
						bNeedClear = false;

						// Invalidates one pixel beyond the old border on each side so the whole
						// highlight is erased. For example, border 2 at (10,10) with size 50 by 40
						// clears (9,9) with size 53 by 43.
						nBorderWidth++;
						Rectangle rec = new Rectangle(Location.X-1, Location.Y-1, Width+nBorderWidth, Height+nBorderWidth);

						Control p=Parent;
						if(p!=null)
						{
							p.Invalidate(rec);
						}
						else
						{
							Form p1 = FindForm();
							if(p1 != null)
							{
								p1.Invalidate(rec);
							}
						}
					}
				}
				else
				{
					// A non-current opaque viewer returns to the group's back color.
					BackColor = BackGroundColor;
					Invalidate();
				}
			}
			
			if(!IsTransParent)
			{
				// Custom drawings are painted here only for opaque viewers.
				EPControl.clsDrawing iobj = null;
				if( lstDrawingControls != null )
				{
					iobj = lstDrawingControls.First as EPControl.clsDrawing;
					while( iobj != null )
					{
						if(iobj.bVisible)
							iobj.Draw( g );
						iobj = lstDrawingControls.Next as EPControl.clsDrawing;
					}
				}
			}
			// Graphics made here from the form are released; a paint event's belong to the caller.
			if(e==null)
				g.Dispose();
		}

		/// <summary>
		/// Draws the current viewer's border inside the client area, shrinking the rectangle by the
		/// border width so the pen stays visible. For example, width 100 with border 3 draws a
		/// rectangle 97 wide starting at 0.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
			int nBorderWidth = CurrentBorderWidth;
			if(nBorderWidth>0)
			{
				int nMyIndex = Index;
				int nCurrent = clsProperty.ToInt(TheFirst.GetDescObject(ID_CurIndex).objProperty.getCoreValue());
				if(nCurrent == nMyIndex)
				{
					Pen p=new Pen(CurrentBorderColor, CurrentBorderWidth);
					e.Graphics.DrawRectangle(p, 0, 0, Width-nBorderWidth, Height-nBorderWidth);
					p.Dispose();
				}
			}
			
			EPControl.clsDrawing iobj = null;
			if( lstDrawingControls != null )
			{
				iobj = lstDrawingControls.First as EPControl.clsDrawing;
				while( iobj != null )
				{
					if(iobj.bVisible)
						iobj.Draw( e.Graphics );
					iobj = lstDrawingControls.Next as EPControl.clsDrawing;
				}
			}
		}

		/// <summary>
		/// Stored value that EPForm.SetZOrders uses when ordering controls; setting it does not
		/// reorder anything by itself.
		/// </summary>
		private int zorder = 0;
		public int ZOrder
		{
			get
			{
				return zorder;
			}
			set
			{
				zorder = value;
			}
		}
		public string DistributionFiles()
		{
			return "";
		}
	}//class
}//namespace
