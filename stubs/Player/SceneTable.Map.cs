// The scene table's entry for the map (TerrainMapScene): its steps, pages, ad chests and treasure box.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class SceneTable
    {
        static readonly int[] levelSteps = { 0, 1, 3, 6, 7, 12, 13, 15, 17, 18, 22, 23, 24, 29, 32, 34, 35, 38, 40 };
        static readonly int[] adSteps = { 9, 19, 28, 37 };

        static void TerrainMapScene()
        {
            var canvas = Make<Canvas>("canvas");
            Add<CanvasScaler>(canvas.gameObject);
            Make<GameManager>("GameManager").gameCanvas = canvas;
            var map = Make<TerrainMapController>("TerrainMap");
            map.stepRestriction = true;
            map.canvas = canvas.gameObject;
            map.player = Obj("player");
            Add<SpriteRenderer>(map.player);
            Add<WienerController>(map.player).anim = Add<Animator>(map.player);
            map.pages = Objs("page", 4);
            map.pageCameraSpots = Objs("cameraSpot", 4);
            Idle<BirdController>("bird", map.pages[0]);
            map.steps = new GameObject[41];
            for (int i = 0; i < 41; i++)
            {
                var step = map.steps[i] = Obj("Step" + i, map.pages[Math.Min(i / 10, 3)], true, i);
                if (!levelSteps.Contains(i) && !adSteps.Contains(i)) continue;
                Add<Button>(step).onClick.AddListener(map, "Step" + i);
                if (levelSteps.Contains(i))
                {
                    Add<StepController>(step);
                    Add<Animator>(step);
                    continue;
                }
                step.tag = "ad";
                Add<SpinnerControl>(step);
                Make<ChestSpinner>("chest" + i, step);
            }
            Make<TextBlinker>("bonusLabel", map.steps[18]);
            map.rightButton = ButtonTo("rightButton", canvas.gameObject, map, "RightButtonPushed").gameObject;
            map.leftButton = ButtonTo("leftButton", canvas.gameObject, map, "LeftButtonPushed").gameObject;
            map.configButton = ButtonTo("configButton", canvas.gameObject, map, "ToggleConfig").gameObject;
            Add<ConfigRotator>(map.configButton);
            map.configWindow = Obj("configWindow", canvas.gameObject);
            Add<Animator>(map.configWindow);
            ButtonTo("musicButton", map.configWindow, map, "ToggleMusic");
            ButtonTo("privacyButton", map.configWindow, map, "OpenPrivacyPolicy");
            ButtonTo("webButton", map.configWindow, map, "Openwebpage");
            map.musicText = Make<Text>("musicText", map.configWindow);
            map.playerBoosterText = Make<Text>("playerBoosterText", canvas.gameObject);
            foreach (string bubble in new[] { "introBubble", "extraBubble", "bonusBubble", "adBubble1", "adBubble2", "arrowIntro", "homeCheckMark", "adBreakBubble" })
                Obj(bubble, null, false);

            map.map1Lamb = Obj("map1Lamb", map.pages[0]);
            Add<Animator>(Make<MapCatHide>("cat", map.pages[0]).gameObject);
            var fish = Make<MapFishController>("fish", map.pages[1]);
            fish.targets = Objs("fishTarget", 4, map.pages[1]).Select(t => t.transform).ToArray();
            fish.spots = Objs("fishSpot", 4, map.pages[1]);
            fish.go = fish.gameObject;
            map.map3Truck = Obj("map3Truck", map.pages[2]);
            var truck = Make<TruckMapController>("truckRoute", map.map3Truck);
            truck.truckTargets = Objs("truckTarget", 2, map.map3Truck);

            var ads = Make<UnityAdsButton>("UnityAds");
            ads.adButtons = adSteps.Select(i => map.steps[i].GetComponent<Button>()).ToArray();
            ads.adSteps = adSteps;
            ads.enabled = new int[4];
            ads.movieIcons = adSteps.Select(i => Obj("movieIcon" + i, map.steps[i])).ToArray();
            ads.errorIcons = adSteps.Select(i => Obj("errorIcon" + i, map.steps[i])).ToArray();
            ads.loadingIcons = adSteps.Select(i => Make<IconRoller>("loadingIcon" + i, map.steps[i]).gameObject).ToArray();
            ads.treasureBoxGlows = adSteps.Select(i => Make<ParticleSystem>("glow" + i, map.steps[i])).ToArray();
            ads.boosterAmountText = map.playerBoosterText;
            var box = Make<TreasureBoxController>("treasureBox", null, false);
            Add<Animator>(box.gameObject);
            box.boosters = new[] { Obj("booster", box.gameObject, false) };
            box.boosterBubble = Obj("boosterBubble", box.gameObject, false);
            box.failBubble = Obj("failBubble", box.gameObject, false);
            Add<Animator>(box.boosters[0]);
            ads.treasureBox = box.gameObject;
        }
    }
}
