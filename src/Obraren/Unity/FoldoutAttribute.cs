/*
 * An attribute that stores a group name and a foldEverything flag for a serialized field.
 */
using UnityEngine;

namespace Obraren.Unity
{
	public class FoldoutAttribute : PropertyAttribute
	{
		public string name;

		public bool foldEverything;

		public FoldoutAttribute(string name, bool foldEverything = false)
		{
			this.foldEverything = foldEverything;
			this.name = name;
		}
	}
}
