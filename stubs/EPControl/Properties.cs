// Stand-in for the host designer's EPControl library: property values, their descriptors
// and converters. Written from the data viewer's call sites only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>One property value, converted to the descriptor's type where it has one.</summary>
	[Serializable]
	public class clsProperty
	{
		private Type valueType;
		private object value;

		public clsProperty()
		{
		}

		internal clsProperty(Type type, object defaultValue)
		{
			valueType = type;
			value = defaultValue;
		}

		public static bool ToBool(object v)
		{
			return v != null && Convert.ToBoolean(v, CultureInfo.InvariantCulture);
		}

		public static int ToInt(object v)
		{
			return v == null ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
		}

		public static Color ToColor(object v)
		{
			return v is Color ? (Color)v : Color.Empty;
		}

		public static string ToString(object v)
		{
			return v == null ? "" : v.ToString();
		}

		public static void AssignOwner(IProperties owner)
		{
			for (int i = 0; i < owner.Count; i++)
			{
				owner.GetDescObject(i).SetOwner(owner);
			}
		}

		/// <summary>Stores the value; false when it can't be converted to the property's type.</summary>
		public bool setProperty(object v)
		{
			if (v != null && valueType != null && !valueType.IsInstanceOfType(v))
			{
				try
				{
					v = Convert.ChangeType(v, valueType, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					return false;
				}
			}
			value = v;
			return true;
		}

		public bool setProperty(object key, object v)
		{
			return setProperty(v);
		}

		public object getCoreValue()
		{
			return value;
		}

		public object getCoreValue(object key)
		{
			return value;
		}

		public object getValue()
		{
			return value;
		}

		public void setTypeAndValue(object v)
		{
			value = v;
		}

		public bool IsMultipleValued()
		{
			return false;
		}

		public clsProperty Clone2()
		{
			clsProperty copy = (clsProperty)MemberwiseClone();
			ICloneable c = value as ICloneable;
			if (c != null)
			{
				copy.value = c.Clone();
			}
			return copy;
		}
	}

	/// <summary>The value of the "Set property" parameter: the property chosen.</summary>
	[Serializable]
	public class clsPropPerformerProp : clsProperty
	{
		public clsPropPerformerProp() : base(typeof(clsPerformerProp), null)
		{
		}
	}

	public class clsPropertyDesc
	{
		public clsProperty objProperty;
		public bool bReadOnly;
		public bool bRuntimeReadOnly;
		public short nAttributes;
		public object Owner;

		/// <summary>A parameter that takes any value.</summary>
		public clsPropertyDesc() : this(null, null)
		{
		}

		public clsPropertyDesc(short id, bool b, object defaultValue) : this(defaultValue == null ? null : defaultValue.GetType(), defaultValue)
		{
		}

		protected clsPropertyDesc(Type type, object defaultValue)
		{
			objProperty = new clsProperty(type, defaultValue);
		}

		public void SetOwner(object owner)
		{
			Owner = owner;
		}
	}

	public class clsPropBoolDesc : clsPropertyDesc
	{
		public clsPropBoolDesc(short id, bool b, bool defaultValue) : base(typeof(bool), defaultValue)
		{
		}
	}

	public class clsEPcolorDesc : clsPropertyDesc
	{
		public clsEPcolorDesc(short id, bool b, Color defaultValue) : base(typeof(Color), defaultValue)
		{
		}
	}

	public class clsPropCursorDesc : clsPropertyDesc
	{
		public clsPropCursorDesc(short id, bool b, EPCursor defaultValue) : base(typeof(EPCursor), defaultValue)
		{
		}
	}

	public class clsPropFileDesc : clsPropertyDesc
	{
		public string sTitle;
		public string sFilter;

		public clsPropFileDesc(short id, bool b, string defaultValue) : base(typeof(string), defaultValue)
		{
		}
	}

	public class clsPropEventDesc : clsPropertyDesc
	{
		public bool bWritableEvent = true;

		public clsPropEventDesc(short id, bool b, clsEventID defaultValue) : base(typeof(clsEventID), defaultValue)
		{
		}
	}

	public class clsPropActionsDesc : clsPropertyDesc
	{
		public clsPropActionsDesc(short id, bool b, object defaultValue) : base(typeof(clsPerformerActions), defaultValue)
		{
		}
	}

	public class clsPropPerformerPropDesc : clsPropertyDesc
	{
		public bool bRestrictToOwner;
		public bool bAllowInPlaceEdit = true;

		public clsPropPerformerPropDesc()
		{
			objProperty = new clsPropPerformerProp();
		}
	}

	public class PropFieldDesc : clsPropertyDesc
	{
		public fnShowSelectionDialog ShowFieldsDialog;

		public PropFieldDesc() : base(typeof(EPField), null)
		{
		}
	}

	/// <summary>A compare logic: an enumLogicType, its name or its number.</summary>
	public class PropLogicTypeDesc : clsPropertyDesc
	{
		public PropLogicTypeDesc() : base(null, enumLogicType.Equal)
		{
		}
	}

	/// <summary>A link to one of the host's data tables.</summary>
	public class PropDataBindDesc : clsPropertyDesc
	{
		public PropDataBindDesc(short id, bool b, object defaultValue) : base(typeof(DataBind), defaultValue)
		{
		}
	}

	public class PropTableBindDesc : clsPropertyDesc
	{
		public PropTableBindDesc(short id, bool b, object defaultValue) : base(typeof(DataBind), defaultValue)
		{
		}
	}

	public class PropDropTypesDesc : clsPropertyDesc
	{
		public PropDropTypesDesc(short id, bool b, object defaultValue) : base(typeof(DropTypes), defaultValue)
		{
		}
	}

	public class PropDropDataDesc : clsPropertyDesc
	{
		public DropTypes dataTypes;

		public PropDropDataDesc(short id, bool b, object defaultValue) : base(typeof(DropData), defaultValue)
		{
		}
	}

	/// <summary>An int chosen from a list of choices built at design time.</summary>
	public class PropDynamicNumberDesc : clsPropertyDesc
	{
		private List<KeyValuePair<int, string>> choices = new List<KeyValuePair<int, string>>();

		public PropDynamicNumberDesc(short id, bool b, bool third) : base(typeof(int), 0)
		{
		}

		public void Clear()
		{
			choices.Clear();
		}

		public void AddItem(int value, string text)
		{
			choices.Add(new KeyValuePair<int, string>(value, text));
		}

		public int GetCount()
		{
			return choices.Count;
		}

		public int GetValue(int index)
		{
			return choices[index].Key;
		}
	}

	/// <summary>A cursor property's value: the name of one of System.Windows.Forms.Cursors, "Default" where none is chosen.</summary>
	[Serializable]
	public class EPCursor
	{
		public string Name = "Default";

		public EPCursor()
		{
		}

		public EPCursor(string name)
		{
			Name = name;
		}

		public Cursor cur
		{
			get { return (Cursor)typeof(Cursors).GetProperty(Name).GetValue(null, null); }
		}
	}

	public static class clsPropCursor
	{
		public static EPCursor ToEPCursor(object value)
		{
			return value as EPCursor ?? new EPCursor();
		}
	}

	public static class PropDataBind
	{
		public static DataBind ToDataBind(object value)
		{
			return value as DataBind ?? new DataBind();
		}
	}

	public static class PropDropTypes
	{
		public static DropTypes ToDropTypes(object value)
		{
			return value as DropTypes ?? new DropTypes();
		}
	}

	public static class PropLogicType
	{
		public static enumLogicType ToLogicType(object value)
		{
			if (value is enumLogicType)
			{
				return (enumLogicType)value;
			}
			string s = value as string;
			if (s != null)
			{
				return (enumLogicType)Enum.Parse(typeof(enumLogicType), s, true);
			}
			return (enumLogicType)clsProperty.ToInt(value);
		}
	}
}
