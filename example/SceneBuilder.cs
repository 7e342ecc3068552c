/*
 * What the Unity editor does for a scene: objects made and parented, components added, their
 * serialized fields wired. A reference that the scene leaves unset gets a blank placeholder object
 * named after its field, so that it can be found and clicked by that name; missing art and sounds
 * are blank assets named the same way.
 */
using System;
using System.Reflection;
using UnityEngine;
using TMPro;

public static class SceneBuilder
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// A scene root is built inactive, so that every Awake sees wired fields when it is set active.
    /// </summary>
    public static Transform Root(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root.transform;
    }

    public static GameObject Object(string name, Transform parent, bool active = true)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        obj.SetActive(active);
        return obj;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Object(name, parent).AddComponent<T>();
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        TextMeshProUGUI tmp = Add<TextMeshProUGUI>(name, parent);
        tmp.text = text;
        return tmp;
    }

    public static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }

    public static void Set(object target, string field, object value)
    {
        FindField(target.GetType(), field).SetValue(target, value);
    }

    static FieldInfo FindField(Type type, string field)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, Fields);
            if (info != null) return info;
        }
        throw new ArgumentException("No field " + field);
    }

    /// <summary>
    /// Gives every unset serialized reference of the component that is an engine type (not one of
    /// the game's own scripts) a placeholder under parent, or a blank asset.
    /// </summary>
    public static void Fill(Component component, Transform parent)
    {
        for (Type type = component.GetType(); type.Assembly == typeof(App.GameUtility).Assembly; type = type.BaseType)
        {
            foreach (FieldInfo info in type.GetFields(Fields))
            {
                Type fieldType = info.FieldType;
                bool serialized = info.IsPublic || info.GetCustomAttribute<SerializeField>() != null;
                if (!serialized || info.IsInitOnly || !typeof(UnityEngine.Object).IsAssignableFrom(fieldType) ||
                    fieldType.Assembly != typeof(GameObject).Assembly || info.GetValue(component) as UnityEngine.Object != null)
                {
                    continue;
                }

                object value;
                if (fieldType == typeof(GameObject))
                    value = Object(info.Name, parent);
                else if (fieldType == typeof(Transform) || fieldType == typeof(RectTransform))
                    value = Object(info.Name, parent).transform;
                else if (typeof(Component).IsAssignableFrom(fieldType))
                    value = Object(info.Name, parent).AddComponent(fieldType);
                else
                    value = Activator.CreateInstance(fieldType);

                if (value is UnityEngine.Object asset && !(value is Component) && !(value is GameObject))
                    asset.name = info.Name;
                info.SetValue(component, value);
            }
        }
    }

    public static T[] Assets<T>(Type names) where T : UnityEngine.Object, new()
    {
        string[] all = Enum.GetNames(names);
        T[] assets = new T[all.Length];
        for (int i = 0; i < all.Length; i++) assets[i] = Asset<T>(all[i]);
        return assets;
    }
}
