// Stand-in for the outside JSON helper class (global namespace) that the config code reads:
// parses with System.Text.Json; missing keys give an empty object, null or false.
using System;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSON
{
	JsonObject data = new JsonObject();

	/// <summary>
	/// The object as JSON text. Setting it parses the text; text that is not a JSON object leaves
	/// this object empty.
	/// </summary>
	public string serialized
	{
		get { return data.ToJsonString(); }
		set
		{
			data = new JsonObject();
			try
			{
				data = JsonNode.Parse(value) as JsonObject ?? new JsonObject();
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// The object under key; an empty object when the key is missing or holds no object.
	/// </summary>
	public JSON ToJSON(string key)
	{
		JSON json = new JSON();
		JsonObject child = data[key] as JsonObject;
		if (child != null)
			json.data = child;
		return json;
	}

	/// <summary>
	/// The string under key (other values as their JSON text); null when the key is missing.
	/// </summary>
	public string ToString(string key)
	{
		JsonNode node = data[key];
		if (node == null)
			return null;
		return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
	}

	/// <summary>
	/// True only when key holds the JSON value true.
	/// </summary>
	public bool ToBoolean(string key)
	{
		JsonNode node = data[key];
		return node != null && node.GetValueKind() == JsonValueKind.True;
	}
}
