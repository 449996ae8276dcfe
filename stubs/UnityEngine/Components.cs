// Stand-in for Unity's plain components and GUI (UnityEngine, UnityEngine.UI): Animator, Animation,
// Renderer, Camera, GUI, GUISkin, Social, and the asset types src names. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Avatar : Object { }

    public class Texture2D : Object { }

    public class WWW { }

    /// <summary>Remembers the triggers set, root motion and avatar; plays nothing.</summary>
    public class Animator : Behaviour
    {
        List<string> triggers = new List<string>();
        public bool applyRootMotion;
        public Avatar avatar;

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) => triggers.Remove(name);
    }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        bool playing;
        public bool Play() => playing = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => !(c is null));

        /// <summary>A plain side view: 64 pixels a unit around the centre of a 1024 x 768 screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(512 + d.x * 64, 384 + d.y * 64, d.z);
        }
    }

    public class GUIStyle
    {
        public string name;
        public TextAnchor alignment;
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles = new GUIStyle[0];
        public GUIStyle GetStyle(string styleName) => customStyles.FirstOrDefault(s => s.name == styleName);
    }

    /// <summary>Window calls its function; Box records the text drawn this frame.</summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin;
        public static readonly List<string> BoxesDrawn = new List<string>();

        internal static void BeginFrame() => BoxesDrawn.Clear();

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }

        public static void Box(Rect position, string text, GUIStyle style) => BoxesDrawn.Add(text);
    }

    /// <summary>Forwards to the active platform; PlayGamesPlatform.Activate makes itself the active one.</summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The platform before any other is activated: it answers false.</summary>
    public class Local : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public void Authenticate(Action<bool> callback) => callback(false);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(false);
        public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}
