using UnityEngine;
using System;

/// <summary>
/// One key-value entry of an ObjectDictionary.
/// </summary>
[Serializable]
public class ObjectDictionaryValue
{
	public string key;
	public Transform value;
}
