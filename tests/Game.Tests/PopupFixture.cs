/*
 * Builds popup prefabs for tests by reflection. Boot builds the game and keeps one holder object
 * for prefabs. Prefab adds a component to a named child of that holder and passes it to Wire. Wire
 * sets the fields given, then fills every public or SerializeField field that is still null, from
 * the concrete type up to MonoBehaviour. Make builds each filler: a string gets its own name, an
 * array gets three elements, and a component or GameObject gets a new child. Game components are
 * wired again in turn. The readers find parts by those child names.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class PopupFixture
{
    private static GameObject s_prefabs;

    public static void Boot()
    {
        global::Boot.Build();
        s_prefabs = GameTest.Prefabs();
        GameTest.Step();
    }

    public static T Prefab<T>(string name, params object[] fields) where T : Component => Wire(Popups.Child(s_prefabs, name).AddComponent<T>(), fields);

    // Sets the fields given, then fills the other empty serialized ones as a scene would: text keys
    // named after the field, UI parts on children named after it (without "m_"), wired in turn.
    public static T Wire<T>(T target, params object[] fields) where T : Component
    {
        GameTest.Set(target, fields);
        // The walk stops at MonoBehaviour, so engine fields are left alone. DeclaredOnly makes
        // each level report only its own fields.
        for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(target) == null)
                {
                    // For m_scoreText the child is named scoreText; tests find parts by these
                    // names.
                    f.SetValue(target, Make(target.gameObject, f.FieldType, f.Name.Replace("m_", "")));
                }
            }
        }
        return target;
    }

    private static object Make(GameObject parent, Type type, string name)
    {
        if (type.IsArray)
        {
            // Elements are named name0 to name2, for example stars0 to stars2.
            Array array = Array.CreateInstance(type.GetElementType(), 3);
            for (int i = 0; i < 3; i++)
            {
                array.SetValue(Make(parent, type.GetElementType(), name + i), i);
            }
            return array;
        }
        // Only strings, GameObjects and components are filled; every other type gets null.
        if (type == typeof(string) || type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
        {
            return type == typeof(string) ? name : null;
        }
        // A UIPopUp field points at the popup's own object rather than a new child.
        GameObject go = type == typeof(UIPopUp) ? parent : Popups.Child(parent, name);
        if (type == typeof(GameObject) || type == typeof(Transform))
        {
            return type == typeof(GameObject) ? go : go.transform;
        }
        // Renderer cannot be added directly, so a MeshRenderer is added for it.
        type = type == typeof(Renderer) ? typeof(MeshRenderer) : type;
        // AddComponent is called through reflection because the type is known only at run time.
        Component part = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
        // Game components are wired too, so their own parts are built as children beneath them.
        return type.Assembly == typeof(CurrencyManager).Assembly ? Wire(part) : part;
    }

    public static Transform Find(Component root, string path) => root.transform.Find(path);
    public static string Text(Component root, string path) => Find(root, path).GetComponent<tk2dTextMesh>().text;
    public static bool Tap(Component root, string path) => Find(root, path).GetComponent<tk2dUIItem>().SimulateClick();
    public static bool Active(Component root, string path) => Find(root, path).gameObject.activeSelf;
    /// <summary>
    /// Instantiated popups carry the (Clone) suffix; the result is null when no popup is showing.
    /// </summary>
    public static T Shown<T>(string prefabName) where T : Component => GameObject.Find(prefabName + "(Clone)")?.GetComponent<T>();
    public static bool Showing => UIPopupManager.Instance.IsCurrentlyShowingPopup;
    public static int Wallet(PurchaseCurrency currency) => CurrencyManager.Instance.GetCurrencyOwned(currency);

    public static T Show<T>(params object[] fields) where T : Component
    {
        // The prefab is named after the type, so Shown finds its clone by that name.
        UIPopupManager.Instance.DisplayPopup(Prefab<T>(typeof(T).Name, fields).gameObject);
        return Shown<T>(typeof(T).Name);
    }
}
