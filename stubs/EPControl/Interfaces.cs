// Stand-in for the host designer's EPControl library: the interfaces, enums, delegates and
// plain records that the data viewer uses. Written from the viewer's call sites only.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace EPControl
{
	public interface Iepid
	{
		int ID { get; set; }
		string InstanceName { get; set; }
	}

	public interface IProperties
	{
		int Count { get; }
		clsPropertyDesc GetDescObject(int index);
		void setProperty(int index, object key, object value);
	}

	public interface IPerformer : Iepid, IProperties
	{
		IEPUIDesigner GroupOwner { get; set; }
		bool Changed { get; set; }
		void OnPropertyChange(int index, object rawData, ref bool bReload);
		void OnDeserialize();
		void OnClosing();
		int getEventCount();
		IEvent getEventByIndex(int index);
	}

	public interface IDeserialize2
	{
		void ResetDeserialize();
		void OnDeserializeFirst0();
		void OnDeserialize2();
	}

	public interface IEPUIDesigner
	{
		bool IsContainer { get; }
		bool CanDropInPerformer { get; }
	}

	public interface IControlAttributes
	{
		int ZOrder { get; }
	}

	public interface IUIResource
	{
	}

	public interface IUIText
	{
	}

	public interface IEvent
	{
		clsEPEvent getBaseEvent();
	}

	public interface IEvent2
	{
		IPerformer Owner { set; }
	}

	public delegate void fnOnRowIndexChange(clsPerformer table, DataRow row, object extra);
	public delegate bool fnShowSelectionDialog(Form frmOwner, ref object retValue);
	public delegate void fnDeleteControl(EPForm form, IPerformer control);
	public delegate clsTask fnLoadEventHandler(bool bIsAction, int actionID);

	[Flags]
	public enum PropertyAttributes : short
	{
		Readable = 1,
		Writable = 2
	}

	public enum IDUIType
	{
		TypeName = 0,
		TypeDesc = 1
	}

	public enum enumDroptype
	{
		DropFiles,
		DropDirectories,
		DropFileNames,
		DropDirNames,
		DropPerformer
	}

	public enum enumLogicType
	{
		Equal,
		BeginWith,
		Contains,
		Included,
		Larger
	}

	/// <summary>A control on a page of the host: a data table is one.</summary>
	[Serializable]
	public class clsPerformer
	{
		public int PageID;
		public int ControlID;
	}

	[Serializable]
	public class clsEventID
	{
		public int EventID;
		public clsPerformer EventOwner;
	}

	[Serializable]
	public class clsPerformerActions
	{
		public bool bIsTask;
		public int ActionID;
	}

	[Serializable]
	public class clsPerformerProp
	{
		public int PropertyID;
		public object AdditionalID;
	}

	[Serializable]
	public class EPField
	{
		public string Name;
	}

	[Serializable]
	public class DropType
	{
		public enumDroptype droptype;
	}

	[Serializable]
	public class DropData
	{
		public DropType dropType;
		public object data;
	}

	/// <summary>The data types a drop target takes.</summary>
	[Serializable]
	public class DropTypes
	{
		private List<enumDroptype> types;

		public DropTypes(params enumDroptype[] accepted)
		{
			types = new List<enumDroptype>(accepted);
		}

		public int Count
		{
			get { return types.Count; }
		}

		public enumDroptype this[int index]
		{
			get { return types[index]; }
		}
	}

	public class clsAction
	{
		public int nMethodID;
		public clsProperty[] methodParams;
	}
}
