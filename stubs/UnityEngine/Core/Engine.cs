// Stand-in for the engine's player loop internals: object registry, message dispatch, activation, destruction, frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static bool building;

        internal static void Clear()
        {
            foreach (var o in objects) { o.destroyed = true; foreach (var c in o.components) c.destroyed = true; }
            objects.Clear(); components.Clear(); toStart.Clear(); deferred.Clear(); toDestroy.Clear();
            building = false;
        }

        // ---- messages ----

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).ToList();
                // A method taking an argument is never picked for a call without one, so such a
                // message is silently skipped; Unity's SendMessage logs an error for it instead.
                m = found.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? found.FirstOrDefault(x => x.GetParameters().Length == 0);
            }
            return methods[(type, name, withArg)] = m;
        }

        /// <summary>Calls a message method by name; exceptions are logged as the engine does. Returns the method's result.</summary>
        internal static object Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
        {
            var m = Find(b.GetType(), name, hasArg || arg != null);
            if (m == null) return null;
            return Guard(() => m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null));
        }

        internal static object Guard(Func<object> action)
        {
            try { return action(); }
            catch (Exception e) { EngineHost.errors.Add(e); Console.Error.WriteLine(e); return null; }
        }

        // ---- life cycle ----

        internal static void Added(Component c)
        {
            components.Add(c);
            var go = c.gameObject;
            if (c.awoken || go.isAsset || !go.activeInHierarchy) return;
            if (building) { c.deferred = true; deferred.Add(c); }
            else Enable(c);
        }

        /// <summary>Awake (once) and OnEnable for a component whose object is now active in a scene.</summary>
        static void Enable(Component c)
        {
            if (c.destroyed || c.deferred) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour mb) { toStart.Add(mb); Call(mb, "Awake"); }
            }
            if (!c.destroyed && c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled)) EnableChanged(c, true);
        }

        internal static void EnableChanged(Component c, bool on)
        {
            if (on) { c.EngineEnabled(); if (c is MonoBehaviour mb) Call(mb, "OnEnable"); }
            else { c.EngineDisabled(); if (c is MonoBehaviour mb) Call(mb, "OnDisable"); }
        }

        /// <summary>An object (and its active children) became active or inactive in the hierarchy.</summary>
        internal static void ActivationChanged(GameObject go, bool now)
        {
            if (go.destroyed || go.isAsset) return;
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed) continue;
                if (now) Enable(c);
                else if (c.awoken)
                {
                    if (c is not Behaviour b || b.enabled) EnableChanged(c, false);
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                }
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, now);
        }

        internal static void FinishBuilding()
        {
            building = false;
            var list = deferred.ToList();
            deferred.Clear();
            foreach (var c in list) c.deferred = false;
            foreach (var c in list)
                if (!c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy && !c.awoken) Enable(c);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null && go.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name); return; }
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        internal static void FlushDestroy()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToList();
                toDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                Kill(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of " + c.name); return; }
                if (c.awoken && c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled)) EnableChanged(c, false);
                KillComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.components.ToList()) KillComponent(c);
            foreach (var child in go.transform.children.ToList()) Kill(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
            c.EngineDestroyed();
        }

        // ---- frame phases ----

        static bool Live(Component c) => !c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled);

        internal static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var b in toStart.ToList())
                {
                    // An object already being destroyed gets no Start.
                    if (b.destroyed || toDestroy.Contains(b.gameObject)) { toStart.Remove(b); continue; }
                    if (!Live(b)) continue;
                    toStart.Remove(b);
                    b.started = true;
                    Call(b, "Start");
                    any = true;
                }
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (var c in components.ToList())
                if (c is MonoBehaviour b && b.started && Live(b)) Call(b, message);
        }

        internal static void TickAnimators()
        {
            foreach (var c in components.ToList())
                if (c is Animator a && Live(a)) a.Advance(Time.deltaTime);
        }

        internal static void Tick(float dt)
        {
            foreach (var c in components.ToList())
                if (Live(c)) c.EngineTick(dt);
        }
    }
}
