// The scene and prefab registry: what the designer put in each scene and prefab, with only the
// objects and fields the scripts use. Art is blank placeholder sprites.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// Builds every scene and prefab in code with the Build helpers. Register maps scene names to
    /// builder methods in Engine.scenes and prefab paths to factories in Resources.registry. The
    /// scene builders themselves load prefabs by those paths.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            // Tutorial3 is CanvasTutorial2 opened from the main game, and both rotate tutorial
            // names build the same scene.
            Engine.scenes["Load"] = LoadScene;
            Engine.scenes["Home"] = Home;
            Engine.scenes["MainGameNewLogic"] = () => MainGame(false);
            Engine.scenes["MainGameRotateNewLogic"] = () => MainGame(true);
            Engine.scenes["Tutorial1"] = () => Tutorial<CanvasTutorial1>(false, false);
            Engine.scenes["Tutorial2"] = () => Tutorial<CanvasTutorial2>(false, false);
            Engine.scenes["Tutorial3"] = () => Tutorial<CanvasTutorial2>(false, true);
            Engine.scenes["TutorialRotate"] = () => Tutorial<CanvasTutorialRotate>(true, false);
            Engine.scenes["TutorialRotate1"] = () => Tutorial<CanvasTutorialRotate>(true, false);
            // Prefabs are registered here, before Host loads any scene, because the scene builders
            // load prefabs through Resources.
            Prefabs();
        }

        /// <summary>
        /// The registry stores a factory rather than an object, so the build runs each time the
        /// entry is invoked. Registering a path again replaces the earlier factory.
        /// </summary>
        static void Prefab(string path, System.Func<GameObject> build) => Resources.registry[path] = () => build();

        static GameObject SpriteObj(string name, Transform parent = null)
        {
            var go = Obj(name, parent);
            // The sprite is a blank one named after the object.
            go.AddComponent<SpriteRenderer>().sprite = Sprite(name);
            return go;
        }

        /// <summary>A sprite object with one script on it.</summary>
        static GameObject SpriteObj<T>(string name) where T : Component
        {
            var go = SpriteObj(name);
            go.AddComponent<T>();
            return go;
        }

        static GameObject Particle(string name)
        {
            var go = Obj(name);
            go.AddComponent<ParticleSystem>();
            go.AddComponent<ParticleSystemRenderer>();
            return go;
        }

        static GameObject ImageObj(string name, Transform parent = null)
        {
            var go = Obj(name, parent);
            go.AddComponent<Image>().sprite = Sprite(name);
            return go;
        }

        /// <summary>
        /// Numbered sprites: Sprites("skin1", 7) gives skin1_0 through skin1_6.
        /// </summary>
        static List<Sprite> Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => Sprite(name + "_" + i)).ToList();

        // ---- Load: the managers kept across scenes --------------------------------------------

        static void LoadScene()
        {
            Camera();
            // global:: selects the game's LoadScene component rather than this method of the same
            // name.
            Comp<global::LoadScene>("LoadScene");
            var audio = Obj("AudioManager").AddComponent<AudioManager>();
            // Every public AudioClip field gets a clip named after the field, so none of them is
            // left null.
            foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
                f.SetValue(audio, new AudioClip { name = f.Name });
            var skin = Obj("SkinManager").AddComponent<SkinManager>();
            // The four skin lists and the shadow list all have 7 sprites, so an index valid in one
            // is valid in all.
            skin.skin1 = Sprites("skin1", 7);
            skin.skin2 = Sprites("skin2", 7);
            skin.skin3 = Sprites("skin3", 7);
            skin.skin4 = Sprites("skin4", 7);
            skin.shadowImages = Sprites("shadow", 7);
            Obj("MagicHatManager").AddComponent<MagicHatManager>();
            Obj("AdsManager").AddComponent<AdsManager>();
            Obj("LocalizationManager").AddComponent<LocalizationManager>();
            Obj("FirebaseRemoteConfig").AddComponent<FirebaseRemoteConfig>();
            Obj("LeaderboardManager").AddComponent<LeaderboardManager>();
            Obj("Purchaser").AddComponent<Purchaser>();
            // Built through Build.Canvas, so this canvas gets panelBgr and panelMain if it is a
            // CanvasGame, and its fields are filled.
            Canvas<CanvasBackground>("CanvasBackground");
            Obj("CellMoldImageList").AddComponent<CellMoldImageList>();
            Canvas<CanvasLeaf>("CanvasLeaf");
        }

        // ---- Home ------------------------------------------------------------------------------

        static void Home()
        {
            Camera();
            var canvas = Obj("Canvas");
            canvas.AddComponent<Canvas>();
            // CanvasHome is placed under a separate Canvas object rather than built by
            // Build.Canvas, so no panelBgr or panelMain are made and Fill puts its children
            // directly under CanvasHome.
            var home = Obj("CanvasHome", canvas.transform).AddComponent<CanvasHome>();
            // These fields are set before Fill, which skips fields that already hold a live
            // object, so they keep these objects and names.
            home.buttonMoreGames = Obj("ButtonMoreGames", home.transform).AddComponent<ButtonMoreGames>();
            home.buttonMoreGames.icon = home.buttonMoreGames.gameObject.AddComponent<Image>();
            home.buttonMoreGames.gameObject.AddComponent<Button>();
            home.btnMoregames = Button("ButtonMoregame", home.transform);
            // Fill makes the remaining UI fields and wires the ButtonX methods; the panelVideo and
            // btnGift lines below rely on objects it made.
            Fill(home);
            home.panelVideo.AddComponent<DOTweenAnimation>();
            // sprActive is one of the blank sprites Fill made, named after its field.
            home.btnGift.image.sprite = home.sprActive;
        }

        // ---- Main game (normal and rotate) -----------------------------------------------------

        static void MainGame(bool rotate)
        {
            Camera();
            Obj("GameLogicController").AddComponent<GameLogicController>();
            var grid = Obj("DynamicGrid").AddComponent<DynamicGrid>();
            // A 6 by 6 grid, which Show prints with cell (r,c) at x = c - 2.5, y = 2.5 - r.
            grid.rows = 6;
            grid.cols = 6;
            grid.gridSize = new Vector2(6, 6);
            grid.cellSprite = Sprite("cell_mold");

            var noti = Obj("NotificationBoard").AddComponent<NotificationBoardManager>();
            // The SpriteRenderer is added by hand because Fill only fills fields and adds nothing
            // to the component's own object.
            noti.gameObject.AddComponent<SpriteRenderer>();
            Fill(noti);

            var board = Obj("BoardLogic").AddComponent<BoardLogic>();
            board.isRotateMode = rotate;
            // One block prefab per ListPosition.listPos entry, the same count Prefabs registers,
            // so every path loaded here has a factory.
            board.blockPrefabs = Enumerable.Range(0, ListPosition.listPos.Count).Select(n => Resources.Load<GameObject>("Prefabs/Blocks/Block (" + n + ")")).ToList();
            board.spawnPoints = new List<Transform>
            {
                Obj("Slot 0", null, -2.2f, -5f).transform, Obj("Slot 1", null, 0, -5f).transform, Obj("Slot 2", null, 2.2f, -5f).transform
            };
            board.counterPrefab = Resources.Load<GameObject>("Prefabs/Counter");
            board._particlePrefab = Resources.Load<GameObject>("Prefabs/particle_square");
            board.flyingScorePrefab = Resources.Load<GameObject>("Prefabs/FlyingScore");
            board.particleClearBoard = Resources.Load<GameObject>("Prefabs/particle_clear_board");
            // The same notification board that was built and filled above.
            board.notiManager = noti;

            Obj("MagicHatEffectManager").AddComponent<MagicHatEffectManager>();
            var canvas = Obj("Canvas");
            canvas.AddComponent<Canvas>();
            var main = Obj("CanvasMainGame", canvas.transform).AddComponent<CanvasMainGame>();
            main.transitionWhenInit = false;
            Fill(main);
            // These positions are set after Fill, because Fill creates the objects at their
            // parent's origin.
            main.buttonMagicHat.transform.position = new Vector3(2.6f, 5.2f, 0);
            main.buttonPause.transform.position = new Vector3(-2.6f, 5.2f, 0);
            main.txtScore.transform.position = new Vector3(0, 5.2f, 0);
            main.txtBestScore.transform.position = new Vector3(0, 6.2f, 0);
            // The score texts start at "0" so Show lists them from the first frame; Show skips
            // empty texts.
            main.txtScore.text = "0";
            main.txtBestScore.text = "0";
        }

        // ---- Tutorials: the first board generation ---------------------------------------------

        static void Tutorial<T>(bool rotate, bool fromMainGame) where T : Component
        {
            Camera();
            var controller = Obj("GameController").AddComponent<GameController>();
            // One builder serves every tutorial scene; only T, rotate and fromMainGame differ
            // between them.
            controller.tutorialMode = true;
            controller.isRotateMode = rotate;
            var holder = Obj("BoardHolder");
            var board = Obj("Board", holder.transform).AddComponent<Board>();
            board.CellMoldPrefab = Resources.Load<GameObject>("Prefabs/CellMold");
            board.CounterPrefab = Resources.Load<GameObject>("Prefabs/RowColCounter");
            board.FlyingScorePrefab = Resources.Load<GameObject>("Prefabs/FlyingScore");
            board.LightLinePrefab = Resources.Load<GameObject>("Prefabs/LightLine");
            board.ParticleClearBoard = Resources.Load<GameObject>("Prefabs/particle_clear_board");
            board.ParticalSquarePrefab = Resources.Load<GameObject>("Prefabs/particle_square");
            // Set before Fill, so Fill leaves it alone and it gets no Image, unlike the
            // GameObjects Fill makes.
            board.boardShadow = Obj("boardShadow", board.transform);
            Fill(board);
            var spawn = Obj("SpawnManager").AddComponent<SpawnManager>();
            spawn.ShapePrefab = Resources.Load<GameObject>("Prefabs/Shape");
            // Three molds at y = -4.5, one for each of the shapes Show lists as Shape1 to Shape3.
            spawn.Mold1 = Obj("Mold1", spawn.transform, -2.2f, -4.5f);
            spawn.Mold2 = Obj("Mold2", spawn.transform, 0, -4.5f);
            spawn.Mold3 = Obj("Mold3", spawn.transform, 2.2f, -4.5f);
            Obj("MagicHatEffectManager").AddComponent<MagicHatEffectManager>();
            var canvas = Obj("Canvas");
            canvas.AddComponent<Canvas>();
            // The tutorial object is named after its type, for example CanvasTutorial2.
            var tutorial = Obj(typeof(T).Name, canvas.transform).AddComponent<T>();
            if (tutorial is CanvasTutorial2 tutorial2)
            {
                tutorial2.isCallFromMainGame = fromMainGame;
                // Made before Fill as a plain object at the top right, matching the main game's
                // magic hat position, instead of an Image at the origin.
                tutorial2.buttonMagicHat = Obj("buttonMagicHat", tutorial.transform, 2.6f, 5.2f);
            }
            Fill(tutorial);
            if (tutorial is CanvasTutorial2 panel)
            {
                // Fill attaches ButtonOk only to the button it finds by field name (buttonOk
                // matches case-insensitively), so buttonOk2 is wired here by hand.
                Wire(panel.buttonOk2, panel, "ButtonOk");
                // Opened from the main game the layout holds only buttonOk2, else Back and Ok.
                panel.buttonOk2.gameObject.SetActive(fromMainGame);
                panel.buttonBack.gameObject.SetActive(!fromMainGame);
                panel.buttonOk.gameObject.SetActive(!fromMainGame);
            }
        }

        // ---- Prefabs ---------------------------------------------------------------------------

        static void Prefabs()
        {
            // n is copied into number so each factory keeps its own index instead of the loop
            // variable's final value.
            for (int n = 0; n < ListPosition.listPos.Count; n++)
            {
                int number = n;
                Prefab("Prefabs/Blocks/Block (" + n + ")", () =>
                {
                    var block = Obj("Block (" + number + ")");
                    block.AddComponent<BlockBehavior>();
                    var cells = ListPosition.listPos[number];
                    for (int i = 0; i < cells.Length; i++)
                    {
                        // Each cell sits at its listPos offset at z = -1, with a SpriteRenderer
                        // and a SingleBlock whose value Show prints.
                        var cell = Obj("SingleBlock " + i, block.transform, cells[i].x, cells[i].y, -1);
                        cell.AddComponent<SpriteRenderer>();
                        cell.AddComponent<SingleBlock>();
                    }
                    return block;
                });
            }
            // Comp fills the counter's UI fields with named children, which Show leaves out of its
            // text list.
            Prefab("Prefabs/Counter", () => Comp<Counter>("Counter").gameObject);
            Prefab("Prefabs/CellMold", () => SpriteObj<CellMold>("CellMold"));
            Prefab("Prefabs/RowColCounter", () =>
            {
                var counter = Comp<RowColCounter>("RowColCounter");
                counter.gameObject.AddComponent<Animation>();
                return counter.gameObject;
            });
            Prefab("Prefabs/LightLine", () => SpriteObj<LightLineManager>("LightLine"));
            Prefab("Prefabs/Shape", () =>
            {
                var shape = Obj("Shape");
                shape.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
                // The Cell template is a root object made once per Shape build and shared as
                // cellPrefab by both Shape and ShapeBehavior.
                var cell = SpriteObj("Cell");
                cell.AddComponent<Cell>();
                shape.AddComponent<Shape>().cellPrefab = cell;
                shape.AddComponent<ShapeBehavior>().cellPrefab = cell;
                return shape;
            });
            Prefab("Prefabs/FlyingTextTutorial", () => Obj("FlyingTextTutorial").AddComponent<TextMesh>().gameObject);
            Prefab("Prefabs/Button_GotIt", () => SpriteObj<ButtonTutorial>("Button_GotIt"));
            // A foreach variable is fresh on each pass in C#, so each factory keeps its own name
            // without a copy.
            foreach (var name in new[] { "TutorialOverlay", "TutorialOverlay1" })
                Prefab("Prefabs/" + name, () =>
                {
                    var overlay = Obj(name);
                    SpriteObj("sprite", overlay.transform);
                    return overlay;
                });
            Prefab("Prefabs/FlyingScore", () => Comp<FlyinScoreManager>("FlyingScore").gameObject);
            foreach (var name in new[] { "particle_square", "particle_clear_board", "particle_star_gift", "particle_star_magichat",
                         "particle_star_explosion", "particle_best_score_day_mode", "particle_best_score_night_mode" })
                Prefab("Prefabs/" + name, () => Particle(name));
            foreach (var name in new[] { "LightHat", "LightHat_day_mode", "prefab_light_effect" })
                Prefab("Prefabs/" + name, () => SpriteObj(name));
            Prefab("Prefabs/hint_rotate_object", () => SpriteObj<HintRotate>("hint_rotate_object"));
            // The root is named Hand so that its clone matches Show's "Hand(Clone)" check.
            Prefab("Prefab/Hand", () =>
            {
                var hand = Obj("Hand");
                SpriteObj("TENXV2_Hand", hand.transform);
                return hand;
            });

            // Canvas prefabs go through Build.Canvas unless their layout differs, as in the
            // hand-built ones below.
            Prefab("Prefab/Canvas/CanvasSetting", () => Canvas<CanvasSetting>("CanvasSetting").gameObject);
            Prefab("Prefab/Canvas/CanvasMoregames", () => Canvas<CanvasMoregames>("CanvasMoregames").gameObject);
            Prefab("Prefab/Canvas/CanvasPause", () =>
            {
                // The canvas is its own overlay (panelBgr): hiding the panel leaves it inactive
                // until ButtonPause shows it again.
                var pause = Obj("CanvasPause");
                pause.AddComponent<Canvas>();
                pause.AddComponent<Image>();
                var panel = pause.AddComponent<CanvasPause>();
                // panelBgr is the canvas object itself, so Show lists this panel only while that
                // object is active.
                panel.panelBgr = pause;
                panel.panelMain = Obj("panelMain", pause.transform);
                return Fill(panel).gameObject;
            });
            Prefab("Prefab/Canvas/CanvasGameoverAsk", () => Canvas<CanvasGameoverAsk>("CanvasGameoverAsk").gameObject);
            Prefab("Prefab/Canvas/CanvasGameOverAds", () => Canvas<CanvasGameoverAds>("CanvasGameOverAds").gameObject);
            Prefab("Prefab/Canvas/CanvasGameOver", () =>
            {
                var panel = Canvas<CanvasGameover>("CanvasGameOver");
                // parentTranform points back at the panel's own transform.
                panel.parentTranform = panel.transform;
                return panel.gameObject;
            });
            Prefab("Prefab/Canvas/CanvasBuyMagicHat", () => Canvas<CanvasBuyMagichHat>("CanvasBuyMagicHat").gameObject);
            Prefab("Prefab/Canvas/CanvasShare", () =>
            {
                var share = Obj("CanvasShare");
                share.AddComponent<Canvas>();
                var panel = share.AddComponent<CanvasShareSocial>();
                panel.panelBgr = Obj("panelBgr", share.transform);
                panel.panelBgr.AddComponent<Image>();
                // panelMain is a sibling of panelBgr here, not its child as Build.Canvas makes it,
                // so deactivating panelBgr does not hide panelMain.
                panel.panelMain = Obj("panelMain", share.transform);
                // The board picture sits in a frame whose size the capture reads.
                var frame = Obj("frame", panel.panelMain.transform);
                // Set before Fill so the image stays inside frame; Fill would otherwise put it
                // directly under panelMain.
                panel.imgBoardResult = Obj("imgBoardResult", frame.transform).AddComponent<Image>();
                return Fill(panel).gameObject;
            });
            Prefab("Prefab/Canvas/CanvasSkin", () =>
            {
                var skin = Canvas<CanvasSkin>("CanvasSkin");
                // Canvas has already run Fill, which makes nothing for list fields, so both lists
                // are built here. buttons[i] and txtNames[i] pair by index, for ButtonSkin1 to
                // ButtonSkin4.
                skin.buttons = Enumerable.Range(1, 4).Select(i => Button("ButtonSkin" + i, skin.panelMain.transform)).ToList();
                skin.txtNames = skin.buttons.Select(b => Obj("txtName", b.transform).AddComponent<Text>()).ToList();
                return skin.gameObject;
            });
            Prefab("Prefab/Canvas/CanvasRankingShowNotiUpdate", () => Canvas<CanvasShowNoti>("CanvasRankingShowNotiUpdate").gameObject);
            Prefab("Prefab/Canvas/CanvasRankingCongrat", () => Canvas<CanvasShowRanking>("CanvasRankingCongrat").gameObject);
            Prefab("Prefab/Canvas/CanvasYourRanking", () =>
            {
                var ranking = Canvas<CanvasYourRanking>("CanvasYourRanking");
                // Seven enabled and seven disabled medal sprites, matching the seven scroll images
                // below.
                ranking.listMedalEnable = Sprites("medal", 7);
                ranking.listMedalDisable = Sprites("medal_off", 7);
                var scroll = Obj("scrollView", ranking.panelMain.transform).AddComponent<ScrollViewController>();
                scroll.panel = (RectTransform)Obj("panel", scroll.transform).transform;
                scroll.center = (RectTransform)Obj("center", scroll.transform).transform;
                // Medal images are laid out 300 apart along x under panel, so medal 3 sits at x =
                // 900.
                scroll.imgs = Enumerable.Range(0, 7).Select(i => Obj("medal " + i, scroll.panel, i * 300).AddComponent<Image>()).ToArray();
                ranking.scrollView = scroll;
                return ranking.gameObject;
            });
            Prefab("Prefab/Canvas/Bonus/CanvasBonus", () => Canvas<CanvasBonus>("CanvasBonus").gameObject);
            // The bonus item prefabs are UI image objects rather than sprite renderers.
            foreach (var name in new[] { "Hat", "Light", "Bonus", "Bomb", "Circle" })
                Prefab("Prefab/Canvas/Bonus/" + name, () => ImageObj(name));
            Prefab("Prefab/Canvas/Gift/CanvasGift", () => Canvas<CanvasGift>("CanvasGift").gameObject);
            Prefab("Prefab/Canvas/Gift/prefab_box", () => SpriteObj("prefab_box"));
            Prefab("Prefab/Canvas/Gift/prefab_light_effect", () => SpriteObj("prefab_light_effect"));
            Prefab("Prefab/Canvas/Gift/prefab_text", () => Obj("prefab_text").AddComponent<TextMesh>().gameObject);
            Prefab("Prefab/Canvas/panel", () => ImageObj("panel"));
        }
    }
}
