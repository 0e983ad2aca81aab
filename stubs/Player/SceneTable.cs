// The player's scene table, standing in for the Unity scenes, which are not here: one entry a scene
// name that the game loads, creating the objects and components that the code reaches with the
// inspector values it needs. Every other field is filled by one shared helper with a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GamePlayer
{
    public static partial class SceneTable
    {
        static readonly Dictionary<string, Action> entries = new Dictionary<string, Action>
        {
            ["LoadingScene"] = LoadingScene,
            ["TerrainMapScene"] = TerrainMapScene,
            ["Basic20Scene"] = Basic20Scene,
            ["Dropping"] = Dropping,
            ["PickCard"] = PickCard,
            ["Shuffling"] = Shuffling,
            ["ZooScene"] = Shuffling,
            ["MovingPackScene"] = MovingPackScene,
            ["ZMovementScene"] = ZMovementScene,
            ["Sliding"] = Sliding,
            ["StartStoryScene"] = StartStoryScene,
            ["LambsScene"] = LambsScene,
            ["Dumpster"] = Dumpster,
            ["CrossroadScene"] = CrossroadScene,
            ["SnowBlowScene"] = SnowBlowScene,
            ["EndScene"] = EndScene,
            ["MapScene"] = MapScene,
            ["MapPageController"] = MapPageController,
            ["LevelOpener"] = LevelOpener,
            ["TrailerController"] = TrailerController,
        };

        public static Action Find(string name) =>
            entries.TryGetValue(name, out Action build) ? () => { build(); Make<DebugStuff.ConsoleToGUI>("ConsoleToGUI"); FillBlanks(); } : null;

        static void LoadingScene()
        {
            Make<SceneLoader>("Loader");
            Scaler();
        }

        // ---- helpers shared by the entries ----

        /// <summary>A new scene object, under the parent if one is given, at (x, y).</summary>
        static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0f, float y = 0f)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.position = new Vector3(x, y, 0f);
            go.SetActive(active);
            return go;
        }

        /// <summary>A new scene object with a component of the given type.</summary>
        static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component => Add<T>(Obj(name, parent, active));

        static T Add<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

        /// <summary>A button object whose onClick calls a no-argument method of the target.</summary>
        static Button ButtonTo(string name, GameObject parent, Object target, string method, float x = 0f, float y = 0f)
        {
            var button = Add<Button>(Obj(name, parent, true, x, y));
            button.onClick.AddListener(target, method);
            return button;
        }

        static GameObject[] Objs(string name, int count, GameObject parent = null, bool active = true) =>
            Enumerable.Range(0, count).Select(i => Obj(name + i, parent, active, 10f * i)).ToArray();

        /// <summary>An object kept outside the running scene, as a prefab is.</summary>
        static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { isPrefab = true };
            return go;
        }

        static readonly BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();

        /// <summary>Fills each null public or [SerializeField] field of the scene's components: an engine
        /// type with a blank object named after the field (one object a name, with each component asked
        /// for), a game class with the instance of that class in the scene.</summary>
        static void FillBlanks()
        {
            assets.Clear();
            var behaviours = Engine.SceneObjects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
            foreach (var component in behaviours)
                for (Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var field in t.GetFields(InstanceFields))
                    {
                        if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                        if (!typeof(Object).IsAssignableFrom(field.FieldType) || field.GetValue(component) as Object != null) continue;
                        field.SetValue(component, Blank(field.Name, field.FieldType, behaviours));
                    }
        }

        static Object Blank(string name, Type type, List<MonoBehaviour> behaviours)
        {
            bool engineType = type.Namespace?.StartsWith("UnityEngine") == true;
            if (typeof(Component).IsAssignableFrom(type) && !engineType)
                return behaviours.FirstOrDefault(b => type.IsInstanceOfType(b));
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Engine.SceneObjects.FirstOrDefault(o => o.name == name) ?? new GameObject(name);
                return type == typeof(GameObject) ? go : go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (!assets.TryGetValue((name, type), out Object asset))
                assets[(name, type)] = asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
    }
}
