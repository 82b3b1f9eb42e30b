// Stand-in for UnityEngine (UnityEngine): a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys) { }
        public virtual float Evaluate(float time) { throw new NotImplementedException(); }
        public virtual int AddKey(float time, float value) { throw new NotImplementedException(); }
        public virtual void SmoothTangents(int index, float weight) { throw new NotImplementedException(); }
    }

    public class Application
    {
        public static RuntimePlatform platform { get; }
        public static bool isEditor { get; }
        public static bool isMobilePlatform { get; }
        public static bool genuine { get; }
        public static bool genuineCheckAvailable { get; }
        public static string persistentDataPath { get; }
        public static string temporaryCachePath { get; }
        public static void OpenURL(string url) { throw new NotImplementedException(); }
        public static void Quit() { throw new NotImplementedException(); }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; }
        public bool isActiveAndEnabled { get; }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; }
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; }
        public bool interactable { get; set; }
        public bool blocksRaycasts { get; set; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
        public Color(float r, float g, float b, float a) { }
        public static Color white;
        public static Color black;
        public static Color clear;
        public static Color operator *(Color a, Color b) { throw new NotImplementedException(); }
        public override bool Equals(object other) { throw new NotImplementedException(); }
        public override int GetHashCode() { throw new NotImplementedException(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; }
        public Transform transform { get; }
        public virtual T GetComponent<T>() { throw new NotImplementedException(); }
        public virtual T[] GetComponents<T>() { throw new NotImplementedException(); }
        public virtual T GetComponentInChildren<T>() { throw new NotImplementedException(); }
        public virtual T GetComponentInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
        public virtual T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }
        public virtual T[] GetComponentsInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
        public virtual T GetComponentInParent<T>() { throw new NotImplementedException(); }
    }

    public class Coroutine : YieldInstruction
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
    }

    public class Cursor
    {
        public static bool visible { get; set; }
    }

    public class Debug
    {
        public static void Break() { throw new NotImplementedException(); }
        public static void Log(object message) { throw new NotImplementedException(); }
        public static void Log(object message, Object context) { throw new NotImplementedException(); }
        public static void LogFormat(string format, params object[] args) { throw new NotImplementedException(); }
        public static void LogWarning(object message) { throw new NotImplementedException(); }
        public static void LogWarning(object message, Object context) { throw new NotImplementedException(); }
        public static void LogWarningFormat(string format, params object[] args) { throw new NotImplementedException(); }
        public static void LogError(object message) { throw new NotImplementedException(); }
        public static void LogError(object message, Object context) { throw new NotImplementedException(); }
        public static void LogErrorFormat(string format, params object[] args) { throw new NotImplementedException(); }
        public static void LogException(Exception exception) { throw new NotImplementedException(); }
    }

    public class GameObject : Object
    {
        public GameObject() { }
        public GameObject(string name) { }
        public GameObject(string name, params Type[] components) { }
        public Transform transform { get; }
        public bool activeSelf { get; }
        public bool activeInHierarchy { get; }
        public virtual void SetActive(bool value) { throw new NotImplementedException(); }
        public virtual T AddComponent<T>() where T : Component { throw new NotImplementedException(); }
        public virtual T GetComponent<T>() { throw new NotImplementedException(); }
        public GameObject gameObject { get; set; }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Input
    {
        public static bool GetMouseButton(int button) { throw new NotImplementedException(); }
    }

    public struct Keyframe
    {
    }

    public class Material : Object
    {
    }

    public struct Mathf
    {
        public static float Abs(float f) { throw new NotImplementedException(); }
        public static bool Approximately(float a, float b) { throw new NotImplementedException(); }
        public static float Atan2(float y, float x) { throw new NotImplementedException(); }
        public static int CeilToInt(float f) { throw new NotImplementedException(); }
        public static float Clamp(float value, float min, float max) { throw new NotImplementedException(); }
        public static int Clamp(int value, int min, int max) { throw new NotImplementedException(); }
        public static float Lerp(float a, float b, float t) { throw new NotImplementedException(); }
        public static float Min(float a, float b) { throw new NotImplementedException(); }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public virtual Coroutine StartCoroutine(IEnumerator routine) { throw new NotImplementedException(); }
        public virtual void StopAllCoroutines() { throw new NotImplementedException(); }
        public virtual void Invoke(string methodName, float time) { throw new NotImplementedException(); }
        public virtual void CancelInvoke(string methodName) { throw new NotImplementedException(); }
    }

    public class Object
    {
        public string name { get; set; }
        public static implicit operator bool(Object exists) { throw new NotImplementedException(); }
        public static bool operator ==(Object x, Object y) { throw new NotImplementedException(); }
        public static bool operator !=(Object x, Object y) { throw new NotImplementedException(); }
        public override bool Equals(object other) { throw new NotImplementedException(); }
        public override int GetHashCode() { throw new NotImplementedException(); }
        public static T Instantiate<T>(T original) where T : Object { throw new NotImplementedException(); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { throw new NotImplementedException(); }
        public static void Destroy(Object obj) { throw new NotImplementedException(); }
        public static void DontDestroyOnLoad(Object target) { throw new NotImplementedException(); }
    }

    public class ParticleSystem : Component
    {
        public ParticleSystemMainModule /* real: ParticleSystem.MainModule (nested struct) */ main { get; set; }
    }

    public class ParticleSystemMainModule
    {
        public float simulationSpeed { get; set; }
        public float startSizeMultiplier { get; set; }
        public float startSpeedMultiplier { get; set; }
        public ParticleSystemMinMaxGradient /* real: ParticleSystem.MinMaxGradient */ startColor { get; set; }
    }

    public class ParticleSystemMinMaxGradient
    {
        public Color color { get; set; }
        public Color colorMax { get; set; }
        public Color colorMin { get; set; }
    }

    public class PlayerPrefs
    {
        public static int GetInt(string key) { throw new NotImplementedException(); }
        public static bool HasKey(string key) { throw new NotImplementedException(); }
    }

    public class PropertyAttribute : Attribute
    {
    }

    public class QualitySettings : Object
    {
        public static string[] names { get; }
        public static int GetQualityLevel() { throw new NotImplementedException(); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { throw new NotImplementedException(); }
    }

    public struct Quaternion
    {
        public static Quaternion identity;
        public Vector3 eulerAngles { get; set; }
        public static Quaternion Euler(float x, float y, float z) { throw new NotImplementedException(); }
        public static Quaternion Euler(Vector3 euler) { throw new NotImplementedException(); }
        public override bool Equals(object other) { throw new NotImplementedException(); }
        public override int GetHashCode() { throw new NotImplementedException(); }
    }

    public static class Random
    {
        public static float Range(float minInclusive, float maxInclusive) { throw new NotImplementedException(); }
        public static int Range(int minInclusive, int maxExclusive) { throw new NotImplementedException(); }
        public static float value { get; }
        public static Vector2 insideUnitCircle { get; }
        public static void InitState(int seed) { throw new NotImplementedException(); }
    }

    public struct Rect
    {
        public Vector2 size { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }

    public class RectTransform : Transform
    {
        public Rect rect { get; }
        public Vector2 anchoredPosition { get; set; }
        public Vector3 anchoredPosition3D { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public virtual void GetWorldCorners(Vector3[] fourCornersArray) { throw new NotImplementedException(); }
    }

    public class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) { throw new NotImplementedException(); }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { throw new NotImplementedException(); }
    }

    public enum RenderMode
    {
        ScreenSpaceCamera,
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { throw new NotImplementedException(); }
        public static Object Load(string path) { throw new NotImplementedException(); }
        public static AsyncOperation UnloadUnusedAssets() { throw new NotImplementedException(); }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
    }

    public class Screen
    {
        public static int width { get; }
        public static int height { get; }
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions { get; }
        public static void SetResolution(int width, int height, bool fullscreen) { throw new NotImplementedException(); }
    }

    public class ScriptableObject : Object
    {
    }

    public class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get; set; }
        public static void ReportProgress(string identifier, double percentCompleted, Action<bool> callback) { throw new NotImplementedException(); }
        public static ILeaderboard CreateLeaderboard() { throw new NotImplementedException(); }
        public static void ReportScore(long score, string identifier, Action<bool> p2) { throw new NotImplementedException(); }
        public static void ShowAchievementsUI() { throw new NotImplementedException(); }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        public virtual void LoadImage(byte[] bytes) { throw new NotImplementedException(); }
    }

    public class Time
    {
        public static float time { get; }
        public static float deltaTime { get; }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; }
        public Quaternion rotation { get; set; }
        public Quaternion localRotation { get; set; }
        public Transform parent { get; set; }
        public int childCount { get; }
        public virtual void SetParent(Transform parent) { throw new NotImplementedException(); }
        public virtual Transform GetChild(int index) { throw new NotImplementedException(); }
        public virtual Transform Find(string n) { throw new NotImplementedException(); }
        public virtual int GetSiblingIndex() { throw new NotImplementedException(); }
        public virtual void SetSiblingIndex(int index) { throw new NotImplementedException(); }
        public virtual void SetAsFirstSibling() { throw new NotImplementedException(); }
        public virtual void SetAsLastSibling() { throw new NotImplementedException(); }
        public virtual Vector3 InverseTransformPoint(Vector3 position) { throw new NotImplementedException(); }
    }

    public struct Vector2
    {
        public float this[int index] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public float x;
        public float y;
        public Vector2(float x, float y) { }
        public static Vector2 zero;
        public static Vector2 one;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { throw new NotImplementedException(); }
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta) { throw new NotImplementedException(); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { throw new NotImplementedException(); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { throw new NotImplementedException(); }
        public static Vector2 operator -(Vector2 a) { throw new NotImplementedException(); }
        public static implicit operator Vector3(Vector2 v) { throw new NotImplementedException(); }
        public static implicit operator Vector2(Vector3 v) { throw new NotImplementedException(); }
        public override bool Equals(object other) { throw new NotImplementedException(); }
        public override int GetHashCode() { throw new NotImplementedException(); }
    }

    public struct Vector3
    {
        public float x;
        public float z;
        public Vector3(float x, float y, float z) { }
        public static Vector3 zero;
        public static Vector3 one;
        public static Vector3 up;
        public static Vector3 down;
        public static Vector3 left;
        public static Vector3 right;
        public static Vector3 back;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { throw new NotImplementedException(); }
        public static float Distance(Vector3 a, Vector3 b) { throw new NotImplementedException(); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { throw new NotImplementedException(); }
        public static Vector3 operator -(Vector3 a) { throw new NotImplementedException(); }
        public static Vector3 operator *(Vector3 a, float d) { throw new NotImplementedException(); }
        public static Vector3 operator *(float d, Vector3 a) { throw new NotImplementedException(); }
        public static Vector3 operator /(Vector3 a, float d) { throw new NotImplementedException(); }
        public override bool Equals(object other) { throw new NotImplementedException(); }
        public override int GetHashCode() { throw new NotImplementedException(); }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) { }
    }

    public class YieldInstruction
    {
    }
}
