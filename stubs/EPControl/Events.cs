// Stand-in for the host designer's EPControl library: events, the tasks they run, and method
// descriptions. A task stands for the host's list of actions: here a delegate the host's part gives.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EPControl
{
	public class clsTask
	{
		private EventHandler actions;

		public clsTask(EventHandler actions)
		{
			this.actions = actions;
		}

		public void Run(object sender, EventArgs e)
		{
			actions(sender, e);
		}
	}

	public class EPSTDEventArgs : EventArgs
	{
	}

	public class EPKeyEventArgs : EPSTDEventArgs
	{
		/// <summary>0 key code, 1 Alt, 2 Control, 3 Shift.</summary>
		public object[] Parameters = new object[4];
		public KeyEventArgs e;

		public void setParameter(int index, object value)
		{
			Parameters[index] = value;
		}
	}

	/// <summary>An event of a performer: firing it runs its task, if it has one.</summary>
	public class clsEPEvent : IEvent, IEvent2
	{
		public readonly int EventID;
		private clsTask task;

		public clsEPEvent(int eventID)
		{
			EventID = eventID;
		}

		public IPerformer Owner { get; set; }

		public clsEPEvent getBaseEvent()
		{
			return this;
		}

		public void setTask(clsTask t)
		{
			task = t;
		}

		public clsTask getTask()
		{
			return task;
		}

		public virtual void FireEvent(object sender, EventArgs e)
		{
			if (task != null)
			{
				task.Run(sender, e);
			}
		}

		public void epHandler(object sender, EventArgs e)
		{
			FireEvent(sender, e);
		}
	}

	public class clsEPMouseEvent : clsEPEvent
	{
		public clsEPMouseEvent(int eventID) : base(eventID)
		{
		}

		public void epMouseHandler(object sender, MouseEventArgs e)
		{
			FireEvent(sender, e);
		}
	}

	public class clsEPKeyEvent : clsEPEvent
	{
		public clsEPKeyEvent(int eventID) : base(eventID)
		{
		}

		public void epKeyHandler(object sender, KeyEventArgs e)
		{
			FireEvent(sender, e);
		}
	}

	/// <summary>An event that runs its task and then each of its handlers.</summary>
	public class clsMultiEvent : clsEPEvent
	{
		internal List<EventHandler> handlers = new List<EventHandler>();

		public clsMultiEvent(int eventID) : base(eventID)
		{
		}

		public void AddHandler(EventHandler handler)
		{
			handlers.Add(handler);
		}

		public override void FireEvent(object sender, EventArgs e)
		{
			base.FireEvent(sender, e);
			foreach (EventHandler h in handlers.ToArray())
			{
				h(sender, e);
			}
		}
	}

	/// <summary>KeyPress, with one event per key: ID BaseEventID + key code.</summary>
	public class KeyEvents : clsMultiEvent
	{
		public int BaseEventID;
		private Dictionary<Keys, clsEPEvent> keys = new Dictionary<Keys, clsEPEvent>();

		public KeyEvents(int eventID) : base(eventID)
		{
		}

		public IEvent GetKeyEvent(Keys key)
		{
			clsEPEvent ev;
			if (!keys.TryGetValue(key, out ev))
			{
				keys[key] = ev = new clsEPEvent(BaseEventID + (int)key);
			}
			return ev;
		}

		public IEvent GetKeyEventForFiring(Keys key)
		{
			clsEPEvent ev;
			if (keys.TryGetValue(key, out ev) && ev.getTask() != null)
			{
				return ev;
			}
			return null;
		}

		public static string GetKeyNameByKeyCode(int keyCode)
		{
			return ((Keys)keyCode).ToString();
		}

		public static string GetKeyDescriptionByKeyCode(int keyCode)
		{
			return "Occurs when the " + GetKeyNameByKeyCode(keyCode) + " key is pressed.";
		}
	}

	public class clsMethod
	{
		public string MethodName;
		public string MethodDesc;
		public int MethodID;
		public IPerformer owner;
		public string[] ParamNames;
		public string[] ParamDescs;
		private clsPropertyDesc[] paramTypes;

		public clsMethod(string name, string description, int methodID, int paramCount)
		{
			MethodName = name;
			MethodDesc = description;
			MethodID = methodID;
			ParamNames = new string[paramCount];
			ParamDescs = new string[paramCount];
			paramTypes = new clsPropertyDesc[paramCount];
		}

		public int ParamCount
		{
			get { return paramTypes.Length; }
		}

		public void SetDescription(string name, string desc)
		{
			MethodName = name;
			MethodDesc = desc;
		}

		public void setParamDesc(int index, string name, string desc)
		{
			ParamNames[index] = name;
			ParamDescs[index] = desc;
		}

		public void setParameterType(int index, clsPropertyDesc type)
		{
			paramTypes[index] = type;
		}

		public clsPropertyDesc getParameterType(int index)
		{
			return paramTypes[index];
		}

		public void DefineParameter(int index, string name, string desc, clsPropertyDesc type)
		{
			setParamDesc(index, name, desc);
			setParameterType(index, type);
		}
	}

	public class clsMethodSetProp : clsMethod
	{
		public clsMethodSetProp(string name, string description, int methodID, int paramCount) : base(name, description, methodID, paramCount)
		{
		}
	}
}
