// The example program: it does the host's part for the data viewer. It registers a data table
// built in code, places a group of viewers with two labels as the designer does, then loads the
// form in run mode and drives the viewers' methods from buttons.
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EPControl;
using EPDataViewer;

namespace EPDataViewerExample
{
	public static class Program
	{
		public const int PageID = 1;
		public const int TableID = 1;

		[STAThread]
		public static void Main()
		{
			DataBind.Query(PageID, TableID, MakeTable(10));
			EPForm form = Place(4);
			form.Text = "DataViewer example";
			DataViewer head = (DataViewer)form.FindComponentByID(1);
			head.setProperty(DataViewer.ID_CurUseBK, null, true);
			head.OnPropertyChanged(null, DataViewer.ID_CurUseBK, true);
			head.setProperty(DataViewer.ID_CurBKColor, null, Color.LightYellow);
			head.OnPropertyChanged(null, DataViewer.ID_CurBKColor, Color.LightYellow);

			Label status = new Label();
			status.SetBounds(10, 330, 400, 20);
			head.getEventByID(DataViewer.IDE_LastPage).getBaseEvent().setTask(new clsTask(delegate { status.Text = "OnLastPage fired"; }));
			string[] names = { "FirstPage", "PreviousPage", "NextPage", "LastPage", "Previous", "Next" };
			int[] methods = { 3, 2, 1, 4, 7, 6 };
			for (int i = 0; i < names.Length; i++)
			{
				int method = methods[i];
				AddButton(form, names[i], 10 + 85 * i, 250, delegate
				{
					status.Text = "";
					head.DO(MakeAction(head, method), head, null);
				});
			}
			ComboBox field = new ComboBox();
			field.Items.AddRange(new object[] { "Name", "Number" });
			field.SelectedIndex = 0;
			field.SetBounds(10, 290, 80, 20);
			TextBox value = new TextBox();
			value.SetBounds(95, 290, 80, 20);
			ComboBox logic = new ComboBox();
			logic.Items.AddRange(Enum.GetNames(typeof(enumLogicType)));
			logic.SelectedIndex = 0;
			logic.SetBounds(180, 290, 90, 20);
			CheckBox caseSensitive = new CheckBox();
			caseSensitive.Text = "Case";
			caseSensitive.SetBounds(275, 290, 60, 20);
			form.Controls.AddRange(new Control[] { status, field, value, logic, caseSensitive });
			AddButton(form, "Search", 340, 288, delegate
			{
				EPField f = new EPField();
				f.Name = (string)field.SelectedItem;
				head.DO(MakeAction(head, 8, f, value.Text, logic.SelectedItem, caseSensitive.Checked), head, null);
			});
			Load(form);
			Application.Run(form);
		}

		private static void AddButton(Form form, string text, int x, int y, EventHandler click)
		{
			Button b = new Button();
			b.Text = text;
			b.SetBounds(x, y, 80, 24);
			b.Click += click;
			form.Controls.Add(b);
		}

		/// <summary>A table of rows "Name k" and k*10, k from 0.</summary>
		public static DataSet MakeTable(int rows)
		{
			DataTable t = new DataTable("Items");
			t.Columns.Add("Name", typeof(string));
			t.Columns.Add("Number", typeof(int));
			for (int k = 0; k < rows; k++)
			{
				t.Rows.Add("Name " + k, k * 10);
			}
			DataSet ds = new DataSet();
			ds.Tables.Add(t);
			return ds;
		}

		/// <summary>
		/// In design mode, places a group of count viewers on a new form as the designer does: the
		/// head (ID 1) with a label for each field of the table, then the members (IDs 2 on), and
		/// binds the group to the table.
		/// </summary>
		public static EPForm Place(int count)
		{
			clsAppGlobals.RunMode = false;
			EPForm form = new EPForm();
			form.ClientSize = new Size(540, 360);
			DataViewer head = NewViewer(form, 1, 10);
			head.setProperty(DataViewer.ID_Width, null, 120);
			head.setProperty(DataViewer.ID_Height, null, 60);
			string[] fields = { "Name", "Number" };
			for (int i = 0; i < fields.Length; i++)
			{
				EPLabel l = new EPLabel();
				l.ID = 101 + i;
				head.Controls.Add(l);
				l.setProperty(1, null, 5);
				l.setProperty(2, null, 5 + 25 * i);
				l.setProperty(EPLabel.ID_DataBind, null, MakeBind(fields[i]));
				head.OnAddItem(l);
			}
			for (int i = 1; i < count; i++)
			{
				NewViewer(form, 1 + i, 10 + 130 * i);
			}
			DataBind bind = MakeBind(null);
			head.setProperty(DataViewer.ID_DataBind, null, bind);
			head.OnPropertyChanged(null, DataViewer.ID_DataBind, bind);
			return form;
		}

		private static DataViewer NewViewer(EPForm form, int id, int left)
		{
			DataViewer v = new DataViewer();
			v.ID = id;
			form.Controls.Add(v);
			v.setDefault();
			v.setProperty(DataViewer.ID_Left, null, left);
			v.setProperty(DataViewer.ID_Top, null, 10);
			return v;
		}

		public static DataBind MakeBind(string field)
		{
			DataBind b = new DataBind();
			b.table = new clsPerformer();
			b.table.PageID = PageID;
			b.table.ControlID = TableID;
			b.Field = field;
			return b;
		}

		/// <summary>Switches to run mode, shows the form and loads it as the host does.</summary>
		public static void Load(EPForm form)
		{
			clsAppGlobals.RunMode = true;
			form.Show();
			EPForm.onDeserializeFirst0(form);
			EPForm.onDeserialControls(form);
			EPForm.onDeserialControls2(form);
		}

		/// <summary>An action running method of v with the given parameter values.</summary>
		public static clsAction MakeAction(DataViewer v, int method, params object[] values)
		{
			clsMethod m = v.getMethod(method);
			clsAction a = new clsAction();
			a.nMethodID = method;
			a.methodParams = new clsProperty[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				a.methodParams[i] = m.getParameterType(i).objProperty.Clone2();
				a.methodParams[i].setProperty(values[i]);
			}
			return a;
		}
	}
}
