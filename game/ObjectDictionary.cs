/*
 * Maps string keys to Transforms through a serialized list of key-value entries, and every key
 * lookup scans that list in order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ObjectDictionary
{
	[SerializeField]
		List<ObjectDictionaryValue> values;
	
	public ObjectDictionary ()
	{
		values = new List<ObjectDictionaryValue>();
	}
  
	public int Count
	{
		get {return values.Count;}
	}

	public Transform GetValue (string key)
	{
		return values[GetIndex(key)].value;
	}


	public Transform GetValue (int index)
	{
		return values[index].value;
	}

	public string GetKey (int index)
	{
		return values[index].key;
	}

	public List<ObjectDictionaryValue> ObjectList
	{
		get {return values;}
	}
	
	/// <summary>
	/// The first match wins, so a duplicate key hides later entries; a missing key gives -1, and
	/// GetValue(string) then throws.
	/// </summary>
	public int GetIndex (string key)
	{
		for (int i = 0; i < values.Count; i++)
		{
			if (values[i].key == key) return i;
		}
		return -1;
	}
}
