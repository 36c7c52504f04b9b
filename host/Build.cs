using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using TMPro;
using UnityEngine;

/// <summary>
/// What Unity's scene loader does for the host: makes UI objects, sets serialized fields (private
/// ones by reflection) and loads the databases from data/.
/// </summary>
public static class Build
{
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions
    {
        IncludeFields = true,
        Converters = { new JsonStringEnumConverter(), new SpriteConverter() }
    };

    /// <summary>A UI object centred at (x, y) from its parent's bottom left corner.</summary>
    public static GameObject UI(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
    {
        GameObject go = Child(name, parent, components);
        var rect = (RectTransform)go.transform;
        rect.anchorMin = rect.anchorMax = Vector2.zero;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return go;
    }

    /// <summary>A UI object that fills its parent.</summary>
    public static GameObject Fill(string name, Transform parent, params Type[] components)
    {
        GameObject go = Child(name, parent, components);
        var rect = (RectTransform)go.transform;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        return go;
    }

    /// <summary>A UI object whose components are added once it hangs under its (inactive) parent.</summary>
    public static GameObject Child(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>A text filling its parent.</summary>
    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var label = Fill(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        foreach (var (field, value) in fields) Set(component, field, value);
        return component;
    }

    /// <summary>Sets a field, or an auto-property's backing field, as the inspector would.</summary>
    public static void Set(object target, string field, object value)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, all) ?? t.GetField($"<{field}>k__BackingField", all);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static T Load<T>(string file) =>
        JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", file)), Json);

    /// <summary>The art is missing: a sprite named in the data is a blank placeholder.</summary>
    class SpriteConverter : JsonConverter<Sprite>
    {
        public override Sprite Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            new Sprite { name = reader.GetString() };

        public override void Write(Utf8JsonWriter writer, Sprite value, JsonSerializerOptions options) =>
            writer.WriteStringValue(value.name);
    }
}
