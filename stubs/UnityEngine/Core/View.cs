// Stand-in for Unity's scenes and prefabs as files: a view file under Resources/ (extension .view) holds objects,
// one a line, indented under their parent, with their components, and the fields that must point at a particular
// object, prefab, value or list size:
//
//   # a comment
//   Canvas: Canvas, CanvasScaler          an object and its components
//     -Popup: Image                       '-' starts the object inactive
//       Title: Text
//         .Text.text = Hello              a field or property of one of its components (or .GameObject.tag)
//       Box: @Prefabs/UIBox               an instance of another view (components may follow after a comma)
//     .UIMain.title = /Canvas/Popup/Title an object (or its component of the field's type) by its path
//     .UIMain.boxPrefab = @Prefabs/UIBox  a prefab or asset under Resources/
//     .UIMain.slots = [3]                 a list or array of 3 blank elements; items may also be given, split by ';'
//     .UIMain.info.title = /Canvas/Title  a field of the serializable struct or class that a field holds
//     .Button.onClick = /Canvas:UIMain.OnButtonNew; /Canvas/Popup:GameObject.SetActive(false)
//                                         an event's persistent calls: a component's (or GameObject's) method by the
//                                         object's path, with the event's arguments or a fixed one
//
// Each field of a Unity object type that the view leaves unset gets a blank child of its declared type named
// after the field, as the inspector's references would have been filled; lists and strings start empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Builds object trees from view files under Resources/ in the format described above, standing
    /// in for loading Unity scenes and prefabs. Build reads the lines in order and keeps a stack of
    /// indent levels and objects, so each line's parent is the nearest earlier object with a
    /// smaller indent. Object lines create their objects at once, while dot lines are only queued,
    /// so a field can name any object by path, even one that comes later in the file. After every
    /// object exists, Build applies the queued values, then gives blanks to the serialized fields
    /// of each listed component that are still unset, except those set by the view, HideInInspector
    /// references and references nested more than three blanks deep. LoadPrefab raises
    /// PlayerLoop.buildingAsset while it builds and requires exactly one root. Instantiate suspends
    /// the PlayerLoop while it builds, then refreshes each root.
    /// </summary>
    public static class View
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        const int fillDepth = 3;

        sealed class Assignment
        {
            public GameObject target;
            public string component;
            public string field;
            public string value;
            public int line;
        }

        internal static GameObject LoadPrefab(string path)
        {
            PlayerLoop.buildingAsset++;
            try
            {
                List<GameObject> roots = Build(path);
                if (roots.Count != 1)
                {
                    throw new InvalidDataException(path + ".view: a prefab holds exactly one root object");
                }
                return roots[0];
            }
            finally
            {
                PlayerLoop.buildingAsset--;
            }
        }

        public static List<GameObject> Instantiate(string path)
        {
            PlayerLoop.suspended++;
            List<GameObject> roots;
            try
            {
                roots = Build(path);
            }
            finally
            {
                PlayerLoop.suspended--;
            }
            foreach (GameObject root in roots)
            {
                PlayerLoop.Refresh(root);
            }
            return roots;
        }

        static List<GameObject> Build(string path)
        {
            string file = Path.Combine(Resources.root, path + ".view");
            string[] lines = File.ReadAllLines(file);
            List<GameObject> roots = new List<GameObject>();
            List<KeyValuePair<int, GameObject>> stack = new List<KeyValuePair<int, GameObject>>();
            List<Assignment> assignments = new List<Assignment>();
            List<Component> created = new List<Component>();
            for (int n = 0; n < lines.Length; n++)
            {
                string raw = lines[n].TrimEnd();
                string text = raw.TrimStart();
                if (text.Length == 0 || text.StartsWith("#"))
                {
                    continue;
                }
                int indent = raw.Length - text.Length;
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent)
                {
                    stack.RemoveAt(stack.Count - 1);
                }
                GameObject parent = stack.Count > 0 ? stack[stack.Count - 1].Value : null;
                if (text.StartsWith("."))
                {
                    int eq = text.IndexOf('=');
                    int dot = text.IndexOf('.', 1);
                    if (parent == null || eq < 0 || dot < 0 || dot > eq)
                    {
                        throw new InvalidDataException(file + ":" + (n + 1) + ": expected .Component.field = value under an object");
                    }
                    assignments.Add(new Assignment
                    {
                        target = parent,
                        component = text.Substring(1, dot - 1),
                        field = text.Substring(dot + 1, eq - dot - 1).Trim(),
                        value = text.Substring(eq + 1).Trim(),
                        line = n + 1
                    });
                    continue;
                }
                GameObject go = CreateObject(text, file, n + 1, created);
                if (parent != null)
                {
                    go.transform.parentTransform = parent.transform;
                    parent.transform.children.Add(go.transform);
                    SceneRegistry.RemoveRoot(go);
                }
                else
                {
                    roots.Add(go);
                }
                stack.Add(new KeyValuePair<int, GameObject>(indent, go));
            }
            Dictionary<Component, HashSet<string>> set = new Dictionary<Component, HashSet<string>>();
            foreach (Assignment a in assignments)
            {
                Apply(a, roots, file, set);
            }
            foreach (Component c in created)
            {
                HashSet<string> done;
                set.TryGetValue(c, out done);
                Fill(c, done, 0);
            }
            return roots;
        }

        static GameObject CreateObject(string text, string file, int line, List<Component> created)
        {
            int colon = text.IndexOf(':');
            string name = (colon < 0 ? text : text.Substring(0, colon)).Trim();
            bool inactive = name.StartsWith("-");
            if (inactive)
            {
                name = name.Substring(1).Trim();
            }
            GameObject go = null;
            if (colon >= 0)
            {
                foreach (string part in text.Substring(colon + 1).Split(','))
                {
                    string component = part.Trim();
                    if (component.Length == 0)
                    {
                        continue;
                    }
                    if (component.StartsWith("@"))
                    {
                        GameObject prefab = Resources.Load<GameObject>(component.Substring(1));
                        if (prefab == null)
                        {
                            throw new InvalidDataException(file + ":" + line + ": no view " + component.Substring(1));
                        }
                        go = (GameObject)Cloner.CloneForView(prefab);
                        go.name = name;
                        continue;
                    }
                    if (go == null)
                    {
                        go = new GameObject(name);
                    }
                    Type type = FindType(component);
                    if (type == null)
                    {
                        throw new InvalidDataException(file + ":" + line + ": no component " + component);
                    }
                    created.Add(go.AddComponent(type));
                }
            }
            if (go == null)
            {
                go = new GameObject(name);
            }
            if (inactive)
            {
                go.SetActive(false);
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            try
            {
                Assembly.Load("Assembly-CSharp");
            }
            catch (IOException)
            {
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in SafeTypes(assembly))
                {
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
                    {
                        found = t;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            types[name] = found;
            return found;
        }

        static Type[] SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return Array.FindAll(e.Types, t => t != null);
            }
        }

        static void Apply(Assignment a, List<GameObject> roots, string file, Dictionary<Component, HashSet<string>> set)
        {
            object target = null;
            if (a.component == "GameObject")
            {
                target = a.target;
            }
            else
            {
                foreach (Component c in a.target.components)
                {
                    for (Type t = c.GetType(); t != null && target == null; t = t.BaseType)
                    {
                        if (t.Name == a.component)
                        {
                            target = c;
                        }
                    }
                }
            }
            if (target == null)
            {
                throw new InvalidDataException(file + ":" + a.line + ": " + a.target.name + " has no " + a.component);
            }
            int dot = a.field.IndexOf('.');
            if (dot > 0)
            {
                // a field of the serializable struct or class a field holds: .Component.holder.field = value
                FieldInfo holder = FindMember(target.GetType(), a.field.Substring(0, dot)) as FieldInfo;
                object inner = holder != null ? holder.GetValue(target) : null;
                FieldInfo innerField = inner != null ? inner.GetType().GetField(a.field.Substring(dot + 1)) : null;
                if (innerField == null)
                {
                    throw new InvalidDataException(file + ":" + a.line + ": " + a.component + " has no field " + a.field);
                }
                innerField.SetValue(inner, Parse(a.value, innerField.FieldType, roots, a.target, a.field, file + ":" + a.line));
                holder.SetValue(target, inner);
                return;
            }
            MemberInfo member = FindMember(target.GetType(), a.field);
            if (member == null)
            {
                throw new InvalidDataException(file + ":" + a.line + ": " + a.component + " has no field " + a.field);
            }
            Type type = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
            if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type))
            {
                object current = member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target, null);
                Wire((UnityEngine.Events.UnityEventBase)current, a.value, roots, a.target, file + ":" + a.line);
                return;
            }
            object value = Parse(a.value, type, roots, a.target, a.field, file + ":" + a.line);
            if (member is FieldInfo)
            {
                ((FieldInfo)member).SetValue(target, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(target, value, null);
            }
            Component component = target as Component;
            if (component != null)
            {
                HashSet<string> done;
                if (!set.TryGetValue(component, out done))
                {
                    set[component] = done = new HashSet<string>();
                }
                done.Add(a.field);
            }
        }

        static void Wire(UnityEngine.Events.UnityEventBase e, string text, List<GameObject> roots, GameObject owner, string where)
        {
            foreach (string item in text.Split(';'))
            {
                string call = item.Trim();
                int colon = call.IndexOf(':');
                int dot = call.IndexOf('.', colon + 1);
                if (colon < 0 || dot < 0)
                {
                    throw new InvalidDataException(where + ": expected /path:Component.Method");
                }
                GameObject go = FindPath(roots, call.Substring(0, colon));
                if (go == null)
                {
                    throw new InvalidDataException(where + ": no object " + call.Substring(0, colon));
                }
                string component = call.Substring(colon + 1, dot - colon - 1);
                string method = call.Substring(dot + 1);
                string argument = null;
                int open = method.IndexOf('(');
                if (open >= 0)
                {
                    argument = method.Substring(open + 1, method.LastIndexOf(')') - open - 1);
                    method = method.Substring(0, open);
                }
                Object target = component == "GameObject" ? (Object)go : null;
                if (target == null)
                {
                    foreach (Component c in go.components)
                    {
                        for (Type t = c.GetType(); t != null && target == null; t = t.BaseType)
                        {
                            if (t.Name == component)
                            {
                                target = c;
                            }
                        }
                    }
                }
                if (target == null)
                {
                    throw new InvalidDataException(where + ": " + go.name + " has no " + component);
                }
                MethodInfo found = null;
                for (Type t = target.GetType(); t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && m.GetParameters().Length == (argument == null ? m.GetParameters().Length : 1) && m.GetParameters().Length <= 1)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                if (found == null)
                {
                    throw new InvalidDataException(where + ": " + component + " has no method " + method);
                }
                object[] fixedArguments = argument == null ? null : new[] { Parse(argument, found.GetParameters()[0].ParameterType, roots, owner, method, where) };
                e.persistentCalls.Add(new UnityEngine.Events.UnityEventBase.PersistentCall { target = target, method = found, fixedArguments = fixedArguments });
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    return f;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                {
                    return p;
                }
            }
            return null;
        }

        static object Parse(string text, Type type, List<GameObject> roots, GameObject owner, string field, string where)
        {
            if (text == "null")
            {
                return null;
            }
            if (type == typeof(string))
            {
                return text.Replace("\\n", "\n");
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Quaternion))
            {
                float[] v = Array.ConvertAll(text.Split(','), s => float.Parse(s.Trim(), CultureInfo.InvariantCulture));
                if (type == typeof(Vector2))
                {
                    return new Vector2(v[0], v[1]);
                }
                if (type == typeof(Vector3))
                {
                    return new Vector3(v[0], v[1], v[2]);
                }
                if (type == typeof(Quaternion))
                {
                    return Quaternion.Euler(v[0], v[1], v[2]);
                }
                return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
            }
            Type element = ElementType(type);
            if (element != null)
            {
                List<object> items = new List<object>();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    int count = int.Parse(text.Substring(1, text.Length - 2));
                    for (int i = 0; i < count; i++)
                    {
                        items.Add(BlankFields(Blank(element, owner, field + i), owner, field + i));
                    }
                }
                else
                {
                    foreach (string item in text.Split(';'))
                    {
                        items.Add(Parse(item.Trim(), element, roots, owner, field, where));
                    }
                }
                return MakeCollection(type, element, items);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (text.StartsWith("@"))
                {
                    Object asset = Resources.Load(text.Substring(1), type);
                    if (asset == null)
                    {
                        throw new InvalidDataException(where + ": nothing under Resources/" + text.Substring(1));
                    }
                    return asset;
                }
                GameObject go = FindPath(roots, text);
                if (go == null)
                {
                    throw new InvalidDataException(where + ": no object " + text);
                }
                if (type == typeof(GameObject))
                {
                    return go;
                }
                Component c = go.GetComponent(type);
                if (c == null)
                {
                    throw new InvalidDataException(where + ": " + text + " has no " + type.Name);
                }
                return c;
            }
            throw new InvalidDataException(where + ": can't set a " + type.Name + " from a view");
        }

        static GameObject FindPath(List<GameObject> roots, string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject root in roots)
            {
                if (root.name == parts[0])
                {
                    if (parts.Length == 1)
                    {
                        return root;
                    }
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        static object MakeCollection(Type type, Type element, List<object> items)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in items)
            {
                list.Add(item);
            }
            return list;
        }

        // An element of a serializable struct or class gets a blank child for each of its Unity-object fields, as the
        // inspector's references would have been filled
        static object BlankFields(object item, GameObject owner, string name)
        {
            if (item == null || item is Object || item is string || item.GetType().IsPrimitive || !item.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                return item;
            }
            foreach (FieldInfo f in item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (Serialized(f) && typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(item) == null)
                {
                    f.SetValue(item, Blank(f.FieldType, owner, name + "." + f.Name));
                }
            }
            return item;
        }

        static object Blank(Type type, GameObject owner, string name)
        {
            if (type == typeof(GameObject))
            {
                return BlankChild(owner, name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract)
                {
                    return null;
                }
                GameObject child = BlankChild(owner, name);
                return typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : Resources.Placeholder(type, name);
            }
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (ElementType(type) != null)
            {
                return MakeCollection(type, ElementType(type), new List<object>());
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        static GameObject BlankChild(GameObject owner, string name)
        {
            GameObject child = new GameObject(name);
            child.isAsset = owner.isAsset;
            SceneRegistry.RemoveRoot(child);
            child.transform.parentTransform = owner.transform;
            owner.transform.children.Add(child.transform);
            return child;
        }

        static void Fill(Component c, HashSet<string> done, int depth)
        {
            if (c.GetType().Assembly == typeof(View).Assembly)
            {
                return;
            }
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(View).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || (done != null && done.Contains(f.Name)) || !Serialized(f) || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    bool reference = typeof(Object).IsAssignableFrom(f.FieldType);
                    if (reference && (depth >= fillDepth || f.IsDefined(typeof(HideInInspector), true)))
                    {
                        continue;
                    }
                    object value = Blank(f.FieldType, c.gameObject, f.Name);
                    f.SetValue(c, value);
                    if (value is Component)
                    {
                        Fill((Component)value, null, depth + 1);
                    }
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsStatic)
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }
    }
}
