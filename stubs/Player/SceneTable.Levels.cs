// The scene table's entries for the card levels, and what they share: the level object with its
// GameManager, the card, animal and gem prefabs, the score and turns/time texts, the booster buttons.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class SceneTable
    {
        static readonly string[] animalNames = { "cat", "dog", "pig", "cow", "duck", "frog", "lion", "bear", "fox", "owl", "seal", "goat" };

        /// <summary>The level object: the level's own component first (its Start runs before GameManager's),
        /// then GameManager with its prefabs, the countdown, and the objects that several components share.</summary>
        static T Level<T>(int sceneNumber) where T : MonoBehaviour
        {
            var level = Obj("Level");
            var scene = Add<T>(level);
            var manager = Add<GameManager>(level);
            manager.sceneNumber = sceneNumber;
            var canvas = Make<Canvas>("gameCanvas");
            Add<CanvasScaler>(canvas.gameObject);
            manager.gameCanvas = canvas;
            manager.turnsLeftText = Make<Text>("turnsLeftText", canvas.gameObject);
            Add<CountdownTimer>(level).text = manager.turnsLeftText;
            manager.cardPrefabs = Enumerable.Range(0, 10).Select(CardPrefab).ToArray();
            manager.animAnimals = animalNames.Select(name => Picture(name, true)).ToArray();
            manager.countingHighLights = new[] { Obj("countingHighLight0", null, false), Obj("countingHighLight1", null, false) };
            manager.fireworks = Enumerable.Range(0, 10).Select(i => Make<ParticleSystem>("firework" + i)).ToArray();
            manager.noteGO = Obj("noteGO", null, false);
            Add<Image>(ButtonTo("boosterButton", canvas.gameObject, manager, "BoosterActivated").gameObject);
            var inactiveBooster = ButtonTo("inactiveBoosterButton", canvas.gameObject, scene, "GetBoosterButtonPushed");
            inactiveBooster.enabled = false;
            Add<Image>(inactiveBooster.gameObject);
            manager.boosterButtonInActive = inactiveBooster.gameObject;
            ButtonTo("backButton", canvas.gameObject, scene, "Exit");
            return scene;
        }

        /// <summary>A card prefab: the root holds the Button (onClick to Card.Turn) and CardPosition,
        /// a child holds Card and the Animator.</summary>
        static GameObject CardPrefab(int theme)
        {
            var root = Prefab("card" + theme);
            Add<CardPosition>(root);
            var face = Obj("cardFace", root);
            Add<Animator>(face);
            Add<Button>(root).onClick.AddListener(Add<Card>(face), "Turn");
            return root;
        }

        /// <summary>An animal (with its UniversalAnimalController) or gem prefab, with its picture.</summary>
        static GameObject Picture(string name, bool animal)
        {
            var root = Prefab(name);
            Add<SpriteRenderer>(root).sprite = new Sprite { name = name };
            if (animal) Add<UniversalAnimalController>(root).anim = Add<Animator>(root);
            return root;
        }

        static GameObject[] Spots(string name, int count, int columns) =>
            Enumerable.Range(0, count).Select(i => Obj(name + "_" + i, null, true, 2f * (i % columns), 2f * (i / columns))).ToArray();

        static void Basic20Scene()
        {
            var basic = Level<BasicScene>(4);
            var level = basic.gameObject;
            var timer = Add<TimerControlThingie>(level);
            timer.enabled = false;
            timer.text = level.GetComponent<GameManager>().turnsLeftText;
            Add<GameSceneADs>(level);
            basic.cardSpots4 = Spots("spot4", 4, 2);
            basic.cardSpots6 = Spots("spot6", 6, 3);
            basic.cardSpots12 = Spots("spot12", 12, 4);
            basic.cardSpots20 = Spots("spot20", 20, 5);
            basic.gems = Enumerable.Range(0, 10).Select(i => Picture("gem" + i, false)).ToArray();
            foreach (string hidden in new[] { "introBubble", "introBubble2", "introBubble3", "introBubble4", "treasure", "snow", "resultBubble", "bonusBubble" })
                Obj(hidden, null, false);
            basic.mineStuff = Obj("mineStuff", null, false);
            Add<MineController>(basic.mineStuff);
            var clock = Make<TimeShower>("timeShower", basic.mineStuff);
            clock.timeToComplete = 120;
        }
    }
}
