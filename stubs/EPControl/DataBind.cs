// Stand-in for the host designer's EPControl library: the host's data tables and the binding
// of a performer to one of them. The rows come from the host's part; there is no database here.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace EPControl
{
	[Serializable]
	public class DataBind : ICloneable
	{
		private class HostTable
		{
			public DataSet ds;
			public List<KeyValuePair<DataBind, EventHandler>> onQuery = new List<KeyValuePair<DataBind, EventHandler>>();
		}

		private static Dictionary<long, HostTable> tables = new Dictionary<long, HostTable>();

		/// <summary>The data table this binds to: its PageID and ControlID.</summary>
		public clsPerformer table;
		/// <summary>The column a performer shows.</summary>
		public string Field;
		[NonSerialized]
		private fnOnRowIndexChange onRowChange;
		private bool enabled = true;

		private static HostTable Find(clsPerformer t)
		{
			HostTable h = null;
			if (t != null)
			{
				long key = ((long)t.PageID << 32) | (uint)t.ControlID;
				if (!tables.TryGetValue(key, out h))
				{
					tables[key] = h = new HostTable();
				}
			}
			return h;
		}

		/// <summary>
		/// Queries the host's table anew: it holds ds from now on, and every bind to it hears of it.
		/// </summary>
		public static void Query(int pageID, int controlID, DataSet ds)
		{
			clsPerformer t = new clsPerformer();
			t.PageID = pageID;
			t.ControlID = controlID;
			HostTable h = Find(t);
			h.ds = ds;
			foreach (KeyValuePair<DataBind, EventHandler> q in h.onQuery.ToArray())
			{
				q.Value(ds, EventArgs.Empty);
			}
		}

		public virtual bool AutoNavigate
		{
			get { return true; }
		}

		public DataSet DataSource
		{
			get
			{
				HostTable h = Find(table);
				return h == null ? null : h.ds;
			}
		}

		public virtual void SetOnRowChange(fnOnRowIndexChange handler)
		{
			onRowChange += handler;
		}

		public fnOnRowIndexChange RemoveOnRowChange()
		{
			fnOnRowIndexChange h = onRowChange;
			onRowChange = null;
			return h;
		}

		public void SetOnQuery(EventHandler handler)
		{
			HostTable h = Find(table);
			if (h != null)
			{
				h.onQuery.Add(new KeyValuePair<DataBind, EventHandler>(this, handler));
			}
		}

		public void RemoveOnQuery()
		{
			HostTable h = Find(table);
			if (h != null)
			{
				h.onQuery.RemoveAll(q => q.Key == this);
			}
		}

		public void EnableDataBind(bool enable)
		{
			enabled = enable;
		}

		/// <summary>Sends the table's current row, the first after a query, to the row-change handlers.</summary>
		public virtual void FireOnRowIndexChange()
		{
			DataSet ds = DataSource;
			if (enabled && onRowChange != null && ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				onRowChange(table, ds.Tables[0].Rows[0], null);
			}
		}

		/// <summary>
		/// Looks from row start to the end, then from the top up to start, and returns the first
		/// row whose field matches value by logic, or -1.
		/// </summary>
		public int Search(string fieldName, object value, enumLogicType logic, int start, bool caseSensitive)
		{
			DataSet ds = DataSource;
			if (ds == null || ds.Tables.Count == 0 || !ds.Tables[0].Columns.Contains(fieldName))
			{
				return -1;
			}
			DataRowCollection rows = ds.Tables[0].Rows;
			if (start < 0 || start >= rows.Count)
			{
				start = 0;
			}
			for (int k = 0; k < rows.Count; k++)
			{
				int r = (start + k) % rows.Count;
				if (Matches(rows[r][fieldName], value, logic, caseSensitive))
				{
					return r;
				}
			}
			return -1;
		}

		private static bool Matches(object field, object value, enumLogicType logic, bool caseSensitive)
		{
			if (field == null || field == DBNull.Value)
			{
				return false;
			}
			string f = Convert.ToString(field, CultureInfo.InvariantCulture);
			string v = Convert.ToString(value, CultureInfo.InvariantCulture);
			StringComparison cmp = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			switch (logic)
			{
				case enumLogicType.Equal:
					return string.Equals(f, v, cmp);
				case enumLogicType.BeginWith:
					return f.StartsWith(v, cmp);
				case enumLogicType.Contains:
					return f.IndexOf(v, cmp) >= 0;
				case enumLogicType.Included:
					return v.IndexOf(f, cmp) >= 0;
				case enumLogicType.Larger:
					double a, b;
					if (double.TryParse(f, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out b))
					{
						return a > b;
					}
					return string.Compare(f, v, cmp) > 0;
			}
			return false;
		}

		public object Clone()
		{
			DataBind copy = new DataBind();
			copy.table = table;
			copy.Field = Field;
			return copy;
		}
	}
}
