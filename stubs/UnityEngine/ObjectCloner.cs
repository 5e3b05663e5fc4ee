// Stand-in for Unity's Object.Instantiate copying (internal): clones a GameObject with its children and components,
// copies the components' field values by reflection and points references into the source hierarchy at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class ObjectCloner
	{
		readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		readonly List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceGo = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceComponent != null)
			{
				sourceGo = sourceComponent.gameObject;
			}
			ObjectCloner cloner = new ObjectCloner();
			if (sourceGo == null)
			{
				Object copy = original.ShallowCopy();
				cloner.map[original] = copy;
				cloner.CopyFields(original, copy, typeof(Object));
				copy.objectName = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = null;
			EngineCore.Deferred(delegate
			{
				clone = cloner.CopyTree(sourceGo, null);
				clone.name = sourceGo.name + "(Clone)";
				Transform source = sourceGo.transform;
				clone.transform.position = placed ? position : source.position;
				clone.transform.rotation = placed ? rotation : source.rotation;
				foreach (KeyValuePair<Component, Component> pair in cloner.pairs)
				{
					cloner.CopyFields(pair.Key, pair.Value, typeof(Component));
				}
			});
			if (sourceComponent != null)
			{
				return (Object)cloner.map[sourceComponent];
			}
			return clone;
		}

		GameObject CopyTree(GameObject source, Transform parent)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeFlag = source.activeFlag;
			Transform st = source.transform;
			Transform ct = copy.transform;
			ct.AttachTo(parent);
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			map[source] = copy;
			map[st] = ct;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.isDestroyed)
				{
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Behaviour sb = c as Behaviour;
				if (sb != null)
				{
					((Behaviour)n).enabledFlag = sb.enabledFlag;
				}
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
				copy.AttachComponent(n);
			}
			foreach (Transform child in st.children)
			{
				CopyTree(child.go, ct);
			}
			return copy;
		}

		static bool IsBase(Type t, Type stopAt)
		{
			return t == null || t == stopAt || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);
		}

		// Copies every instance field of the classes below the engine's base classes (events and delegates are not
		// copied, as Unity does not keep them).
		void CopyFields(object source, object target, Type stopAt)
		{
			// Private fields without SerializeField, and fields Unity cannot serialize such as
			// dictionaries, are copied here as well, while a clone in Unity gets only its
			// serialized fields and keeps the rest as a new instance of the class sets them.
			for (Type t = source.GetType(); !IsBase(t, stopAt); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source)));
				}
			}
		}

		object CopyValue(object value)
		{
			if (value == null)
			{
				return null;
			}
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || type.IsValueType || value is string || value is Delegate || value is Type)
			{
				return value;
			}
			object done;
			if (map.TryGetValue(value, out done))
			{
				return done;
			}
			Array array = value as Array;
			if (array != null)
			{
				if (array.Rank != 1)
				{
					return array.Clone();
				}
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i)), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type, list.Count);
				map[value] = copy;
				foreach (object item in list)
				{
					copy.Add(CopyValue(item));
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary dict = (IDictionary)value;
				IDictionary copy = (IDictionary)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (DictionaryEntry entry in dict)
				{
					copy[CopyValue(entry.Key)] = CopyValue(entry.Value);
				}
				return copy;
			}
			// Plain data classes of the game ([Serializable]) and of the engine stand-in are copied as Unity
			// serializes them; anything else (System types, singletons, services) is shared.
			bool ownData = type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly;
			if (!ownData || (type.Namespace != null && type.Namespace.StartsWith("System")))
			{
				return value;
			}
			// The map gives one copy per source instance, so shared references and cycles stay
			// shared in the clone and a null field stays null; Unity copies serializable classes
			// by value, giving each field its own copy and a new instance in place of null.
			object plain = MemberwiseCopy(value);
			map[value] = plain;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(plain, CopyValue(f.GetValue(value)));
				}
			}
			return plain;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object MemberwiseCopy(object value)
		{
			return memberwiseClone.Invoke(value, null);
		}
	}
}
