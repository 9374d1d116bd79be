/*
 * Maps sprites to integer amounts and serves as stock, price and income alike. BaseResources comes
 * from RequiredResourcesList, and the int[] constructor maps array position i to BaseResources[i].
 * The indexer reads 0 for null or absent keys, so the helpers can read any key freely. The
 * instance methods change the list in place, while the operators work on a Copy. Sprites whose
 * texture is 1 pixel wide or high are treated as hidden by IsNeedShow.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace game
{
	[System.Serializable]
	public class ResourceList : SerializableDictionary<Sprite, int>
	{
		public int this[Sprite key]
		{
			// Unity's bool conversion makes a null or destroyed sprite read as 0. The setter adds
			// a missing key.
			get => (!key || !ContainsKey(key)) ? 0 : base[key];
			set => base[key] = value;
		}

		public static ResourceList EmptyResourceList = new ResourceList(0);

		private ResourceList(int length) : base(length) { }

		public static Sprite[] BaseResources => RequiredResourcesList.Get().baseResources;

		public ResourceList() : base(RequiredResourcesList.baseResourceCount)
		{

		}

		//Используется для получения базовых ресурсов
		/// <summary>
		/// Для получения базовых ресурсов
		/// </summary>
		public ResourceList(int[] res) : this()
		{
			// Every base sprite is zeroed first, so all base keys exist even when res is shorter.
			foreach (var rs in BaseResources)
				this[rs] = 0;

			AddBaseResource(res);
		}

		public ResourceList(Sprite key, int value) : this()
		{
			foreach (var rs in BaseResources)
				this[rs] = 0;
			AddResource(key, value);
		}

		public ResourceList AddResourceList(ResourceList resourceList)
		{
			if (resourceList == null)
				return this;

			foreach (Sprite sprite in resourceList.Keys)
			{
				if (ContainsKey(sprite))
					this[sprite] += resourceList[sprite];
				else
					this[sprite] = resourceList[sprite];
			}

			return this;
		}
		public void AddBaseResource(int[] res)
		{
			// Entries beyond BaseResources are ignored and zeros are skipped. For example, {5, 0,
			// 2} adds 5 to base sprite 0 and 2 to base sprite 2.
			int minSize = res.Length <= BaseResources.Length ? res.Length : BaseResources.Length;

			for (int i = 0; i < minSize; i++)
			{
				Sprite sprite = BaseResources[i];
				if (res[i] != 0)
				{
					if (ContainsKey(sprite))
						this[sprite] += res[i];
					else
						this[sprite] = res[i];
				}
			}
		}
		/// <summary>
		/// Returns the first key in enumeration order with a nonzero value, or null when every
		/// value is 0.
		/// </summary>
		public Sprite GetFirstResource()
		{
			foreach (Sprite key in Keys)
			{
				if (this[key] != 0)
					return key;
			}
			return null;
		}

		public void SetFirstValuse(int newValue)
		{
			// When no value is non-zero there is no first resource, and nothing is set.
			Sprite first = GetFirstResource();
			if (first)
				this[first] = newValue;
		}

		public int GetFirstValue()
		{
			// With no nonzero value, the indexer receives null and returns 0.
			return this[GetFirstResource()];
		}

		/// <summary>
		/// A key absent here is stored as the negated amount. For example, removing {wood 4} from
		/// an empty list leaves wood -4.
		/// </summary>
		public void RemResourceList(ResourceList resourceList)
		{
			foreach (Sprite sprite in resourceList.Keys)
			{
				if (ContainsKey(sprite))
					this[sprite] -= resourceList[sprite];
				else
					this[sprite] = -resourceList[sprite];
			}
		}

		public void AddResource(Sprite sprite, int count)
		{
			if (ContainsKey(sprite))
				this[sprite] += count;
			else
				this[sprite] = count;
		}

		//Creates a copy of this object
		public ResourceList Copy()
		{
			// The parameterless constructor does not prefill base keys, so the copy holds exactly
			// the source's keys.
			ResourceList resourceList = new ResourceList();
			resourceList.AddResourceList(this);
			return resourceList;
		}

		public void RemoveNegativeValues()
		{
			// Loops over a copied key list so values can be assigned while looping.
			foreach (Sprite sprite in new List<Sprite>(Keys))
				if (this[sprite] < 0)
					this[sprite] = 0;
		}

		public void RemovePositiveValues()
		{
			foreach (Sprite sprite in new List<Sprite>(Keys))
				if (this[sprite] > 0)
					this[sprite] = 0;
		}

		/// <summary>
		/// Hidden sprites are ignored, so a list holding only hidden amounts is empty.
		/// </summary>
		public bool IsEmpty()
		{
			foreach (Sprite key in Keys)
			{
				if (IsNeedShow(key) && this[key] != 0) return false;
			}
			return true;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (KeyValuePair<Sprite, int> keyValuePair in this)
			{
				stringBuilder.Append(keyValuePair.Key.name);
				stringBuilder.Append(' ');
				stringBuilder.Append(keyValuePair.Value);
				stringBuilder.Append('\n');
			}
			return stringBuilder.ToString();
		}

		public static bool IsNeedShow(Sprite _sprite)
		{
			return _sprite.texture.height > 1 && _sprite.texture.width > 1;
		}

		public static ResourceList operator +(ResourceList r1, ResourceList r2)
		{
			ResourceList r = r1.Copy();
			r.AddResourceList(r2);
			return r;
		}

		public static ResourceList operator -(ResourceList r1, ResourceList r2)
		{
			ResourceList r = r1.Copy();
			r.RemResourceList(r2);
			return r;
		}

		/// <summary>
		/// The result keeps only r1's keys; a key missing from r2 becomes 0.
		/// </summary>
		public static ResourceList operator *(ResourceList r1, ResourceList r2)
		{
			ResourceList r = r1.Copy();
			foreach (Sprite key in r1.Keys)
				if (r2.ContainsKey(key)) r[key] *= r2[key];
				else r[key] = 0;
			return r;
		}

		public static ResourceList operator *(ResourceList r1, int mul)
		{
			ResourceList r = r1.Copy();
			foreach (Sprite key in r1.Keys) r[key] *= mul;
			return r;
		}

		public static ResourceList operator /(ResourceList r1, int div)
		{
			ResourceList r = r1.Copy();
			// Integer division truncates toward zero, and a div of 0 throws DivideByZeroException.
			foreach (Sprite key in r1.Keys) r[key] /= div;
			return r;
		}

		public static bool isBase(Sprite key)
		{
			foreach (Sprite r in BaseResources)
			{
				if (key == r)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Missing keys in r1 count as 0, and keys only in r1 are not checked. Because of this,
		/// both &gt;= and &lt;= can be false for the same pair.
		/// </summary>
		public static bool operator >=(ResourceList r1, ResourceList r2)
		{

			foreach (Sprite key in r2.Keys)
				if ((r1.ContainsKey(key) ? r1[key] : 0) < r2[key])
					return false;
			return true;
		}

		public static bool operator <=(ResourceList r1, ResourceList r2)
		{
			return r2 >= r1;
		}
	}
}
