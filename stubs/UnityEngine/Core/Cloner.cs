// Stand-in for the Unity engine's Object.Instantiate: clones a GameObject tree with its components'
// serialized fields, pointing references inside the tree at the copies, then wakes the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// Makes a shallow memberwise copy, so reference-typed fields such as lists and
				// arrays stay shared between the original and the copy. Unity's Instantiate of a
				// ScriptableObject instead gives the copy its own copies of the serialized fields.
				Object copy = (Object)memberwiseClone.Invoke(original, null);
				copy.isDestroyed = false;
				copy.ResetId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = Engine.Deferred(() =>
			{
				bool wasAsset = Engine.BuildingAsset;
				Engine.BuildingAsset = false;
				try
				{
					GameObject root = CloneTree(go, null, map);
					foreach (var pair in map.ToList())
						if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
					root.name = go.name + "(Clone)";
					if (position.HasValue) root.transform.position = position.Value;
					else root.transform.position = go.transform.position;
					if (rotation.HasValue) root.transform.rotation = rotation.Value;
					else root.transform.rotation = go.transform.rotation;
					return root;
				}
				finally { Engine.BuildingAsset = wasAsset; }
			});
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.layer = src.layer; dst.tag = src.tag; dst.isStatic = src.isStatic;
			dst.activeSelfFlag = src.activeSelfFlag;
			if (parent != null) dst.transform.SetParent(parent, false);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.isDestroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.name = dst.name;
				dst.AttachComponent(copy);
				if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
				map[c] = copy;
				Engine.ComponentAdded(copy);
			}
			foreach (Transform child in src.transform.children.ToList()) CloneTree(child.gameObject, dst.transform, map);
			return dst;
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] f)) return f;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (fi.IsInitOnly || fi.IsNotSerialized) continue;
					if (engineType || ((fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) && Serializable(fi.FieldType)))
						list.Add(fi);
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType || t == typeof(AnimationCurve) || t == typeof(Gradient);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo fi in Fields(src.GetType()))
				fi.SetValue(dst, CopyValue(fi.GetValue(src), map, 0, fi.DeclaringType.Assembly == typeof(Object).Assembly));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool shallow)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || shallow || depth > 7) return v;
			if (v is Array arr)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, false), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) copy.Add(CopyValue(e, map, depth + 1, false));
				return copy;
			}
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return v;
			if (t.IsSerializable)
			{
				object copy = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo fi in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!fi.IsNotSerialized) fi.SetValue(copy, CopyValue(fi.GetValue(v), map, depth + 1, false));
				return copy;
			}
			return v;
		}
	}
}
