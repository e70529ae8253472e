// Engine stand-in: Instantiate. Copies an object and its children and components into the scene;
// references inside the copied hierarchy point at the copies. As Unity serializes, a game script's
// public (or [SerializeField]) fields are copied and its other fields keep their initial values;
// the engine's and plug-ins' own components copy all their settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly stubs = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if(!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if(source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool was = Engine.loadingAsset;
			Engine.loadingAsset = false;
			GameObject clone;
			try { clone = CopyObject(source, null, map); }
			finally { Engine.loadingAsset = was; }
			clone.name = source.name + "(Clone)";
			foreach(KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
				CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == stubs);
			if(position.HasValue) clone.transform.position = position.Value;
			if(rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach(GameObject g in Engine.Hierarchy(clone))
				if(g.activeInHierarchy)
					foreach(Component c in g.components.ToList()) Engine.Awaken(c);
			return original is Component ? map[original] : clone;
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.selfActive = source.selfActive;
			if(parent != null) { go.transform.m_Parent = parent; parent.children.Add(go.transform); }
			map[source] = go;
			map[source.transform] = go.transform;
			foreach(Component c in source.components.Skip(1)) map[c] = go.AddComponentInternal(c.GetType());
			foreach(Transform child in source.transform.children) CopyObject(child.gameObject, go.transform, map);
			return go;
		}

		static bool Serialized(FieldInfo f, bool all)
		{
			if(f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if(all) return true;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType);
		}

		static bool Serializable(Type t)
		{
			if(t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if(t.IsArray) return Serializable(t.GetElementType());
			if(t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if(typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.Assembly == stubs && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all)
		{
			for(Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool allHere = all || t.Assembly == stubs;
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if(Serialized(f, allHere)) f.SetValue(to, Copy(f.GetValue(from), map));
			}
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			switch(value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for(int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
					return arr;
				case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					IList list = (IList)Activator.CreateInstance(value.GetType());
					foreach(object item in l) list.Add(Copy(item, map));
					return list;
			}
			Type type = value.GetType();
			// A struct is returned as it is, so a list or [Serializable] class inside one stays
			// shared with the original, whereas Unity gives the copy its own.
			if(type.IsValueType || type.Assembly == stubs || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
			object copy = Activator.CreateInstance(type, true);
			CopyFields(value, copy, map, false);
			return copy;
		}
	}
}
