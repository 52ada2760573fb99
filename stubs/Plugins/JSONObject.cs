// Stand-in for the JSONObject class the scripts were written against: a JSON value, parsed with Newtonsoft.Json, printed compact.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

public class JSONObject
{
	// NONE is the empty text: it prints nothing.
	public enum Type { NONE, NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }
	public delegate void FieldNotFound(string name);

	public Type type;
	public List<JSONObject> list;	// array elements, or object values
	public List<string> keys;
	public string str;
	public double n;
	public bool b;

	public JSONObject() : this(Type.OBJECT) {}

	public JSONObject(string text) : this(Type.NONE)
	{
		if (string.IsNullOrEmpty(text))
			return;
		JsonTextReader reader = new JsonTextReader(new StringReader(text));
		reader.DateParseHandling = DateParseHandling.None;
		reader.Read();
		Read(reader);
	}

	private JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY)
			list = new List<JSONObject>();
		if (t == Type.OBJECT)
			keys = new List<string>();
	}

	private void Read(JsonTextReader reader)
	{
		switch (reader.TokenType)
		{
		case JsonToken.StartObject:
			Become(Type.OBJECT);
			while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
			{
				keys.Add((string)reader.Value);
				reader.Read();
				list.Add(Child(reader));
			}
			break;
		case JsonToken.StartArray:
			Become(Type.ARRAY);
			while (reader.Read() && reader.TokenType != JsonToken.EndArray)
				list.Add(Child(reader));
			break;
		case JsonToken.String:
			type = Type.STRING;
			str = (string)reader.Value;
			break;
		case JsonToken.Integer:
		case JsonToken.Float:
			type = Type.NUMBER;
			n = Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
			break;
		case JsonToken.Boolean:
			type = Type.BOOL;
			b = (bool)reader.Value;
			break;
		case JsonToken.Null:
			type = Type.NULL;
			break;
		default:
			throw new JsonReaderException("Unexpected " + reader.TokenType + " at " + reader.Path);
		}
	}

	private void Become(Type t)
	{
		JSONObject o = new JSONObject(t);
		type = t;
		list = o.list;
		keys = o.keys;
	}

	private static JSONObject Child(JsonTextReader reader)
	{
		JSONObject o = new JSONObject(Type.NONE);
		o.Read(reader);
		return o;
	}

	public static JSONObject CreateStringObject(string val)
	{
		JSONObject o = new JSONObject(Type.STRING);
		o.str = val;
		return o;
	}

	public int Count { get { return list == null ? 0 : list.Count; } }

	public JSONObject this[string name] { get { return GetField(name); } }

	public void AddField(string name, string val)
	{
		AddField(name, CreateStringObject(val));
	}

	public void AddField(string name, int val)
	{
		JSONObject o = new JSONObject(Type.NUMBER);
		o.n = val;
		AddField(name, o);
	}

	private void AddField(string name, JSONObject o)
	{
		keys.Add(name);
		list.Add(o);
	}

	public JSONObject GetField(string name)
	{
		int i = keys == null ? -1 : keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	public bool HasField(string name)
	{
		return GetField(name) != null;
	}

	// The field when it exists with type t; else fail is told and null comes back.
	private JSONObject Field(string name, Type t, FieldNotFound fail)
	{
		JSONObject o = GetField(name);
		// A field of another type counts as missing here, so fail is called and the target keeps
		// its value. The JSONObject library's ref GetField forms instead read any field found by
		// name.
		if (o != null && o.type == t)
			return o;
		if (fail != null)
			fail(name);
		return null;
	}

	public bool GetField(ref int field, string name, FieldNotFound fail = null)
	{
		JSONObject o = Field(name, Type.NUMBER, fail);
		if (o != null)
			field = (int)o.n;
		return o != null;
	}

	public bool GetField(ref float field, string name, FieldNotFound fail = null)
	{
		JSONObject o = Field(name, Type.NUMBER, fail);
		if (o != null)
			field = (float)o.n;
		return o != null;
	}

	public bool GetField(ref string field, string name, FieldNotFound fail = null)
	{
		JSONObject o = Field(name, Type.STRING, fail);
		if (o != null)
			field = o.str;
		return o != null;
	}

	// The two-argument out forms set 0 / "" when the field is missing or of another type.
	public bool GetField(out int field, string name)
	{
		field = 0;
		return GetField(ref field, name, null) || HasField(name);
	}

	public bool GetField(out string field, string name)
	{
		field = string.Empty;
		return GetField(ref field, name, null) || HasField(name);
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	private void Print(StringBuilder sb)
	{
		switch (type)
		{
		case Type.NULL:
			sb.Append("null");
			break;
		case Type.STRING:
			sb.Append(JsonConvert.ToString(str));
			break;
		case Type.NUMBER:
			sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
			break;
		case Type.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		case Type.OBJECT:
		case Type.ARRAY:
			sb.Append(type == Type.OBJECT ? '{' : '[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				if (type == Type.OBJECT)
					sb.Append(JsonConvert.ToString(keys[i])).Append(':');
				list[i].Print(sb);
			}
			sb.Append(type == Type.OBJECT ? '}' : ']');
			break;
		}
	}
}
