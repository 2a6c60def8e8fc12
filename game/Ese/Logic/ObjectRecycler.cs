using UnityEngine;
using System.Collections.Generic;

// Some users name this namespace (using Ese.Logic) and others use the pool without it, so the
// pool itself is global and the namespace is only declared.
namespace Ese.Logic
{
}

/// <summary>
/// A pool of copies of a prefab (MyObject), made up front and put away (inactive). NextFree hands
/// out a free copy, i.e. an inactive one, and activates it; the user puts it back by deactivating
/// it. When every copy is in use, one more is made.
/// </summary>
public class ObjectRecycler<T> where T : Component
{
	private T myObject;
	private List<T> objects;
	
	public ObjectRecycler(T prefab, int count)
	{
		myObject = prefab;
		objects = new List<T>(count);
		for(int i = 0; i < count; i++)
		{
			Add();
		}
	}
	
	public T MyObject
	{
		get { return myObject; }
	}
	
	public List<T> Objects
	{
		get { return objects; }
	}
	
	public T NextFree
	{
		get
		{
			T free = objects.Find(o => !o.gameObject.active);
			if(free == null)
				free = Add();
			free.gameObject.SetActiveRecursively(true);
			return free;
		}
	}
	
	T Add()
	{
		T copy = (T)Object.Instantiate(myObject);
		copy.gameObject.SetActiveRecursively(false);
		objects.Add(copy);
		return copy;
	}
}
