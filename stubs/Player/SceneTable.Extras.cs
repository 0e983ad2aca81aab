// The scene table's entries for the parts that no level scene holds: the older map (MapScene), which
// nothing in the game loads; the page switcher (MapPageController), the level menu (LevelOpener) and
// the trailer (TrailerController), each started by its name.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class SceneTable
    {
        static readonly int[] rewardedAdSteps = { 7, 19, 28, 37 };

        /// <summary>
        /// Unity builds a scene from its saved asset. This stub builds the map in code instead, so
        /// its objects carry only the components and fields set below.
        /// </summary>
        static void MapScene()
        {
            var canvas = Make<Canvas>("canvas");
            Add<CanvasScaler>(canvas.gameObject);
            Make<GameManager>("GameManager").gameCanvas = canvas;
            var map = Make<MapController>("MapController");
            map.canvas = canvas.gameObject;
            map.speed = 5f;
            map.player = Obj("player");
            Add<SpriteRenderer>(map.player);
            Add<Animator>(map.player);
            map.pages = Objs("page", 4);
            map.steps = Enumerable.Range(0, 41).Select(i =>
            {
                var step = ButtonTo("Step" + i, map.pages[Math.Min(Math.Max(i - 1, 0) / 10, 3)], map, "Step" + i, i);
                Add<Image>(step.gameObject);
                return step.gameObject;
            }).ToArray();
            map.rightButton = ButtonTo("rightButton", canvas.gameObject, map, "RightButtonPushed").gameObject;
            map.leftButton = ButtonTo("leftButton", canvas.gameObject, map, "LeftButtonPushed").gameObject;
            map.storyImage = Make<Image>("storyImage", canvas.gameObject, false);
            map.storySprites = Enumerable.Range(0, 9).Select(i => new Sprite { name = "story" + i }).ToArray();
            var ads = rewardedAdSteps.Select(i =>
            {
                var ad = Add<UnityAdsRewardedButton>(map.steps[i]);
                ad.adStep = i;
                ad.adButton = map.steps[i].GetComponent<Button>();
                Make<ChestSpinner>("chest" + i, map.steps[i]);
                Make<Text>("chestLabel" + i, map.steps[i]);
                ad.treasureBoxGlow = Make<ParticleSystem>("glow" + i, map.steps[i]);
                ad.movieLogo = Obj("movieLogo" + i, map.steps[i]);
                return ad;
            }).ToArray();
            (map.unityAds1, map.unityAds2, map.unityAds3, map.unityAds4) = (ads[0], ads[1], ads[2], ads[3]);
        }

        static void MapPageController()
        {
            var paging = Make<MapPageController>("MapPageController");
            paging.pages = Objs("page", 4, null, false);
            paging.pages[0].SetActive(true);
            paging.rightButton = ButtonTo("rightButton", null, paging, "RightButtonPushed").gameObject;
            paging.leftButton = ButtonTo("leftButton", null, paging, "LeftButtonPushed").gameObject;
        }

        static void LevelOpener()
        {
            var menu = Make<LevelOpener>("LevelOpener");
            foreach (string level in new[] { "Basic4", "Basic8", "Basic12", "Basic20", "ShufflingDiamond14", "ShufflingStraight20", "Dropping50" })
                ButtonTo(level, null, menu, level);
        }

        static void TrailerController()
        {
            var trailer = Make<TrailerController>("TrailerController");
            trailer.bubbleAanim = Make<Animator>("bubbleAanim");
            trailer.boyAnim = Make<Animator>("boyAnim");
            trailer.bubble = Obj("bubble", null, false);
        }
    }
}
