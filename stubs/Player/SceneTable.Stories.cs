// The scene table's entries for the story scenes: the opening story, the lambs, the dumpster, the
// crossroad, the snow-blow truck and the ending. Each places the objects that its story moves, with
// distinct positions for their targets; bubbles and screens that the code only ever shows start inactive.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class SceneTable
    {
        /// <summary>The canvas of a scene without GameManager, scaled by SceneScaler.</summary>
        static void Scaler()
        {
            var canvas = Make<CanvasScaler>("gameCanvas");
            Add<Canvas>(canvas.gameObject);
            Make<SceneScaler>("SceneScaler").gameCanvas = canvas.gameObject;
        }

        static GameObject Animated(string name, GameObject parent = null, bool active = true, float x = 0f, float y = 0f)
        {
            var go = Obj(name, parent, active, x, y);
            Add<Animator>(go);
            return go;
        }

        /// <summary>An idle animal: its controller, whose anim (where it has one) is the Animator on its object.</summary>
        static T Idle<T>(string name, GameObject parent) where T : MonoBehaviour
        {
            var go = Animated(name, parent);
            var idle = Add<T>(go);
            typeof(T).GetField("anim")?.SetValue(idle, go.GetComponent<Animator>());
            return idle;
        }

        static GameObject[] Hidden(GameObject parent, params string[] names) => names.Select(name => Obj(name, parent, false)).ToArray();

        static GameObject[] Path(string name, GameObject parent, params (float x, float y)[] points) =>
            points.Select((p, i) => Obj(name + i, parent, true, p.x, p.y)).ToArray();

        static void StartStoryScene()
        {
            Scaler();
            var story = Make<FamilyCarMover>("familyCar", null, true);
            story.transform.position = new Vector3(0f, -2f, 0f);
            story.speed = 0.05f;
            story.targets = Path("carTarget", null, (1f, -2f), (2f, -2f), (3f, -2f), (4f, -2f), (5f, -2f), (6f, -2f));
            story.w1 = Make<WheelSpinner>("w1", story.gameObject);
            story.w2 = Make<WheelSpinner>("w2", story.gameObject);
            story.w1.enabled = story.w2.enabled = false;
            story.cam = Obj("cam");
            story.camTiltPos2 = Obj("camTiltPos2");
            story.camTiltPos2.transform.rotation = Quaternion.Euler(-20f, 0f, 0f);
            story.camTarget = Obj("camTarget", null, true, 2f, 0f);
            story.boy = Animated("boy", null, true, 0f, -1f);
            story.boyTarget1 = Obj("boyTarget1", null, true, 0.6f, -1f);
            story.boyTarget2 = Obj("boyTarget2", null, true, 1.6f, -1f);
            story.dog = Animated("dog", null, true, 3f, -3f);
            story.dogTarget = Obj("dogTarget", null, true, 4f, -3f);
            story.truck = Obj("truck", null, true, 10f, 0f);
            story.truckTargets = Path("truckTarget", null, (8f, 0f), (7f, 0f), (6f, 0f), (5f, 0f), (20f, 0f));
            story.cam2Targets = Path("cam2Target", null, (4f, 0f));
            story.junkman = Animated("junkman", null, true, 9f, 0f);
            story.junkmanTargets = Path("junkmanTarget", null, (7f, -1f), (6f, -1f), (9f, 0f));
            story.presentsText = Obj("presentsText", null, false);
            story.presentsTextPositions = Path("presentsTextPosition", null, (0f, 3f), (1f, 3f));
            story.firstScreens = Hidden(null, "firstScreen0", "firstScreen1", "firstScreen2", "firstScreen3");
            story.firstScreenAnims = Enumerable.Range(0, 3).Select(i => Add<Animator>(Obj("firstScreenAnim" + i))).ToArray();
            story.startWindow = Animated("startWindow");
            Hidden(null, "smoke", "bubble", "bubble2", "bubble3", "bubble4", "jBubble1", "jBubble2", "jBubble3");
            story.skipButton = ButtonTo("skipButton", null, story, "SkipButtonPushed").gameObject;
            story.musicButton = ButtonTo("musicButton", null, story, "ToggleMusic");
        }

        static void LambsScene()
        {
            Scaler();
            var opener = Make<LambSceneOpener>("LambSceneOpener");
            var intro = Make<LambSceneController>("lambIntro", null, false);
            opener.introScript = intro.gameObject;
            intro.player = Animated("introPlayer", intro.gameObject);
            intro.pTargets = Path("introPlayerTarget", intro.gameObject, (2f, 0f));
            intro.cam = Make<Camera>("introCam", intro.gameObject).gameObject;
            intro.lamb = Idle<LambController>("lamb", intro.gameObject).gameObject;
            intro.lamb.transform.position = new Vector3(6f, 0f, 0f);
            intro.lTargets = Path("lambTarget", intro.gameObject, (4f, 0f));
            intro.bubbles = Hidden(intro.gameObject, "lambBubble0", "lambBubble1", "lambBubble2", "lambBubble3", "lambBubble4");
            intro.skipButton = ButtonTo("introSkipButton", intro.gameObject, intro, "SkipIntro").gameObject;

            var outro = Make<LambScene2>("lambOutro", null, false);
            opener.outroScript = outro.gameObject;
            outro.outro = Add<OutroScene>(outro.gameObject);
            outro.lambs = new[] { Animated("outroLamb0", outro.gameObject), Animated("outroLamb1", outro.gameObject) };
            outro.player = Animated("outroPlayer", outro.gameObject);
            outro.pTargets = Path("outroPlayerTarget", outro.gameObject, (0f, 0f), (3f, 0f), (5f, 0f));
            outro.lion = Animated("lion", outro.gameObject, true, 12f, 0f);
            outro.lionTarget = Obj("lionTarget", outro.gameObject, true, 7f, 0f);
            outro.cam = Make<Camera>("outroCam", outro.gameObject).gameObject;
            outro.lBubble = Obj("lBubble", outro.gameObject, false);
            outro.pBubble = Obj("pBubble", outro.gameObject, false);
            outro.skipButton = ButtonTo("outroSkipButton", outro.gameObject, outro, "SkipIntro").gameObject;
        }

        static void Dumpster()
        {
            Scaler();
            RenderSettings.skybox = new Material { name = "skybox" };
            var controller = Make<DumpsterSceneController>("DumpsterSceneController");
            var wizard = Make<GandalfEncounter>("gandalfEncounter", null, false);
            controller.intro1Script = wizard.gameObject;
            wizard.gPlayer = Obj("gPlayer", wizard.gameObject);
            wizard.gPlayerTargets = Path("gPlayerTarget", wizard.gameObject, (2f, 0f));
            wizard.cam = Make<Camera>("wizardCam", wizard.gameObject).gameObject;
            wizard.gCameraTargets = Path("gCameraTarget", wizard.gameObject, (0f, 3f), (0f, 3f));
            wizard.gCameraTargets[1].transform.rotation = Quaternion.Euler(0f, 30f, 0f);
            wizard.sun = Make<Light>("sun", wizard.gameObject).gameObject;
            wizard.gStaffLight = Make<Light>("gStaffLight", wizard.gameObject).gameObject;
            wizard.gandalf = Obj("gandalf", wizard.gameObject, true, 10f, 0f);
            wizard.gTargets = Path("gTarget", wizard.gameObject, (8f, 0f), (6f, 0f), (4f, 0f), (3f, 0f));
            wizard.nakkiHolder = Animated("nakkiHolder", wizard.gameObject);
            Hidden(wizard.gameObject, "foodBubble", "gandalfBubble");
            wizard.skipButton = ButtonTo("wizardSkipButton", wizard.gameObject, wizard, "SkipIntro").gameObject;

            var junkyard = Make<DumpsterScene>("dumpsterScene", null, false);
            controller.intro2Script = junkyard.gameObject;
            junkyard.cam = Make<Camera>("junkyardCam", junkyard.gameObject).gameObject;
            junkyard.player = Obj("junkyardPlayer", junkyard.gameObject);
            junkyard.pTargets = Path("junkyardPlayerTarget", junkyard.gameObject, (1f, 0f), (2f, 0f), (5f, 0f));
            junkyard.truck = Obj("junkyardTruck", junkyard.gameObject, true, 52f, 1f);
            junkyard.truckTargets = Path("junkyardTruckTarget", junkyard.gameObject, (6f, 1f));
            junkyard.junkMan = Animated("junkMan", junkyard.gameObject, true, 6f, 1f);
            junkyard.junkManTargets = Path("junkManTarget", junkyard.gameObject, (5f, 0.5f), (4f, 0f));
            junkyard.trashCan = Obj("trashCan", junkyard.gameObject, true, 3f, 0f);
            junkyard.trashCanTargets = Path("trashCanTarget", junkyard.gameObject, (6f, 4f), (8f, 1f));
            junkyard.cat = Idle<CatController>("cat", junkyard.gameObject).gameObject;
            junkyard.cat.transform.position = new Vector3(3f, -1f, 0f);
            junkyard.catTarget = Obj("catTarget", junkyard.gameObject, true, 0f, -1f);
            junkyard.brakeLights = Hidden(junkyard.gameObject, "brakeLight0", "brakeLight1");
            Hidden(junkyard.gameObject, "mumsBubble", "helpBubble");
            junkyard.skipButton = ButtonTo("junkyardSkipButton", junkyard.gameObject, junkyard, "Skip").gameObject;
        }

        static void CrossroadScene()
        {
            Scaler();
            var crossroad = Make<CrossroadController>("CrossroadController");
            crossroad.cam = Obj("cam");
            crossroad.camTargets = Path("camTarget", null, (0f, 5f));
            crossroad.questionMark = Obj("questionMark", null, false);
            ButtonTo("skipButton", null, crossroad, "SkipIntro");
        }

        static void SnowBlowScene()
        {
            Scaler();
            var truck = Make<TruckController>("truck");
            truck.transform.position = new Vector3(0f, 0f, 120f);
            truck.target2 = Obj("target2", null, true, 0f, 0f);
            truck.target2.transform.position = new Vector3(0f, 0f, 40f);
            truck.target1 = Obj("target1");
            truck.target1.transform.position = new Vector3(0f, 0f, 20f);
            truck.target = Obj("target");
            truck.dog = Animated("dog", null, true, 0f, 0f);
            truck.dogTarget1 = Obj("dogTarget1", null, true, 2f, 3f);
            truck.dogTarget2 = Obj("dogTarget2", null, true, 4f, 0f);
            ButtonTo("skipButton", null, truck, "SkipIntro");
        }

        static void EndScene()
        {
            Scaler();
            var end = Make<EndSceneController>("EndSceneController");
            end.player = Animated("player", null, true, -4f, 0f);
            end.target = Obj("target");
            end.boy = Animated("boy", null, true, 6f, 0f);
            end.boyTargets = Path("boyTarget", null, (4f, 0f), (2f, 0f));
            end.credits = Animated("credits");
            end.cam = Obj("cam");
            end.camTarget = Obj("camTarget", null, true, 0f, 5f);
            Hidden(null, "boyBubble1", "boyBubble2");
            end.exitButton = ButtonTo("exitButton", null, end, "Exit").gameObject;
            end.exitButton.SetActive(false);
        }
    }
}
