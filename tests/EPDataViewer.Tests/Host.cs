// The host's part for the tests: a group of viewers placed and loaded by the example program.
using System;
using System.Linq;
using System.Windows.Forms;
using EPControl;
using EPDataViewer;
using EPDataViewerExample;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPDataViewer.Tests
{
	public abstract class Host : IDisposable
	{
		protected EPForm form;
		protected DataViewer head;

		/// <summary>Places count viewers bound to a table of rows rows, in design mode.</summary>
		protected DataViewer[] Place(int rows, int count)
		{
			DataBind.Query(Program.PageID, Program.TableID, Program.MakeTable(rows));
			form = Program.Place(count);
			head = (DataViewer)form.FindComponentByID(1);
			return head.records;
		}

		/// <summary>Places the viewers and loads the form in run mode.</summary>
		protected DataViewer[] Run(int rows, int count)
		{
			Place(rows, count);
			Program.Load(form);
			return head.records;
		}

		protected static void Do(DataViewer v, int method, params object[] values)
		{
			v.DO(Program.MakeAction(v, method, values), v, null);
		}

		/// <summary>The texts that the viewers' first labels show, "-" where they are hidden.</summary>
		protected string Shown()
		{
			return string.Join(",", head.records.Select(v => v.Controls[0].Visible ? v.Controls[0].Text : "-"));
		}

		/// <summary>Counts the firings of each of v's events with the given IDs.</summary>
		protected static int[] Counted(DataViewer v, params int[] ids)
		{
			int[] n = new int[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				int k = i;
				v.getEventByID(ids[i]).getBaseEvent().setTask(new clsTask(delegate { n[k]++; }));
			}
			return n;
		}

		protected static clsTask Count(int[] counter)
		{
			return new clsTask(delegate { counter[0]++; });
		}

		public void Dispose()
		{
			if (form != null)
			{
				form.Dispose();
			}
			clsAppGlobals.RunMode = false;
			clsAppGlobals.Design_DeleteControl = null;
			clsAppGlobals.OnLoadEventHandler = null;
		}
	}
}
