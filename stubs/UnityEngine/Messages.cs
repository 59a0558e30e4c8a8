// Stand-in for Unity's message delivery (SendMessage and the magic methods), its serializer's
// defaults, and Instantiate's deep copy with references remapped into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	internal static class Messages
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] found;
			if (cache.TryGetValue((type, name), out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetMethods(All | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			return cache[(type, name)] = list.ToArray();
		}

		/// <summary>Calls the named method of one behaviour; returns what it returns, or null when it has none.</summary>
		internal static object Invoke(MonoBehaviour mb, string name, object value)
		{
			return Call(mb, name, value, out bool _);
		}

		static object Call(Component c, string name, object value, out bool found)
		{
			found = false;
			foreach (MethodInfo m in Find(c.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args;
				if (ps.Length == 0) args = null;
				else if (value == null || ps[0].ParameterType.IsInstanceOfType(value)) args = new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				else continue;
				found = true;
				try { return m.Invoke(c, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			}
			return null;
		}

		internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			if (!Deliver(go, name, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			Visit(go, name, value, ref any);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		static void Visit(GameObject go, string name, object value, ref bool any)
		{
			if (!go.activeInHierarchy) return;
			any |= Deliver(go, name, value);
			foreach (Transform c in go.transform) Visit(c.gameObject, name, value, ref any);
		}

		/// <summary>Calls the named method on every behaviour of an active object; true when one has it.</summary>
		static bool Deliver(GameObject go, string name, object value)
		{
			bool any = false;
			if (!go.activeInHierarchy) return false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (mb.destroyed) continue;
				Call(mb, name, value, out bool found);
				any |= found;
			}
			return any;
		}

		internal static void SendToAll(GameObject go, string name, object value)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
				if (mb.awoken && !mb.destroyed) Call(mb, name, value, out bool _);
		}
	}

	/// <summary>Which fields Unity serializes, and the values its serializer gives them.</summary>
	internal static class Serialization
	{
		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
						yield return f;
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		/// <summary>Strings become empty, lists and arrays empty, serializable classes created: as a loaded scene has them.</summary>
		internal static void FillDefaults(object target, int depth = 0)
		{
			if (depth > 6) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null) { if (IsPlainClass(f.FieldType)) FillDefaults(f.GetValue(target), depth + 1); continue; }
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, string.Empty);
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType) f.SetValue(target, Activator.CreateInstance(t));
				else if (IsPlainClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object v = Activator.CreateInstance(t);
					FillDefaults(v, depth + 1);
					f.SetValue(target, v);
				}
			}
		}

		static bool IsPlainClass(Type t) { return t.IsClass && t != typeof(string) && !t.IsArray && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t); }
	}

	internal static class Cloner
	{
		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(go, null, map);
			foreach (var pair in map)
			{
				Component src = pair.Key as Component;
				if (src == null || src is Transform) continue;
				CopyFields(src, pair.Value, map);
			}
			copy.transform.localPosition = go.transform.position;
			copy.transform.localRotation = go.transform.rotation;
			foreach (var pair in map)
				if (pair.Value is MonoBehaviour) Host.ComponentAdded((Component)pair.Value);
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			dst.layer = src.layer; dst.tag = src.tag; dst.activeSelfFlag = src.activeSelfFlag;
			map[src] = dst; map[src.transform] = dst.transform;
			if (parent != null) dst.transform.SetParent(parent, false);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObjectRef = dst;
				dst.components.Add(n);
				map[c] = n;
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabled) ((Behaviour)n).SetEnabledQuiet(false);
			}
			foreach (Transform child in src.transform) CopyTree(child.gameObject, dst.transform, map);
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			Type type = src.GetType();
			IEnumerable<FieldInfo> fields = src is Object && type.Assembly == typeof(Object).Assembly
				? AllFields(type) : Serialization.Fields(type);
			foreach (FieldInfo f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) yield return f;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			// A null string, array, list or serializable-class field stays null in the copy here,
			// whereas Unity's serializer gives the clone an empty string, an empty array or list,
			// or a new instance, as FillDefaults does for scene objects.
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (t.IsArray)
			{
				Array a = (Array)v, r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList && t.IsGenericType)
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) r.Add(CopyValue(e, map));
				return r;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object r = Activator.CreateInstance(t);
				CopyFields(v, r, map);
				return r;
			}
			return v;
		}
	}
}
