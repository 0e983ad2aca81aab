// Stand-in for Unity's Object.Instantiate: a deep copy of an object, its children and every component
// with its field values (arrays and lists copied); a reference that points inside the copied tree is
// pointed at the copy, one that points outside stays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copies = new List<Component>();
            GameObject copy;
            Engine.Suspend(true);
            try
            {
                copy = CopyTree(source, null, map, copies);
                copy.name = source.name + "(Clone)";
                copy.transform.position = position;
                copy.transform.rotation = rotation;
                Func<Object, Object> remap = o => o is null || !map.TryGetValue(o, out Object mapped) ? o : mapped;
                foreach (var component in copies)
                {
                    for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            field.SetValue(component, Remap(field.GetValue(component), remap));
                    component.AfterClone(remap);
                }
            }
            finally { Engine.Suspend(false); }
            Engine.Activate(copy);
            return copy;
        }

        static object Remap(object value, Func<Object, Object> remap)
        {
            switch (value)
            {
                case Object o: return remap(o);
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), remap), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(Remap(item, remap));
                    return listCopy;
                default: return value;
            }
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
        {
            var copy = new GameObject(source.name) { tag = source.tag, active = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components)
            {
                if (component is Transform || component.destroyed) continue;
                // ShallowCopy takes every field, private and unserialized ones too, and Remap then
                // reaches them all. Unity's Instantiate copies only serialized fields and gives
                // the others their initial values, so here a dictionary or other non-list object
                // held in a field stays shared with the source.
                var clone = (Component)component.ShallowCopy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b) b.awoken = b.started = false;
                copy.components.Add(clone);
                Engine.Register(clone);
                map[component] = clone;
                copies.Add(clone);
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, copy.transform, map, copies);
            return copy;
        }
    }
}
