// Stand-in for FMOD for Unity (FMODUnity, FMOD.Studio, FMOD.RESULT): no sound; events are logged, state is kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_EVENT_NOTFOUND, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT }

    // A handle: copies of the struct share one state object.
    public struct EventInstance
    {
        internal sealed class State
        {
            public string path;
            public bool released;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        readonly State state;

        internal EventInstance(string path) { state = new State { path = path }; }

        bool Valid => state != null && !state.released;

        /// <summary>
        /// Nothing plays: start and stop only check the handle, and the stop mode is ignored. FMOD
        /// starts playback, and ALLOWFADEOUT lets the event fade out.
        /// </summary>
        public RESULT start() => Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        public RESULT stop(STOP_MODE mode) => Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        public RESULT release() { if (!Valid) return RESULT.ERR_INVALID_HANDLE; state.released = true; return RESULT.OK; }

        public RESULT setParameterValue(string name, float value)
        {
            if (!Valid) return RESULT.ERR_INVALID_HANDLE;
            state.parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterValue(string name, out float value)
        {
            value = 0;
            if (!Valid) return RESULT.ERR_INVALID_HANDLE;
            return state.parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_EVENT_NOTFOUND;
        }
    }

    public struct Bus
    {
        internal sealed class State { public float volume = 1; }

        readonly State state;

        internal Bus(State state) { this.state = state; }

        public RESULT getVolume(out float volume, out float finalvolume)
        {
            // finalvolume just repeats volume here, while in FMOD it is the final combined volume.
            volume = finalvolume = state?.volume ?? 0;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.volume = volume;
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    public enum EmitterGameEvent { None, ObjectStart, ObjectDestroy }

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : PropertyAttribute { }

    public class RuntimeManager : MonoBehaviour
    {
        static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();

        public static void PlayOneShot(string path, Vector3 position = default) => Log(path);
        public static void PlayOneShotAttached(string path, GameObject gameObject) => Log(path);
        public static EventInstance CreateInstance(string path) => new EventInstance(path);

        // One bus per path, keeping its volume.
        public static Bus GetBus(string path)
        {
            // An unknown path creates a new bus here, while FMOD for Unity's GetBus throws
            // BusNotFoundException.
            if (!buses.TryGetValue(path, out Bus bus)) buses[path] = bus = new Bus(new Bus.State());
            return bus;
        }

        internal static void Log(string path)
        {
            if (!string.IsNullOrEmpty(path)) Debug.Log("[FMOD] " + path);
        }

        internal static void ResetState() => buses.Clear();
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;

        [NonSerialized] EventInstance instance;

        public void Play()
        {
            if (string.IsNullOrEmpty(Event)) return;
            RuntimeManager.Log(Event);
            instance = RuntimeManager.CreateInstance(Event);
            instance.start();
        }

        public void Stop()
        {
            instance.stop(STOP_MODE.ALLOWFADEOUT);
            instance.release();
        }

        void Start()
        {
            if (PlayEvent == EmitterGameEvent.ObjectStart) Play();
        }

        void OnDestroy()
        {
            if (StopEvent == EmitterGameEvent.ObjectDestroy) Stop();
        }
    }
}
