// Stand-in for the engine's player: the host's API to build scenes and assets, register resources and run frames.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Set by Application.Quit; Step stops running frames once it is set.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by script callbacks (the engine logs them and goes on); also written to standard error.</summary>
        public static IReadOnlyList<Exception> Errors => errors;

        /// <summary>Clears every static state of the stand-in (not the PlayerPrefs file).</summary>
        public static void Reset()
        {
            Engine.Clear();
            Coroutines.Clear();
            Resources.Clear();
            scenes.Clear();
            errors.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            SceneManager.Reset();
            Cursor.Reset();
            Application.targetFrameRate = -1;
            QuitRequested = false;
            Physics.ResetState();
            LayerMask.ResetState();
            Random.ResetState();
            EventSystems.PointerInput.ResetState();
            FMODUnity.RuntimeManager.ResetState();
            Experimental.Input.Gamepad.ResetState();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads a registered scene now (see SceneManager.LoadScene for the end-of-frame load scripts ask for).</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as '" + name + "'");
            Load(name);
        }

        /// <summary>A new asset root (prefab): it and objects parented under it stay outside the scene and get no messages.</summary>
        public static GameObject Asset(string name) => new GameObject(name) { assetRoot = true };

        public static void RegisterResource(string path, Object asset) => Resources.Register(path, asset);

        /// <summary>Runs frames of 1/60 s in the engine's order.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Time.BeginFrame();
                Input.BeginFrame();
                Engine.RunStarts();
                if (Time.deltaTime > 0)
                {
                    Engine.Broadcast("FixedUpdate");
                    Physics.Simulate(Time.deltaTime);
                }
                Engine.Broadcast("Update");
                Coroutines.RunInvokes();
                Coroutines.RunDue();
                Engine.TickAnimators();
                Engine.Tick(Time.deltaTime);
                Engine.Broadcast("LateUpdate");
                Engine.FlushDestroy();
                if (SceneManager.pending != null)
                {
                    var name = SceneManager.pending;
                    SceneManager.pending = null;
                    Load(name);
                }
            }
        }

        /// <summary>Destroys the roots not kept by DontDestroyOnLoad, builds the scene, then Awake/OnEnable and activeSceneChanged.</summary>
        static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in GameObject.SceneObjects)
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) Engine.DestroyNow(go);
            var old = SceneManager.active;
            SceneManager.active = new Scene(name);
            Engine.building = true;
            try { build(); }
            finally { Engine.FinishBuilding(); }
            Engine.Guard(() => { SceneManager.RaiseActiveSceneChanged(old, SceneManager.active); return null; });
            Engine.FlushDestroy();
        }
    }
}
