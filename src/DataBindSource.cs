/*
 * Callers register row handlers through the event or SetOnRowChange, set nRowIndex, then call
 * FireOnRowIndexChange to pass that row of the first table to every handler.
 */
using System;
using System.Data;
using EPControl;
using EPDataViewer;

namespace EPDataViewer
{
	public class DataBindSource:EPControl.DataBind
	{
		public event fnOnRowIndexChange OnRowIndexChange
		{
			add{m_OnRowIndexChange += value;}
			remove{m_OnRowIndexChange -= value;}
		}
		private fnOnRowIndexChange m_OnRowIndexChange = null;
		public int nRowIndex = 0;

		public DataBindSource()
		{
		}

		public override bool AutoNavigate
		{
			get{return false;}
		}

		public override void SetOnRowChange(fnOnRowIndexChange eh)
		{ 
			// This adds to the same delegate as the event, so a handler added twice is called
			// twice.
			m_OnRowIndexChange += eh;
		}
		public override void FireOnRowIndexChange()
		{
            if (m_OnRowIndexChange != null)
			{
				DataSet ds = this.DataSource;
				// Out-of-range indexes are skipped silently: with 3 rows, an index of 3 or -1
				// calls nothing.
				if (ds != null && ds.Tables.Count>0 && nRowIndex>=0 && nRowIndex<ds.Tables[0].Rows.Count)
				{
					m_OnRowIndexChange(this.table,ds.Tables[0].Rows[nRowIndex],null);
				}
			}
		}
	};
}
