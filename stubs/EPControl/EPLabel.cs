// Stand-in for the host designer's EPControl library: one plain performer, a label, to put
// inside data viewers. It shows a text, or the field of its data table's row.
using System;
using System.Data;
using System.Windows.Forms;

namespace EPControl
{
	public class EPLabel : Label, IPerformer, ICloneable
	{
		public const int ID_Text = 7;
		public const int ID_DataBind = 8;

		private clsPropertyDesc[] descs;
		/// <summary>0 Click, 1 Closing.</summary>
		private clsEPEvent[] events = { new clsMultiEvent(0), new clsEPEvent(1) };

		public EPLabel()
		{
			descs = new clsPropertyDesc[]
			{
				new clsPropertyDesc(0, false, ""),
				new clsPropertyDesc(1, true, 0),
				new clsPropertyDesc(2, true, 0),
				new clsPropertyDesc(3, true, 100),
				new clsPropertyDesc(4, true, 20),
				new clsPropBoolDesc(5, true, true),
				new clsPropBoolDesc(6, true, true),
				new clsPropertyDesc(ID_Text, false, ""),
				new PropDataBindDesc(ID_DataBind, false, null)
			};
			Click += events[0].epHandler;
		}

		public int ID { get; set; }

		public string InstanceName
		{
			get { return clsProperty.ToString(descs[0].objProperty.getCoreValue()); }
			set { descs[0].objProperty.setProperty(value); }
		}

		public IEPUIDesigner GroupOwner { get; set; }

		public bool Changed { get; set; }

		public int Count
		{
			get { return descs.Length; }
		}

		public clsPropertyDesc GetDescObject(int index)
		{
			return descs[index];
		}

		public void setProperty(int index, object key, object value)
		{
			bool reload = false;
			if (descs[index].objProperty.setProperty(value))
			{
				OnPropertyChange(index, value, ref reload);
			}
		}

		/// <summary>Applies the stored value of property index to the label.</summary>
		public void OnPropertyChange(int index, object rawData, ref bool bReload)
		{
			object v = descs[index].objProperty.getCoreValue();
			switch (index)
			{
				case 1: Left = clsProperty.ToInt(v); break;
				case 2: Top = clsProperty.ToInt(v); break;
				case 3: Width = clsProperty.ToInt(v); break;
				case 4: Height = clsProperty.ToInt(v); break;
				case 5: Visible = clsProperty.ToBool(v); break;
				case 6: Enabled = clsProperty.ToBool(v); break;
				case ID_Text: Text = clsProperty.ToString(v); break;
				case ID_DataBind:
					DataBind bind = v as DataBind;
					if (bind != null)
					{
						bind.RemoveOnQuery();
						bind.RemoveOnRowChange();
						bind.SetOnRowChange(ShowRow);
						bind.SetOnQuery(delegate { bind.FireOnRowIndexChange(); });
					}
					break;
			}
		}

		private void ShowRow(clsPerformer table, DataRow row, object extra)
		{
			DataBind bind = (DataBind)descs[ID_DataBind].objProperty.getCoreValue();
			Text = Convert.ToString(row[bind.Field]);
		}

		public void OnDeserialize()
		{
			bool reload = false;
			for (int i = 1; i < descs.Length; i++)
			{
				OnPropertyChange(i, null, ref reload);
			}
		}

		public void OnClosing()
		{
			events[1].epHandler(this, EventArgs.Empty);
		}

		public int getEventCount()
		{
			return events.Length;
		}

		public IEvent getEventByIndex(int index)
		{
			return events[index];
		}

		public object Clone()
		{
			EPLabel copy = new EPLabel();
			for (int i = 0; i < descs.Length; i++)
			{
				copy.descs[i].objProperty = descs[i].objProperty.Clone2();
			}
			copy.OnDeserialize();
			return copy;
		}
	}
}
