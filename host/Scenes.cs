using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Make;

namespace Host
{
    /// <summary>The host's part of the engine: project settings, the assets, and the scenes of the
    /// build as their scene files would hold them.</summary>
    public static class Scenes
    {
        public static SaveManager Save { get; private set; }
        public static SettingsGame Settings { get; private set; }

        /// <summary>Starts the game as the player does: settings, assets, scenes, then MainMenu.</summary>
        public static void Start()
        {
            Engine.Reset();
            LayerMask.SetLayerName(8, "Player");
            LayerMask.SetLayerName(9, "Enemy");
            LayerMask.SetLayerName(10, "EnergyShield");
            Save = ScriptableObject.CreateInstance<SaveManager>();
            Settings = ScriptableObject.CreateInstance<SettingsGame>();
            Engine.Build(() => Level.MakePrefabs(Save));
            Engine.RegisterScene("MainMenu", MainMenu);
            Engine.RegisterScene("Loading", Loading);
            Engine.RegisterScene("Level", Level.Build);
            Engine.RegisterScene("Credits", Credits);
            SceneManager.LoadScene("MainMenu");
            Engine.Frame();
        }

        public static GameManager Manager()
        {
            var go = Obj("GameManager");
            return Add<GameManager>(go, ("saveManager", Save), ("menuSettings", Settings));
        }

        /// <summary>The options panel: its slider and dropdown call the GameManager when changed.</summary>
        public static GameObject Options(Transform parent, GameManager gm, out Slider volume, out Dropdown resolution)
        {
            var panel = Obj("OptionsPanel", parent);
            var slider = Obj("Volume", panel.transform).AddComponent<Slider>();
            slider.value = 1;
            slider.onValueChanged.AddListener(_ => gm.ChangeVolume(slider));
            var drop = Obj("Resolution", panel.transform).AddComponent<Dropdown>();
            drop.options = new List<string> { "1920x1080", "1280x720", "1024x768" };
            drop.onValueChanged.AddListener(_ => gm.ChangeResolutions(drop));
            volume = slider;
            resolution = drop;
            return Inactive(panel);
        }

        static void MainMenu()
        {
            var gm = Manager();
            var canvas = Obj("Canvas");
            var options = Options(canvas.transform, gm, out var volume, out var resolution);
            Button("NewGame", canvas.transform, gm.EraseSaveData, () => gm.LoadScene("Loading"));
            var load = Button("LoadGame", canvas.transform, () => gm.LoadScene("Loading"));
            Button("Options", canvas.transform, () => options.SetActive(true),
                () => gm.RefreshVolumeMusic(volume), () => gm.RefreshResolutions(resolution));
            Button("Exit", canvas.transform, gm.ExitGame);
            Add<CheckSaveData>(Obj("CheckSaveData"), ("loadGameButton", load));
        }

        static void Loading()
        {
            Manager();
            var canvas = Obj("Canvas");
            var bar = Image("FillBar", canvas.transform, 0);
            var text = Text("AnyKeyText", canvas.transform);
            Add<LoadScene>(Obj("LoadScene"), ("fillBar", bar), ("anyKeyText", text));
        }

        static void Credits()
        {
            Manager();
            var panel = Obj("CreditsPanel", Obj("Canvas").transform);
            var credits = Obj("Credits", panel.transform, new Vector3(0, -200, 0));
            credits.AddComponent<Text>().text = "Thanks for playing";
            credits.AddComponent<Credits>();
        }
    }
}
