// Stand-in for Unity's Input, Screen and Camera: host-fed mouse/keys/touches and the camera's screen <-> world mapping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] held = new bool[3], wasHeld = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> pendingAxes = new Dictionary<string, float>(), axes = new Dictionary<string, float>();
        static Touch[] touches = new Touch[0];

        // ---- host side
        public static void SetMousePosition(Vector3 screen) { mouse = screen; }
        public static void SetMouseButton(int button, bool isHeld) { held[button] = isHeld; }
        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }
        public static void SetAxis(string name, float value) { pendingAxes[name] = value; }
        public static void SetTouches(params Touch[] t) { touches = t ?? new Touch[0]; }

        // Start of a frame: button edges since the last frame; keys and axes set since then hold for this frame only.
        internal static void BeginFrame()
        {
            for (int b = 0; b < 3; b++)
            {
                down[b] = held[b] && !wasHeld[b];
                up[b] = !held[b] && wasHeld[b];
                wasHeld[b] = held[b];
            }
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            axes.Clear();
            foreach (var a in pendingAxes) axes[a.Key] = a.Value;
            pendingAxes.Clear();
        }

        internal static void Reset()
        {
            mouse = Vector3.zero;
            Array.Clear(held, 0, 3); Array.Clear(wasHeld, 0, 3); Array.Clear(down, 0, 3); Array.Clear(up, 0, 3);
            pendingKeys.Clear(); keysDown.Clear(); pendingAxes.Clear(); axes.Clear();
            touches = new Touch[0];
        }

        // ---- game side
        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only buttons 0 to 2 are tracked, so a higher index throws IndexOutOfRangeException here.
        /// Unity also accepts further mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// An axis that was never set gives 0 here. Unity throws an ArgumentException for an axis
        /// name that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen.width and height are settable here and start at 1280 by 720. In Unity they are
        /// read-only and report the real window size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // First enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                    if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
                        foreach (Component c in go.components) if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        // Camera-space offset (x right, y up) per unit of forward depth; orthographic: in world units.
        Vector3 Offset(Vector3 s)
        {
            float halfH = pixelHeight / 2f;
            float unit = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3((s.x - pixelWidth / 2f) / halfH * unit, (s.y - halfH) / halfH * unit, 1f);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 o = Offset(s);
            Quaternion r = transform.rotation;
            if (orthographic) return transform.position + r * new Vector3(o.x, o.y, s.z);
            return transform.position + r * (o * s.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Quaternion r = transform.rotation;
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), r * Vector3.forward);
            return new Ray(transform.position, r * Offset(s));
        }

        // Exact inverse of ScreenToWorldPoint; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float halfH = pixelHeight / 2f;
            float scale = orthographic ? orthographicSize : local.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            if (scale == 0f) scale = 1e-6f;
            return new Vector3(pixelWidth / 2f + local.x / scale * halfH, halfH + local.y / scale * halfH, local.z);
        }
    }
}
