/*
 * Keeps a serializable array of named object references, each with a replace flag, found by exact
 * name match. SetReference updates the matching entry or appends a new one by copying the array
 * into one a slot longer, and GetReference returns the entry's reference and flag, or null and
 * false when no name matches.
 */
using UnityEngine;
using System;

public class PrefabReferences : MonoBehaviour {

	public AssetConfig.TargetDevice TargetDevice;
	public ReferenceElement[] References;

	[Serializable]
	public class ReferenceElement
	{
		public string Name;
		public UnityEngine.Object Reference;
		public bool Replace;
	}

	public void SetReference(string name,UnityEngine.Object val,bool replace)
	{
		ReferenceElement element = GetElement(name, true);
		element.Reference = val;
		element.Replace = replace;
	}

	ReferenceElement GetElement(string name,bool _add = false)
	{
		// Only the first entry with a matching name is ever returned, so a later duplicate name is
		// never reached.
		for (int i = 0; i < References.Length; i++)
		{
			if (References[i].Name.Equals(name))
			{
				return References[i];
			}
		}

		if (_add)
		{
			ReferenceElement[] newElements = new ReferenceElement[References.Length + 1];
			Array.Copy(References, newElements, References.Length);

			ReferenceElement element = new ReferenceElement();
			element.Name = name;

			newElements[newElements.Length - 1] = element;
			References = newElements;

			return element;
		}

		return null;
	}

	public UnityEngine.Object GetReference(string name,out bool replace)
	{
		ReferenceElement element = GetElement(name);
		if (element == null)
		{
			replace = false;
			return null;
		}
		replace = element.Replace;
		return element.Reference;
	}
}
