// The scene table's entry for the shuffling levels (Shuffling and ZooScene): the rows, columns and
// spots that swap, and the objects of the four sets (wizard, brains, junkyard, zoo).
using System.Linq;
using UnityEngine;

namespace GamePlayer
{
    public static partial class SceneTable
    {
        /// <summary>An object that slides (RowMover) with the HitPoint that the rays aim at.</summary>
        static GameObject Mover(GameObject go)
        {
            Add<RowMover>(go);
            Make<HitPoint>("hitPoint", go).transform.position = go.transform.position;
            return go;
        }

        static GameObject[] Targets(string name, int count, GameObject parent) =>
            Enumerable.Range(0, count).Select(i => Obj(name + i, parent, true, 3f * i + 1f, 12f)).ToArray();

        static void Shuffling()
        {
            var shuffle = Level<ShufflingCardsScene>(2);
            Add<GameSceneADs>(shuffle.gameObject);
            var game = shuffle.gameGO = Obj("gameGO");
            shuffle.rows = Enumerable.Range(1, 4).Select(r => Mover(Obj("row" + r, game, true, 0f, 2f * r))).ToArray();
            shuffle.cols = Enumerable.Range(1, 5).Select(c => Mover(Obj("col" + c, game, true, 2f * c, 0f))).ToArray();
            GameObject[] SpotColumn(int c) => Column("spot", c, 4).Select(s => { s.transform.SetParent(game.transform); return Mover(s); }).ToArray();
            shuffle.cardSpotsCol1 = SpotColumn(1);
            shuffle.cardSpotsCol2 = SpotColumn(2);
            shuffle.cardSpotsCol3 = SpotColumn(3);
            shuffle.cardSpotsCol4 = SpotColumn(4);
            shuffle.cardSpotsCol5 = SpotColumn(5);
            shuffle.cardSpots = Spots("spot14", 14, 7);

            var wizard = shuffle.gandalfStuff = Obj("gandalfStuff", game);
            Add<BeamParam>(shuffle.gandalf = Animated("gandalf", wizard));
            Add<GandalfCOntroller>(shuffle.gandalf);
            shuffle.Wave = Prefab("Wave");
            Add<BeamWave>(shuffle.Wave);
            shuffle.Shot2 = Prefab("Shot2");
            Add<LineRenderer>(shuffle.Shot2);
            Add<BeamParam>(shuffle.Shot2);
            Add<Animator>(shuffle.gandalfToCat = Obj("gandalfToCat", wizard, false));
            shuffle.gandalfAccessories = Enumerable.Range(0, 2).Select(i =>
            {
                var accessory = Obj("gandalfAccessory" + i, wizard, false);
                Add<StuffThrower>(accessory).targets = Targets("accessoryTarget" + i + "_", 2, wizard);
                return accessory;
            }).ToArray();
            foreach (string bubble in new[] { "gBubble1", "gBubble2", "pBubble1" })
                Obj(bubble, wizard, false);

            var brains = shuffle.brainsStuff = Obj("brainsStuff", game);
            shuffle.brains = Enumerable.Range(0, 4).Select(i =>
            {
                var brain = Obj("brain" + i, brains);
                Make<ParticleSystem>("electricity" + i, brain);
                return brain;
            }).ToArray();

            var junkyard = shuffle.junkYardStuff = Obj("junkYardStuff", game);
            shuffle.junkman = Obj("junkman", junkyard, true, 5f, 10f);
            Add<Animator>(shuffle.junkman);
            Make<ParticleSystem>("shotgunFire", shuffle.junkman);
            Make<BatterySpinner>("battery", junkyard);
            shuffle.junkmanSteps = Targets("junkmanStep", 2, junkyard);
            Add<BeamParam>(shuffle.gandalf2 = Obj("gandalf2", junkyard, false));
            foreach (string hidden in new[] { "gandalfFire", "gandalfLight", "gandalfBubble", "manBubble", "playerBubble" })
                Obj(hidden, junkyard, false);

            var zoo = shuffle.zooStuff = Obj("zooStuff", game);
            shuffle.monkey = Obj("monkey", zoo, true, 0f, 12f);
            Add<MonkeyController>(shuffle.monkey).anim = Add<Animator>(shuffle.monkey);
            Idle<CrocodileController>("crocodile", zoo);
            Idle<HedgehogController>("hedgehog", zoo);
            Idle<PandaController>("panda", zoo);
            Idle<Panda>("babyPanda", zoo);
            Add<Animator>(shuffle.player = Obj("player", zoo));
            shuffle.zooSteps = Targets("zooStep", 2, zoo);
            shuffle.booPrefab = Prefab("boo");
            var thrower = Add<StuffThrower>(shuffle.booPrefab);
            thrower.targets = new GameObject[2];
            thrower.enabled = false;
            shuffle.booTarget1 = Obj("booTarget1", zoo, true, 1f, 8f);
            shuffle.booTargets = Targets("booTarget", 3, zoo);

            shuffle.junkmanIntroGO = Obj("junkmanIntroGO", null, false);
            var boogieMan = Make<BoogieMan>("boogieMan", shuffle.junkmanIntroGO);
            boogieMan.target = Obj("introTarget", shuffle.junkmanIntroGO, true, 4f, 0f).transform;
            boogieMan.target2 = Obj("introTarget2", shuffle.junkmanIntroGO, true, 8f, 0f).transform;
        }
    }
}
