// The scene table's entries for the moving levels: MovingPackScene (rows sliding left and right, the
// river and the freeway with its traffic intro) and ZMovementScene (rows moving up and down).
using System.Linq;
using UnityEngine;

namespace GamePlayer
{
    public static partial class SceneTable
    {
        /// <summary>A row object with its card spots under it, one every two units from column 1.</summary>
        static GameObject[] RowSpots(GameObject row, int[] columns) =>
            columns.Select(c => Obj(row.name + "_spot" + c, row, true, 2f * c, row.transform.position.y)).ToArray();

        static GameObject Target(string name, float x, float y) => Obj(name, null, true, x, y);

        static void MovingPackScene()
        {
            var pack = Level<MovingPackScene>(6);
            Add<GameSceneADs>(pack.gameObject);
            int[] five = { 1, 2, 3, 4, 5 };
            pack.row1 = Obj("row1", null, true, 0f, 2f);
            pack.row2 = Obj("row2", null, true, 0f, 4f);
            pack.row3 = Obj("row3", null, true, 0f, 6f);
            pack.row4 = Obj("row4", null, true, 0f, 8f);
            pack.card20SpotsRow1 = RowSpots(pack.row1, five);
            pack.card20SpotsRow2 = RowSpots(pack.row2, five);
            pack.card20SpotsRow3 = RowSpots(pack.row3, five);
            pack.card20SpotsRow4 = RowSpots(pack.row4, five);
            pack.r1leftTarget = Target("r1leftTarget", -2f, 2f);
            pack.r1rightTarget = Target("r1rightTarget", 2f, 2f);
            pack.r2leftTarget = Target("r2leftTarget", -2f, 4f);
            pack.r2rightTarget = Target("r2rightTarget", 2f, 4f);
            pack.r3leftTarget = Target("r3leftTarget", -2f, 6f);
            pack.r3rightTarget = Target("r3rightTarget", 2f, 6f);
            pack.r4leftTarget = Target("r4leftTarget", -2f, 8f);
            pack.r4rightTarget = Target("r4rightTarget", 2f, 8f);
            pack.mainCamera = Make<Camera>("mainCamera");
            pack.introCamera = Make<Camera>("introCamera");

            pack.riverStuff = Obj("riverStuff");
            Add<Animator>(pack.player = Obj("player", pack.riverStuff, true, 0f, -2f));
            Idle<TurtleController>("turtle", pack.riverStuff);
            pack.riverObjectToHop = Enumerable.Range(0, 7).Select(i => Obj("riverStone" + i, pack.riverStuff, true, 1f + i, -2f)).ToArray();

            var freeway = pack.freewayStuff = Obj("freewayStuff");
            pack.freewayObjectToHop = Enumerable.Range(0, 13).Select(i => Obj("freewayHop" + i, freeway, true, 1f + i, -2f)).ToArray();
            pack.freewayPlayer = Obj("freewayPlayer", freeway);
            Add<Animator>(pack.freewayPlayer);
            var thrower = Add<StuffThrower>(pack.freewayPlayer);
            thrower.targets = new[] { Obj("dogFlight0", freeway, true, 2f, -1f), Obj("dogFlight1", freeway, true, 4f, -3f) };
            thrower.enabled = false;
            pack.freewayPlayerSpot = Obj("freewayPlayerSpot", freeway, true, 0f, -2f);
            pack.freewayPlayerIntroSpots = new[] { Obj("introSpot0", freeway, true, 0f, -5f), Obj("introSpot1", freeway, true, 3f, -5f),
                Obj("introSpot2", freeway, true, 0f, -8f), Obj("introSpot3", freeway, true, 3f, -8f) };
            pack.laneStartSpots = new[] { (-10f, -5f, 10f), (10f, -6.5f, -10f), (-10f, -8f, 10f), (10f, -9.5f, -10f) }.Select((lane, i) =>
            {
                var start = Obj("laneStart" + i, freeway, true, lane.Item1, lane.Item2);
                Make<LaneEnd>("laneEnd" + i, start).transform.position = new Vector3(lane.Item3, lane.Item2, 0f);
                return start;
            }).ToArray();
            pack.carPrefabs = new[] { "car", "truck" }.Select(name =>
            {
                var car = Prefab(name);
                Add<CarMover>(car);
                return car;
            }).ToArray();
            pack.freewayIntroBubble = Obj("freewayIntroBubble", null, false);
        }

        static void ZMovementScene()
        {
            var z = Level<ZMoving>(7);
            Add<GameSceneADs>(z.gameObject);
            int[] odd = { 1, 3, 5 }, even = { 2, 4 };
            GameObject Row(string name, float y) => Obj(name, null, true, name.EndsWith("B") ? 1f : 0f, y);
            z.row1A = Row("row1A", 2f);
            z.row1B = Row("row1B", 2f);
            z.row2A = Row("row2A", 4f);
            z.row2B = Row("row2B", 4f);
            z.row3A = Row("row3A", 6f);
            z.row3B = Row("row3B", 6f);
            z.row4A = Row("row4A", 8f);
            z.row4B = Row("row4B", 8f);
            z.card20SpotsRow1A = RowSpots(z.row1A, odd);
            z.card20SpotsRow1B = RowSpots(z.row1B, even);
            z.card20SpotsRow2A = RowSpots(z.row2A, odd);
            z.card20SpotsRow2B = RowSpots(z.row2B, even);
            z.card20SpotsRow3A = RowSpots(z.row3A, odd);
            z.card20SpotsRow3B = RowSpots(z.row3B, even);
            z.card20SpotsRow4A = RowSpots(z.row4A, odd);
            z.card20SpotsRow4B = RowSpots(z.row4B, even);
            Transform Up(GameObject row) => Target(row.name + "UpTarget", row.transform.position.x, row.transform.position.y + 1f).transform;
            Transform Down(GameObject row) => Target(row.name + "DownTarget", row.transform.position.x, row.transform.position.y - 1f).transform;
            z.r1AUpTarget = Up(z.row1A); z.r1ADownTarget = Down(z.row1A);
            z.r1BUpTarget = Up(z.row1B); z.r1BDownTarget = Down(z.row1B);
            z.r2AUpTarget = Up(z.row2A); z.r2ADownTarget = Down(z.row2A);
            z.r2BUpTarget = Up(z.row2B); z.r2BDownTarget = Down(z.row2B);
            z.r3AUpTarget = Up(z.row3A); z.r3ADownTarget = Down(z.row3A);
            z.r3BUpTarget = Up(z.row3B); z.r3BDownTarget = Down(z.row3B);
            z.r4AUpTarget = Up(z.row4A); z.r4ADownTarget = Down(z.row4A);
            z.r4BUpTarget = Up(z.row4B); z.r4BDownTarget = Down(z.row4B);
        }
    }
}
