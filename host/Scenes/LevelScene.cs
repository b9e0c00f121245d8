/*
 * Registers a builder for each of six level scenes and, when one loads, builds the whole scene in
 * code. That means a SceneConfig filled for that level number, the sun, a camera carrying the
 * start countdown, the HUD, the pause menu, the score screen, the player start and the music, and
 * last the world, pickups, guests and tutorial, which all read the config. Components are wired by
 * field name through Build.Add and Build.Set. Panels that must not show at first are made inactive
 * as they are built. The score screen's two panel fields are set only after both panels exist,
 * because each panel is given the ScoreScreen when it is added.
 */
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.UI;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using PoolPartyPanic.Assets.Scripts.UI.PauseScreenScripts;
using PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using HudCanvas = PoolPartyPanic.Assets.Scripts.UI.Hud.Hud;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// "Scenes/Level/Final_levels/Level_1".."Level_6": one builder, each level with its own SceneConfig (LevelConfigs).
    /// </summary>
    public static class LevelScene
    {
        public static void Register()
        {
            for (int level = 1; level <= 6; level++)
            {
                // A copy per iteration: the lambda would otherwise capture the single loop
                // variable, and every scene would be built as level 7, its value after the loop.
                int number = level;
                // The key is the same path LevelSelectScene gives each level, so selecting level 4
                // loads the scene whose builder calls Create(4).
                UnityEngine.SceneManagement.SceneManager.RegisterScene("Scenes/Level/Final_levels/Level_" + number, () => Create(number));
            }
        }

        private static void Create(int level)
        {
            GameObject configObject = Build.Object("SceneConfig");
            // Entrance is added to this same object below, so z -30 is where the gate sits.
            configObject.transform.position = new Vector3(0f, 0f, -30f);
            SceneConfig config = Build.Add<SceneConfig>(configObject);
            // LevelConfigs.Fill sets the level's own values first; PlayerPrefab.Fill then writes
            // the player's part into config.PlayerConfig.
            LevelConfigs.Fill(config, level);
            Host.PlayerPrefab.Fill(config.PlayerConfig);
            Build.Add<Entrance>(configObject);

            GameObject sun = Build.Object("Sun");
            // The sun looks down at 50 degrees, turned 30 degrees about the vertical axis.
            sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
            Build.Add<DayNightCycle>(sun);

            // Created before the camera so the countdown image can sit on it; the rest of the hud
            // is added by CreateHud and LevelHud.Build.
            GameObject hud = Build.UIObject("Hud", null);
            Image countdown = Build.Image("Countdown", hud.transform);
            GameObject camera = Build.Object("Main Camera");
            camera.tag = "MainCamera";
            Build.Add<Camera>(camera);
            Build.Add<CountdownTimer>(camera,
                ("_image", countdown),
                ("_one", Build.Sprite("CountdownOne")),
                ("_two", Build.Sprite("CountdownTwo")),
                ("_three", Build.Sprite("CountdownThree")),
                ("_go", Build.Sprite("CountdownGo")));
            // This method adds no AudioSource to the camera, so the one read here must come with
            // the CountdownTimer component.
            AudioSource countdownSound = camera.GetComponent<AudioSource>();
            countdownSound.clip = Build.Clip("Countdown");
            // Off, so the clip does not sound as soon as the camera wakes.
            countdownSound.playOnAwake = false;
            // CreateHud must run before LevelHud.Build, which looks up the SatisfactionMeter and
            // HudCanvas that CreateHud adds.
            CreateHud(hud, config);
            LevelHud.Build(hud);

            CreatePauseMenu();
            CreateScoreScreen(config);

            Build.Add<PlayerStart>(Build.Object("PlayerStart"));
            Build.Add<BackgroundMusic>(Build.Object("BackgroundMusic"), ("Music", AudioManager.BackgroundMusic.Tropical));
            LevelWorld.Build(null, config);
            LevelPickups.Build(null, config);
            LevelGuests.Build(null, config);
            // These four builders run last and read the config filled at the top.
            LevelTutorial.Build(null, config);
        }

        private static void CreateHud(GameObject hud, SceneConfig config)
        {
            Build.Add<CanvasScaler>(hud).referenceResolution = new Vector2(1920f, 1080f);

            // The meter's slider runs from 0 to 1 and starts at 0.5, the middle.
            Transform meter = Build.Slider("SatisfactionMeter", hud.transform, 0f, 1f, 0.5f).transform;
            // Field names, spellings included, must match the component's own, since Build.Add
            // assigns each value by that name.
            SatisfactionMeter satisfaction = Build.Add<SatisfactionMeter>(meter.gameObject,
                ("SliderFill", Build.Image("Fill", meter)),
                ("Face", Build.Image("Face", meter)),
                ("SliderValue", Build.Text("Value", meter, "")),
                ("SadDevider", Build.UIObject("SadDivider", meter).transform),
                ("HappyDevider", Build.UIObject("HappyDivider", meter).transform));

            GameObject sunMeter = Build.UIObject("SunIntencityMeter", hud.transform);
            SunIntencityMeter sunIntencity = Build.Add<SunIntencityMeter>(sunMeter, ("SunIcon", Build.Image("SunIcon", sunMeter.transform, Build.Sprite("SunIcon"))));

            Transform tracker = Build.UIObject("Targets", hud.transform).transform;
            // The four state sprites come from the level's ScoreConfig, so each level can show its
            // own target graphics.
            Build.Add<HudTargetTracker>(tracker.gameObject,
                ("First", HudTarget("Target1", tracker)),
                ("Second", HudTarget("Target2", tracker)),
                ("Third", HudTarget("Target3", tracker)),
                ("UnCompleted", config.ScoreConfig.Graphics.Incompleted),
                ("Completed", config.ScoreConfig.Graphics.Completed),
                ("CantComplete", config.ScoreConfig.Graphics.Incompletable),
                ("PreCompleted", config.ScoreConfig.Graphics.Golden));

            // Added last so the two meters it is given already exist.
            Build.Add<HudCanvas>(hud, ("_satisfactionMeter", satisfaction), ("_sunIntencity", sunIntencity));
        }

        /// <summary>
        /// Each target is an image with two child texts, the text and its drop shadow, both
        /// starting empty.
        /// </summary>
        private static HudTargetTracker.HudTarget HudTarget(string name, Transform parent)
        {
            Image image = Build.Image(name, parent);
            return new HudTargetTracker.HudTarget
            {
                Image = image,
                Text = Build.Text("Text", image.transform, ""),
                Dropshadow = Build.Text("Shadow", image.transform, "")
            };
        }

        private static void CreatePauseMenu()
        {
            GameObject root = Build.UIObject("PauseMenu", null);
            GameObject modal = Build.UIObject("Modal", root.transform);
            // The whole modal starts hidden, and inside it only MainScreen stays active, so once
            // the modal shows, only the main screen is visible.
            modal.SetActive(false);
            Transform main = Build.UIObject("MainScreen", modal.transform).transform;
            Transform settings = Build.UIObject("SettingsScreen", modal.transform).transform;
            settings.gameObject.SetActive(false);
            Transform bugReport = Build.UIObject("BugReportScreen", modal.transform).transform;
            bugReport.gameObject.SetActive(false);
            // The modal is passed in the field named _model.
            PauseMenu menu = Build.Add<PauseMenu>(root, ("_mainScreenPanel", main.gameObject), ("_settingsScreenPanel", settings.gameObject), ("_model", modal));

            Build.Add<PauseMenuMainScreen>(main.gameObject,
                ("_pauseMenu", menu),
                ("_resumeButton", Build.Button("ResumeButton", main)),
                ("_settingsButton", Build.Button("SettingsButton", main)),
                ("_restartButton", Build.Button("RestartButton", main)),
                ("_backButton", Build.Button("BackButton", main)),
                ("_quitButton", Build.Button("QuitButton", main)),
                ("Target1Image", Build.Image("Target1Image", main)),
                ("Target1Text", Build.Text("Target1Text", main, "")),
                ("Target2Image", Build.Image("Target2Image", main)),
                ("Target2Text", Build.Text("Target2Text", main, "")),
                ("Target3Image", Build.Image("Target3Image", main)),
                ("Target3Text", Build.Text("Target3Text", main, "")));
            // No PauseMenuScreen value opens the bug report: the scene's button does it with plain SetActive calls.
            Build.Button("BugReportButton", main, () =>
            {
                // The main screen is hidden while the bug report shows.
                main.gameObject.SetActive(false);
                bugReport.gameObject.SetActive(true);
            });

            SettingsBuilder.Build(settings);
            // SwitchScreen takes an int, so the enum value is cast.
            Build.Button("Back", settings, () => menu.SwitchScreen((int)PauseMenu.PauseMenuScreen.MainScreen));

            // Hidden at start; BugReportScreen is given it as _succesText.
            GameObject success = Build.Text("SuccessText", bugReport, "Thank you, your bug report was sent.").gameObject;
            success.SetActive(false);
            Build.Add<BugReportScreen>(bugReport.gameObject,
                ("_pauseMenuPanel", menu),
                ("_reasonField", Build.InputField("ReasonField", bugReport)),
                ("_descriptionField", Build.InputField("DescriptionField", bugReport)),
                ("_succesText", success),
                ("_submit", Build.Button("SubmitButton", bugReport)),
                ("_cancel", Build.Button("CancelButton", bugReport, () => bugReport.gameObject.SetActive(false))));
        }

        private static void CreateScoreScreen(SceneConfig config)
        {
            GameObject root = Build.UIObject("ScoreScreen", null);
            GameObject modal = Build.UIObject("Modal", root.transform);
            modal.SetActive(false);
            // Both panels start hidden inside a hidden modal.
            Transform before = Build.UIObject("TargetsPanel", modal.transform).transform;
            before.gameObject.SetActive(false);
            Transform results = Build.UIObject("ResultsPanel", modal.transform).transform;
            results.gameObject.SetActive(false);
            // ScoreScreen is added before its panels, each of which is handed it as _scoreScreen.
            ScoreScreen scoreScreen = Build.Add<ScoreScreen>(root, ("_modal", modal));

            ScoreScreenTargetsBeforeLevelPanel targets = Build.Add<ScoreScreenTargetsBeforeLevelPanel>(before.gameObject,
                ("_scoreScreen", scoreScreen),
                ("_continueButton", Build.Button("ContinueButton", before)),
                ("_returnToMainMenuButton", Build.Button("MenuButton", before)),
                ("BouyTargetNotYetCompleted", Build.Sprite("BuoyEmpty")),
                ("BouyTargetCompleted", Build.Sprite("BuoyGold")),
                ("SatisfactionTargetText", Build.Text("SatisfactionText", before, "")),
                ("Target1Text", Build.Text("Target1Text", before, "")),
                ("Target1Star", Build.Image("Target1Buoy", before)),
                ("Target2Text", Build.Text("Target2Text", before, "")),
                ("Target2Star", Build.Image("Target2Buoy", before)),
                ("Target3Text", Build.Text("Target3Text", before, "")),
                ("Target3Star", Build.Image("Target3Buoy", before)));

            // The day's end runs through ScoreScreenResultsPanel.CheckTargets, which reads all of these.
            Slider slider = Build.Slider("SatisfactionSlider", results, 0f, 1f, 0f);
            // The fill image is made a child of the slider and set as its fillRect, so the
            // slider's value sizes it.
            slider.fillRect = (RectTransform)Build.Image("Fill", slider.transform).transform;
            ScoreScreenResultsPanel resultsPanel = Build.Add<ScoreScreenResultsPanel>(results.gameObject,
                ("_scoreScreen", scoreScreen),
                ("_returnToMainMenuButton", Build.Button("MenuButton", results)),
                ("_restartLevelButton", Build.Button("RestartButton", results)),
                ("StarTargetNotYetCompleted", Build.Sprite("StarEmpty")),
                ("StarTargetCompleted", Build.Sprite("StarNew")),
                ("StarAlreadyCompleted", Build.Sprite("StarGold")),
                ("Target1Star", Build.Image("Target1Star", results)),
                ("Target1Text", Build.Text("Target1Text", results, "")),
                ("Target2Star", Build.Image("Target2Star", results)),
                ("Target2Text", Build.Text("Target2Text", results, "")),
                ("Target3Star", Build.Image("Target3Star", results)),
                ("Target3Text", Build.Text("Target3Text", results, "")),
                ("SatisfactionTargetText", Build.Text("SatisfactionText", results, "")),
                ("SatisfactionSlider", slider),
                ("SatisfactionValue", Build.Text("SatisfactionValue", results, "")),
                ("SatisfactionFace", Build.Image("Face", slider.transform).transform),
                ("SliderGraphic", config.GuestConfig.Satisfaction.graphics),
                ("Threshold", Build.Image("Threshold", slider.transform)));

            // Set only now, after both panels exist, closing the link between ScoreScreen and the
            // panels that point back to it.
            Build.Set(scoreScreen, "_targetsBeforeLevelScreen", targets);
            Build.Set(scoreScreen, "_resultsScreen", resultsPanel);
        }
    }
}
