// Helpers for the scene builders: objects with components, and the Inspector's fields filled with plain children.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static class SceneKit
    {
        // A new object under the parent, with a component of T whose still-null fields get plain children.
        public static T Make<T>(string name, Transform parent = null, Action<T> set = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            T component = go.AddComponent<T>();
            set?.Invoke(component);
            Fill(component);
            return component;
        }

        public static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        // A template object (a prefab): it runs no script and no lookup finds it.
        public static T Prefab<T>(string name) where T : Component
        {
            T component = Make<T>(name);
            EngineLoop.MakeAsset(component.gameObject);
            return component;
        }

        // Fills each public field that is still null, as the scene's Inspector would: a child object of the field's type
        // named after the field (a template for fields named *Prefab or fab*), a placeholder sprite, clip or texture.
        public static void Fill(Component component, int depth = 0)
        {
            foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(component) != null || f.FieldType.IsArray || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), true))
                {
                    continue;
                }
                Type type = f.FieldType;
                bool template = f.Name.Contains("Prefab") || f.Name.StartsWith("fab");
                object value = null;
                if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture2D))
                {
                    var placeholder = (Object)Activator.CreateInstance(type);
                    placeholder.name = f.Name;
                    value = placeholder;
                }
                else if (type == typeof(GameObject))
                {
                    GameObject go = template ? new GameObject(f.Name) : Child(f.Name, component.transform);
                    if (template)
                    {
                        EngineLoop.MakeAsset(go);
                    }
                    value = go;
                }
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && depth < 3)
                {
                    GameObject go = template ? new GameObject(f.Name) : Child(f.Name, component.transform);
                    Component c = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
                    if (type.Assembly != typeof(Object).Assembly)
                    {
                        Fill(c, depth + 1);
                    }
                    if (template)
                    {
                        EngineLoop.MakeAsset(go);
                    }
                    value = c;
                }
                if (value != null)
                {
                    f.SetValue(component, value);
                }
            }
        }

        // A tappable template (a slot): its script, an Image and a Button.
        public static T Slot<T>(string name) where T : Component
        {
            T slot = Prefab<T>(name);
            slot.gameObject.AddComponent<Image>();
            slot.gameObject.AddComponent<Button>();
            return slot;
        }

        // A flying template (a bullet or missile): a trigger box and a kinematic body, so that it meets what it flies into.
        public static T Missile<T>(T missile) where T : Component
        {
            missile.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            missile.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            return missile;
        }

        // A button whose click calls the target's public method, as a persistent listener set in the Inspector.
        public static Button Button(string name, Transform parent, Object target, string method)
        {
            var button = Child(name, parent).AddComponent<Button>();
            button.gameObject.AddComponent<Image>();
            button.onClick.AddPersistentListener(target, method);
            return button;
        }

        // Moves the objects under the parent, as the scene's hierarchy holds them.
        public static void Under(GameObject parent, params Component[] children)
        {
            foreach (Component child in children)
            {
                child.transform.SetParent(parent.transform, false);
            }
        }

        public static void Listen(Button button, Object target, string method)
        {
            button.onClick.AddPersistentListener(target, method);
        }

        // Makes the object a button whose click calls the target's method.
        public static void Listen(GameObject go, Object target, string method)
        {
            Listen(go.AddComponent<Button>(), target, method);
        }

        // A CanvasGroup as a panel's own close code leaves it: hidden and taking no taps.
        public static void Closed(GameObject go)
        {
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            group.blocksRaycasts = false;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Child(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }
    }
}
