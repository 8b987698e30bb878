// Helpers that build scenes and prefabs in code, the way the designer set them up in the editor.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Build
    {
        static readonly Assembly game = typeof(CanvasGame).Assembly;

        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

        /// <summary>An object with one component, filled by Fill.</summary>
        public static T Comp<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component =>
            Fill(Obj(name, parent, x, y).AddComponent<T>());

        /// <summary>A canvas prefab or scene object: a Canvas and the panel script, filled.</summary>
        public static T Canvas<T>(string name, Transform parent = null) where T : Component
        {
            var go = Obj(name, parent);
            go.AddComponent<Canvas>();
            var c = go.AddComponent<T>();
            // A panel's content sits in panelMain, which sits in its background panelBgr.
            if (c is CanvasGame panel)
            {
                panel.panelBgr = Obj("panelBgr", go.transform);
                panel.panelBgr.AddComponent<Image>();
                panel.panelMain = Obj("panelMain", panel.panelBgr.transform);
            }
            return Fill(c);
        }

        public static Sprite Sprite(string name) => UnityEngine.Sprite.Blank(name);

        public static Button Button(string name, Transform parent, float x = 0, float y = 0)
        {
            var go = Obj(name, parent, x, y);
            go.AddComponent<Image>();
            return go.AddComponent<Button>();
        }

        /// <summary>
        /// Fills the component's unset fields of UI and object types with children named after the
        /// field, and wires each public parameterless Button... method to the button of that name.
        /// </summary>
        public static T Fill<T>(T c, params string[] wiredElsewhere) where T : Component
        {
            var content = (c as CanvasGame)?.panelMain?.transform ?? c.transform;
            var type = c.GetType();
            // The day and night buttons both toggle the theme, then show the other one.
            if (type.GetField("btnDay") != null && type.GetMethod("ButtonToggleTheme") != null)
            {
                wiredElsewhere = wiredElsewhere.Append("ButtonToggleTheme").ToArray();
                foreach (var f in new[] { "btnDay", "btnNight" })
                {
                    var b = Button(f, content);
                    type.GetField(f).SetValue(c, b);
                    Wire(b, c, "ButtonToggleTheme", "SetUpButtonChangeTheme");
                }
            }
            for (var t = type; t != null && t.Assembly == game; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (f.GetValue(c) is UnityEngine.Object o && o) continue;
                    var value = Make(f.Name, f.FieldType, content);
                    if (value != null) f.SetValue(c, value);
                }
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (!m.Name.StartsWith("Button") || m.GetParameters().Length != 0 || m.ReturnType != typeof(void) || wiredElsewhere.Contains(m.Name)) continue;
                    // A button field named after the method (buttonX or btnX for ButtonX) is that button.
                    var suffix = m.Name.Substring("Button".Length);
                    var field = type.GetField(m.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase)
                        ?? type.GetField("btn" + suffix, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                    var button = field?.GetValue(c) as Button
                        ?? content.Find(m.Name)?.GetComponent<Button>()
                        ?? Button(m.Name, content);
                    button.name = m.Name;
                    button.onClick.AddPersistentListener(c, m.Name);
                    // The sound and vibration buttons toggle, then show the one that matches the state.
                    var refresh = m.Name.StartsWith("ButtonSound") ? "InitButtonSound" : m.Name.StartsWith("ButtonVibrate") ? "InitButtonVibrate" : null;
                    if (refresh != null && type.GetMethod(refresh) != null) button.onClick.AddPersistentListener(c, refresh);
                }
            }
            return c;
        }

        static object Make(string name, Type type, Transform parent)
        {
            if (type == typeof(UnityEngine.Sprite)) return Sprite(name);
            if (type == typeof(GameObject)) { var g = Obj(name, parent); g.AddComponent<Image>(); return g; }
            if (type == typeof(Transform) || type == typeof(RectTransform)) return Obj(name, parent).transform;
            if (type == typeof(Button)) return Button(name, parent);
            if (type == typeof(Text) || type == typeof(Image) || type == typeof(TextMesh) || type == typeof(TextMeshPro)
                || type == typeof(TextMeshProUGUI) || type == typeof(SpriteRenderer) || type == typeof(Canvas))
                return Obj(name, parent).AddComponent(type);
            return null;
        }

        public static void Wire(Button button, Component target, params string[] methods)
        {
            foreach (var m in methods) button.onClick.AddPersistentListener(target, m);
        }

        public static Camera Camera(float size = 7f)
        {
            var go = Obj("Main Camera", null, 0, 0, -10);
            go.tag = "MainCamera";
            var cam = go.AddComponent<Camera>();
            cam.orthographicSize = size;
            return cam;
        }
    }
}
