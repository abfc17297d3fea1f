// Stand-in for the Unity engine: Time, Input, Screen, Application, Debug, attributes and the other static services.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        private static float _deltaTime;
        internal static bool InFixedStep;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float deltaTime
        {
            get { return InFixedStep ? fixedDeltaTime : _deltaTime; }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            _deltaTime = dt * timeScale;
            time += _deltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = _deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        private static int _tapFrame = -1;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>The UI object the host's touch lands on, if any: what GraphicRaycaster reports.</summary>
        internal static GameObject Target { get; private set; }

        /// <summary>The host's touch: the pointer goes down on the next frame only.</summary>
        public static void Tap(Vector3 position, GameObject target = null)
        {
            mousePosition = position;
            Target = target;
            _tapFrame = Engine.FrameCount + 1;
        }

        internal static void Clear()
        {
            _tapFrame = -1;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _tapFrame == Engine.FrameCount;
        }

        public static int touchCount
        {
            get { return _tapFrame == Engine.FrameCount ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            return new Touch { phase = TouchPhase.Began, position = mousePosition };
        }
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        AutoRotation
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        private static ScreenOrientation _orientation = ScreenOrientation.Portrait;

        /// <summary>Set to AutoRotation, it reads as the way the screen stands now.</summary>
        public static ScreenOrientation orientation
        {
            get { return _orientation != ScreenOrientation.AutoRotation ? _orientation : width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
            set { _orientation = value; }
        }
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
        Unknown = 42
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";

        /// <summary>Set by the host; PlayerPrefs are read from this folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = _persistentDataPath ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
            set
            {
                _persistentDataPath = value;
                PlayerPrefs.Reload();
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type type)
        {
            m_Type0 = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public struct LayerMask
    {
        public int value;
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManagementNamespace
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class SerializationNamespace
    {
    }
}

namespace UnityEngine.Rendering
{
    internal static class RenderingNamespace
    {
    }
}

namespace UnityEngine.Networking.Match
{
    internal static class NetworkingNamespace
    {
    }
}
