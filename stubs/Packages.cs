// Plain stand-in for Unity's packages and modules that the game uses, not Unity's code: uGUI and its
// events, TextMeshPro, UnityEvents, Cinemachine, URP's Volume, SceneManager and Assertions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1f;
        /// <summary>Held in 0..1.</summary>
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void RemoveListener(UnityAction call) => calls -= call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void RemoveListener(UnityAction<T0> call) => calls -= call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace Unity.Cinemachine
{
    public class CinemachineCamera : UnityEngine.MonoBehaviour
    {
        public int Priority;
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeParameter
    {
        public bool overrideState;
    }

    public class VolumeComponent : ScriptableObject { }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }

        /// <summary>Adds the override with every parameter's overrideState set to overrides.</summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            T c = CreateInstance<T>();
            foreach (var f in typeof(T).GetFields())
                if (f.GetValue(c) is VolumeParameter p) p.overrideState = overrides;
            components.Add(c);
            return c;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class LiftGammaGain : VolumeComponent
    {
        public VolumeParameter lift = new VolumeParameter(), gamma = new VolumeParameter(), gain = new VolumeParameter();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "";

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>Destroys every object of the scene but those kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject g in Host.objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
                Object.Destroy(g);
            // The name changes at once and no objects of the new scene are built, while Unity
            // completes the load in the next frame, so GetActiveScene there still reports the old
            // scene until then.
            active = sceneName;
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Empty in this stub: none of Unity's assertion methods, such as IsTrue or AreEqual, exist
    /// here.
    /// </summary>
    public static class Assert { }
}
