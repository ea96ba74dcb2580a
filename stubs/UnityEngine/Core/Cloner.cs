// Stand-in for Unity's Instantiate: a deep clone of a GameObject, its children and components; references that
// point inside the cloned hierarchy are pointed at the clones, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (sourceObject == null)
            {
                // An Object that is neither a GameObject nor a Component on one is copied here
                // with MemberwiseClone, a shallow copy whose lists and other reference fields stay
                // shared with the original; Unity instead copies such an object's serialized data,
                // so Unity's copy has its own lists.
                Object copy = (Object)memberwiseClone.Invoke(original, null);
                copy.NewIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            PlayerLoop.suspended++;
            GameObject clone;
            try
            {
                clone = CloneHierarchy(sourceObject, map, false);
                clone.name = sourceObject.name + "(Clone)";
                Transform t = clone.transform;
                if (parent != null)
                {
                    t.SetParent(parent, position.HasValue);
                }
                else
                {
                    SceneRegistry.AddRoot(clone);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
            }
            finally
            {
                PlayerLoop.suspended--;
            }
            PlayerLoop.Refresh(clone);
            return original is Component ? map[original] : clone;
        }

        internal static GameObject CloneForView(GameObject prefab)
        {
            GameObject clone = CloneHierarchy(prefab, new Dictionary<Object, Object>(), PlayerLoop.buildingAsset > 0);
            if (!clone.isAsset)
            {
                SceneRegistry.AddRoot(clone);
            }
            return clone;
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, bool asset)
        {
            GameObject clone = CloneObject(source, map, asset);
            foreach (Object o in map.Values)
            {
                if (o is Component && !(o is Transform))
                {
                    Remap(o, map);
                }
            }
            return clone;
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, bool asset)
        {
            PlayerLoop.buildingAsset++;
            GameObject copy = new GameObject(source.name);
            PlayerLoop.buildingAsset--;
            copy.isAsset = asset;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            Transform from = source.transform;
            Transform to = copy.transform;
            CopyFields(from, to);
            map[from] = to;
            // Components are copied with MemberwiseClone, which also copies private fields Unity
            // does not serialize; Unity gives such fields their initializer values on the clone
            // instead.
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component cc = (Component)memberwiseClone.Invoke(c, null);
                cc.ResetClone(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in from.children)
            {
                GameObject childCopy = CloneObject(child.gameObject, map, asset);
                childCopy.transform.parentTransform = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            RectTransform a = from as RectTransform;
            RectTransform b = to as RectTransform;
            if (a != null && b != null)
            {
                b.anchorMin = a.anchorMin;
                b.anchorMax = a.anchorMax;
                b.pivot = a.pivot;
                b.sizeDelta = a.sizeDelta;
            }
        }

        static void Remap(Object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !typeof(IList).IsAssignableFrom(f.FieldType) && CopyConstructor(f.FieldType) == null)
                    {
                        continue;
                    }
                    object value = f.GetValue(target);
                    object mapped = MapValue(value, f.FieldType, map);
                    if (!ReferenceEquals(mapped, value))
                    {
                        f.SetValue(target, mapped);
                    }
                }
            }
        }

        static object MapValue(object value, Type declared, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (value is UnityEventBase)
            {
                UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(value.GetType());
                foreach (UnityEventBase.PersistentCall call in ((UnityEventBase)value).persistentCalls)
                {
                    Object target;
                    copy.persistentCalls.Add(new UnityEventBase.PersistentCall
                    {
                        target = map.TryGetValue(call.target, out target) ? target : call.target,
                        method = call.method,
                        fixedArguments = call.fixedArguments == null ? null : Array.ConvertAll(call.fixedArguments, a => MapValue(a, null, map))
                    });
                }
                return copy;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(MapValue(copy.GetValue(i), null, map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(MapValue(item, null, map));
                }
                return list;
            }
            ConstructorInfo own = CopyConstructor(type);
            if (own != null)
            {
                // a queue, set or dictionary Unity does not serialize: the clone has its own, as its field initializer
                // gives it, not the original's
                return own.Invoke(new[] { value });
            }
            if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Assembly != typeof(Cloner).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
            {
                // a serializable struct of the game's: its references are pointed at the clones too
                object copy = memberwiseClone.Invoke(value, null);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(copy, MapValue(f.GetValue(copy), f.FieldType, map));
                }
                return copy;
            }
            return value;
        }

        // The constructor that copies a collection of System.Collections.Generic other than List (which Unity
        // serializes), or null
        static ConstructorInfo CopyConstructor(Type type)
        {
            if (type.IsValueType || !type.IsGenericType || type.Namespace != "System.Collections.Generic" || type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return null;
            }
            Type[] args = type.GetGenericArguments();
            return type.GetConstructor(new[] { (args.Length == 2 ? typeof(IDictionary<,>) : typeof(IEnumerable<>)).MakeGenericType(args) });
        }
    }
}
