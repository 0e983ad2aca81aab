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
        static T Level<T>(int sceneNumber, bool countdown = true) where T : MonoBehaviour
        {
            var level = Obj("Level");
            var scene = Add<T>(level);
            var manager = Add<GameManager>(level);
            manager.sceneNumber = sceneNumber;
            var canvas = Make<Canvas>("gameCanvas");
            Add<CanvasScaler>(canvas.gameObject);
            manager.gameCanvas = canvas;
            manager.turnsLeftText = Make<Text>("turnsLeftText", canvas.gameObject);
            if (countdown) Add<CountdownTimer>(level).text = manager.turnsLeftText;
            manager.cardPrefabs = Enumerable.Range(0, 10).Select(CardPrefab).ToArray();
            manager.animAnimals = animalNames.Select(name => Picture(name, true)).ToArray();
            manager.countingHighLights = new[] { Obj("countingHighLight0", null, false), Obj("countingHighLight1", null, false) };
            manager.fireworks = Enumerable.Range(0, 10).Select(i => Make<ParticleSystem>("firework" + i)).ToArray();
            manager.noteGO = Obj("noteGO", null, false);
            Add<Image>(ButtonTo("boosterButton", canvas.gameObject, manager, "BoosterActivated").gameObject);
            var inactiveBooster = Add<Button>(Obj("inactiveBoosterButton", canvas.gameObject));
            if (typeof(T).GetMethod("GetBoosterButtonPushed") != null) inactiveBooster.onClick.AddListener(scene, "GetBoosterButtonPushed");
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
            Add<CardController>(root);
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

        /// <summary>A card spot with its CardSpot column and row (1 at the bottom), placed by them.</summary>
        static GameObject Spot(string name, int column, int row)
        {
            var spot = Add<CardSpot>(Obj(name, null, true, 2f * column, 2f * row));
            spot.column = column;
            spot.row = row;
            return spot.gameObject;
        }

        static GameObject[] Spots(string name, int count, int columns) =>
            Enumerable.Range(0, count).Select(i => Spot(name + "_" + i, i % columns + 1, i / columns + 1)).ToArray();

        static GameObject[] Column(string name, int column, int rows) =>
            Enumerable.Range(0, rows).Select(i => Spot(name + column + "_" + i, column, i + 1)).ToArray();

        /// <summary>Fills the level's five spot arrays FIELD1 to FIELD5, one a column of that many rows.</summary>
        static void Columns(Component level, string field, int rows)
        {
            for (int column = 1; column <= 5; column++)
                level.GetType().GetField(field + column).SetValue(level, Column(field + "_", column, rows));
        }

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
            Make<BubbleSpot>("bubbleSpot");
            basic.mineStuff = Obj("mineStuff", null, false);
            Add<MineController>(basic.mineStuff);
            var clock = Make<TimeShower>("timeShower", basic.mineStuff);
            clock.timeToComplete = 120;
        }
    
        static void Dropping()
        {
            var drop = Level<DroppingCardsScene>(1);
            Add<GameSceneADs>(drop.gameObject);
            Columns(drop, "card20Spots", 4);
            Columns(drop, "cardSpots", 10);
            Obj("snow", null, false);
        }

        static void PickCard()
        {
            var pick = Level<PickCardScene>(3, false);
            Columns(pick, "cardSpots", 4);
            pick.cardSpots12 = Spots("spot12", 12, 4);
            pick.cardSpots6 = Spots("spot6", 6, 3);
        }
    
        static void Sliding()
        {
            var slide = Level<SlidingCardScene>(5);
            Add<GameSceneADs>(slide.gameObject);
            Columns(slide, "card20Spots", 4);
            Columns(slide, "cardSpots", 10);
            slide.endLine = Obj("endLine", null, true, 0f, 1f);
        }
    }
}
