// Stand-in for the host designer's EPControl library: the host's globals, UI texts, form,
// field dialog, drawings and performer serializer. Written from the data viewer's call sites.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EPControl
{
	public static class clsAppGlobals
	{
		/// <summary>True when the form runs, false in the designer.</summary>
		public static bool RunMode;
		public static clsUIText objUIText = new clsUIText();
		/// <summary>Set by the designer: removes a control from its form.</summary>
		public static fnDeleteControl Design_DeleteControl;
		/// <summary>Set by the host: loads an action or a task by its ID.</summary>
		public static fnLoadEventHandler OnLoadEventHandler;

		public static DialogResult ShowModule(Form dlg, Form owner)
		{
			return dlg.ShowDialog(owner);
		}

		/// <summary>A new, unparented copy of p with the same ID.</summary>
		public static IPerformer ClonePerformer(IPerformer p)
		{
			IPerformer copy = (IPerformer)((ICloneable)p).Clone();
			copy.ID = p.ID;
			return copy;
		}

		public static void NotifyException(object source, Exception ex)
		{
			Console.Error.WriteLine("{0}: {1}", source, ex);
		}

		public static void CloneEventHandlers(clsMultiEvent source, clsMultiEvent target)
		{
			if (target != null)
			{
				target.handlers = new List<EventHandler>(source.handlers);
			}
		}
	}

	/// <summary>The default texts of one table of UI messages.</summary>
	public class clsUIMessages : IUIText
	{
		private string[] texts;

		public clsUIMessages(ushort count, ushort catalogID, string typeName, ushort startID, string title)
		{
			texts = new string[count];
		}

		public void SetDefault(ushort index, string text)
		{
			texts[index] = text;
		}

		internal string GetDefault(ushort index)
		{
			return index < texts.Length ? texts[index] : null;
		}
	}

	/// <summary>Gives the UI texts; there are no other languages here, so the defaults.</summary>
	public class clsUIText
	{
		public string GetText(clsUIMessages messages, ushort index)
		{
			return messages == null ? null : messages.GetDefault(index);
		}
	}

	public static class ep
	{
		public enum CONTROLCATEGORY
		{
			Performer
		}

		public static clsUIMessages objCtrlTypes = CategoryNames();

		private static clsUIMessages CategoryNames()
		{
			clsUIMessages m = new clsUIMessages(1, 0, "ep", 0, "Categories");
			m.SetDefault((ushort)CONTROLCATEGORY.Performer, "Performer");
			return m;
		}
	}

	/// <summary>The host's form.</summary>
	public class EPForm : Form
	{
		public event PaintEventHandler OnPaintBackGround;

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			if (OnPaintBackGround != null)
			{
				OnPaintBackGround(this, e);
			}
		}

		public IPerformer FindComponentByID(int id)
		{
			return Find(this, id);
		}

		private static IPerformer Find(Control c, int id)
		{
			foreach (Control x in c.Controls)
			{
				IPerformer p = x as IPerformer;
				if (p != null && p.ID == id)
				{
					return p;
				}
				p = Find(x, id);
				if (p != null)
				{
					return p;
				}
			}
			return null;
		}

		/// <summary>Brings the controls to the front in ZOrder order: the largest ends in front.</summary>
		public void SetZOrders()
		{
			List<Control> list = new List<Control>();
			foreach (Control x in Controls)
			{
				if (x is IControlAttributes)
				{
					list.Add(x);
				}
			}
			list.Sort((a, b) => ((IControlAttributes)a).ZOrder.CompareTo(((IControlAttributes)b).ZOrder));
			foreach (Control x in list)
			{
				x.BringToFront();
			}
		}

		public static void onDeserializeFirst0(Control c)
		{
			Walk<IDeserialize2>(c, p => p.OnDeserializeFirst0(), false);
		}

		public static void onDeserialControls(Control c)
		{
			Walk<IPerformer>(c, p => p.OnDeserialize(), true);
		}

		public static void onDeserialControls2(Control c)
		{
			Walk<IDeserialize2>(c, p => p.OnDeserialize2(), false);
		}

		/// <summary>
		/// Runs run on each child of c that is a T, and goes on below the children that are (below
		/// true) or that are not (below false). The children may grow while it runs.
		/// </summary>
		private static void Walk<T>(Control c, Action<T> run, bool below) where T : class
		{
			for (int i = 0; i < c.Controls.Count; i++)
			{
				Control x = c.Controls[i];
				T t = x as T;
				if (t != null)
				{
					try
					{
						run(t);
					}
					catch (Exception ex)
					{
						clsAppGlobals.NotifyException(t, ex);
					}
				}
				if ((t != null) == below && x.Controls.Count > 0)
				{
					Walk(x, run, below);
				}
			}
		}
	}

	/// <summary>Lets the user pick one string of a list.</summary>
	public class dlgSelectString : Form
	{
		public ListBox List = new ListBox();

		public dlgSelectString()
		{
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Dock = DockStyle.Bottom;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Dock = DockStyle.Bottom;
			List.Dock = DockStyle.Fill;
			Controls.Add(List);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public void LoadData(string item)
		{
			List.Items.Add(item);
		}

		public void SetSel(string item)
		{
			List.SelectedItem = item;
		}

		public string sRet
		{
			get { return List.SelectedItem as string; }
		}
	}

	/// <summary>A drawing on a performer: a rectangle outline.</summary>
	public class clsDrawing
	{
		public int nActID = -1;
		public bool bVisible = true;
		public Rectangle Bounds;
		public Color LineColor = Color.Red;

		public void Draw(Graphics g)
		{
			using (Pen p = new Pen(LineColor))
			{
				g.DrawRectangle(p, Bounds);
			}
		}
	}

	public class clsDrawingList
	{
		private List<clsDrawing> drawings = new List<clsDrawing>();
		private int next;

		public int GetNewDrawingID()
		{
			int id = 0;
			foreach (clsDrawing d in drawings)
			{
				id = Math.Max(id, d.nActID + 1);
			}
			return id;
		}

		public void AddDrawing(clsDrawing obj)
		{
			drawings.Add(obj);
		}

		public void DeleteDrawingByID(int id)
		{
			drawings.RemoveAll(d => d.nActID == id);
		}

		/// <summary>Starts a walk of the drawings: the first, or null.</summary>
		public object First
		{
			get
			{
				next = 0;
				return Next;
			}
		}

		/// <summary>The next drawing of the walk, or null after the last.</summary>
		public object Next
		{
			get { return next < drawings.Count ? drawings[next++] : null; }
		}
	}

	/// <summary>Saves and loads a performer's ID and property values.</summary>
	public class clsPerformerSerializer
	{
		private IPerformer performer;

		public clsPerformerSerializer(IPerformer performer)
		{
			this.performer = performer;
		}

		public void Save(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ID", performer.ID);
			for (int i = 0; i < performer.Count; i++)
			{
				info.AddValue("P" + i, performer.GetDescObject(i).objProperty.getValue());
			}
		}

		/// <summary>Sets the ID and the values of the properties that are not read-only.</summary>
		public void Load(SerializationInfo info, StreamingContext context)
		{
			performer.ID = info.GetInt32("ID");
			for (int i = 0; i < performer.Count; i++)
			{
				clsPropertyDesc d = performer.GetDescObject(i);
				if (!d.bReadOnly)
				{
					d.objProperty.setProperty(info.GetValue("P" + i, typeof(object)));
				}
			}
		}
	}
}
