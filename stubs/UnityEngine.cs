// Stand-in for the Unity engine, which can't be had here: only the members that the game calls, with
// the engine's rules that the game rests on, and a small player loop that the host steps one frame at
// a time. No rendering, physics, sound or input device: a camera projects, the ground is flat at y = 0,
// sounds and URLs are printed and keys are pressed by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string ObjectName;
		public virtual string name { get { return ObjectName; } set { ObjectName = value; } }
		internal virtual bool Destroyed { get { return false; } }
		internal Object Clone(){ return (Object)MemberwiseClone(); }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object A, Object B){
			bool ANull = ReferenceEquals(A, null) || A.Destroyed, BNull = ReferenceEquals(B, null) || B.Destroyed;
			return ANull || BNull ? ANull && BNull : ReferenceEquals(A, B);
		}
		public static bool operator !=(Object A, Object B){ return !(A == B); }
		public override bool Equals(object Other){ return base.Equals(Other); }
		public override int GetHashCode(){ return base.GetHashCode(); }

		// A copy of an object with its components and children; references inside the copy point into the copy.
		public static Object Instantiate(Object Original){
			GameObject Go = Original as GameObject;
			// A component is copied alone, still pointing at its old game object and in no
			// object's component list; Unity copies the component's whole game object and returns
			// the new component.
			if(Go == null){
				Object Copy = Original.Clone();
				Copy.name = Original.name + "(Clone)";
				return Copy;
			}
			Dictionary<Object, Object> Map = new Dictionary<Object, Object>();
			GameObject Clone = Go.Copy(null, Map);
			Clone.name = Go.name + "(Clone)";
			foreach(Object Part in Map.Values){
				if(Part is MonoBehaviour){ Repoint(Part, Map); }
			}
			return Clone;
		}
		public static Object Instantiate(Object Original, Vector3 Position, Quaternion Rotation){
			GameObject Clone = (GameObject)Instantiate(Original);
			Clone.transform.position = Position;
			Clone.transform.rotation = Rotation;
			return Clone;
		}
		static void Repoint(Object Part, Dictionary<Object, Object> Map){
			for(Type T = Part.GetType(); T != typeof(MonoBehaviour); T = T.BaseType){
				foreach(FieldInfo F in T.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					object Value = F.GetValue(Part);
					Object Target;
					if(Value is Object && Map.TryGetValue((Object)Value, out Target)){
						F.SetValue(Part, Target);
					}else if(Value is IList && (Value is Array || F.FieldType.IsGenericType)){
						IList Items = Value is Array ? (IList)((Array)Value).Clone() : (IList)Activator.CreateInstance(F.FieldType, Value);
						for(int i = 0; i < Items.Count; i++){
							if(Items[i] is Object && Map.TryGetValue((Object)Items[i], out Target)){ Items[i] = Target; }
						}
						F.SetValue(Part, Items);
					}
				}
			}
		}

		// A game object is destroyed at the end of the frame, as in the engine.
		public static void Destroy(Object Obj){
			// Only game objects are queued, so destroying a component does nothing here, whereas
			// Unity removes the component from its object.
			if(Obj is GameObject){ PlayerLoop.ToDestroy.Add((GameObject)Obj); }
		}

		public static Object FindObjectOfType(Type T, bool IncludeInactive){
			return GameObject.All.Where(G => IncludeInactive || G.activeInHierarchy).SelectMany(G => G.Components).FirstOrDefault(C => T.IsInstanceOfType(C));
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> All = new List<GameObject>();
		internal List<Component> Components = new List<Component>();
		internal bool IsDestroyed;
		bool Active = true;
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag is not defined in its tag
		/// list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string Name){
			name = Name;
			AddComponent<Transform>();
			All.Add(this);
		}
		internal override bool Destroyed { get { return IsDestroyed; } }
		public Transform transform { get { return (Transform)Components[0]; } }
		public bool activeSelf { get { return Active; } }
		public bool activeInHierarchy { get { return Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only flips the flag, and Awake waits for the next PlayerLoop.Step; Unity calls Awake, on
		/// first activation, and OnEnable inside SetActive.
		/// </summary>
		public void SetActive(bool Value){ Active = Value; }

		public T GetComponent<T>(){ return Components.OfType<T>().FirstOrDefault(); }
		/// <summary>
		/// Awake waits for the next PlayerLoop.Step; Unity calls it inside AddComponent when the
		/// object is active.
		/// </summary>
		public T AddComponent<T>() where T : Component, new(){
			T Added = new T();
			Added.gameObject = this;
			Components.Add(Added);
			return Added;
		}

		public static GameObject Find(string Name){
			return All.Find(G => G.name == Name && G.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string Tag){
			return All.Where(G => G.tag == Tag && G.activeInHierarchy).ToArray();
		}

		internal GameObject Copy(Transform Parent, Dictionary<Object, Object> Map){
			GameObject Clone = new GameObject(name);
			Clone.tag = tag;
			Clone.Active = Active;
			Clone.transform.parent = Parent;
			Clone.transform.localPosition = transform.localPosition;
			Clone.transform.localRotation = transform.localRotation;
			Map[this] = Clone;
			Map[transform] = Clone.transform;
			foreach(Component Part in Components.Skip(1)){
				Component Copied = (Component)Part.Clone();
				Copied.gameObject = Clone;
				if(Copied is MonoBehaviour){ ((MonoBehaviour)Copied).Awoken = ((MonoBehaviour)Copied).Started = false; }
				Clone.Components.Add(Copied);
				Map[Part] = Copied;
			}
			foreach(Transform Child in transform.Children.ToArray()){
				Child.gameObject.Copy(Clone.transform, Map);
			}
			return Clone;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal override bool Destroyed { get { return gameObject.IsDestroyed; } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>(){ return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool Awoken, Started;

		/// <summary>
		/// Coroutines keep running after their object is deactivated or destroyed; Unity stops them
		/// then.
		/// </summary>
		public void StartCoroutine(IEnumerator Routine){
			PlayerLoop.StartRoutine(Routine);
		}
		public void StartCoroutine(string MethodName, object Value = null){
			MethodInfo Method = GetType().GetMethod(MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			PlayerLoop.StartRoutine((IEnumerator)Method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, Value == null ? null : new object[]{ Value }, null));
		}
	}

	// A child's world position and rotation follow its parent's.
	public class Transform : Component {
		Transform Parent;
		internal List<Transform> Children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent {
			get { return Parent; }
			set {
				Vector3 Position = position;
				Quaternion Rotation = rotation;
				if(Parent != null){ Parent.Children.Remove(this); }
				Parent = value;
				if(Parent != null){ Parent.Children.Add(this); }
				position = Position;
				rotation = Rotation;
			}
		}
		public Vector3 position {
			get { return Parent == null ? localPosition : Parent.position + Parent.rotation * localPosition; }
			set { localPosition = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * (value - Parent.position); }
		}
		public Quaternion rotation {
			get { return Parent == null ? localRotation : Parent.rotation * localRotation; }
			set { localRotation = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public int childCount { get { return Children.Count; } }
		public Transform GetChild(int Index){ return Children[Index]; }
		/// <summary>
		/// Matches a direct child's name only; Unity also accepts a path such as "A/B".
		/// </summary>
		public Transform Find(string Name){ return Children.Find(C => C.name == Name); }

		public void Translate(Vector3 Move){ position += rotation * Move; }
		public void Rotate(float X, float Y, float Z){ localRotation = localRotation * Quaternion.Euler(X, Y, Z); }
		public void LookAt(Vector3 Point){ rotation = Quaternion.LookRotation(Point - position); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float X, float Y, float Z){ x = X; y = Y; z = Z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { return magnitude > 0 ? this / magnitude : zero; } }
		public static float Distance(Vector3 A, Vector3 B){ return (A - B).magnitude; }
		public static Vector3 operator +(Vector3 A, Vector3 B){ return new Vector3(A.x + B.x, A.y + B.y, A.z + B.z); }
		public static Vector3 operator -(Vector3 A, Vector3 B){ return new Vector3(A.x - B.x, A.y - B.y, A.z - B.z); }
		public static Vector3 operator *(Vector3 A, float F){ return new Vector3(A.x * F, A.y * F, A.z * F); }
		public static Vector3 operator /(Vector3 A, float F){ return new Vector3(A.x / F, A.y / F, A.z / F); }
	}

	// Rotations in the engine's order (z, then x, then y), which System.Numerics' yaw-pitch-roll shares.
	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float X, float Y, float Z, float W){ x = X; y = Y; z = Z; w = W; }
		System.Numerics.Quaternion Value { get { return new System.Numerics.Quaternion(x, y, z, w); } }
		static Quaternion From(System.Numerics.Quaternion Q){ return new Quaternion(Q.X, Q.Y, Q.Z, Q.W); }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion Euler(float X, float Y, float Z){
			return From(System.Numerics.Quaternion.CreateFromYawPitchRoll(Y * Mathf.Deg2Rad, X * Mathf.Deg2Rad, Z * Mathf.Deg2Rad));
		}
		public static Quaternion Inverse(Quaternion Q){ return From(System.Numerics.Quaternion.Inverse(Q.Value)); }
		public static Quaternion LookRotation(Vector3 Forward){
			Vector3 F = Forward.normalized;
			return Euler(-Mathf.Asin(F.y) * Mathf.Rad2Deg, Mathf.Atan2(F.x, F.z) * Mathf.Rad2Deg, 0);
		}
		public Vector3 eulerAngles {
			get {
				Vector3 F = this * Vector3.forward, Up = this * Vector3.up, Right = this * new Vector3(1, 0, 0);
				return new Vector3(Angle(-Mathf.Asin(Mathf.Clamp(F.y, -1, 1))), Angle(Mathf.Atan2(F.x, F.z)), Angle(Mathf.Atan2(Right.y, Up.y)));
			}
		}
		static float Angle(float Radians){ return (Radians * Mathf.Rad2Deg + 360) % 360; }
		public static Quaternion operator *(Quaternion A, Quaternion B){ return From(A.Value * B.Value); }
		public static Vector3 operator *(Quaternion Q, Vector3 V){
			System.Numerics.Vector3 R = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(V.x, V.y, V.z), Q.Value);
			return new Vector3(R.X, R.Y, R.Z);
		}
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity, Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
		public static float Sqrt(float F){ return MathF.Sqrt(F); }
		public static float Tan(float F){ return MathF.Tan(F); }
		public static float Asin(float F){ return MathF.Asin(F); }
		public static float Atan2(float Y, float X){ return MathF.Atan2(Y, X); }
		public static float Min(float A, float B){ return Math.Min(A, B); }
		public static float Clamp(float F, float Min, float Max){ return Math.Clamp(F, Min, Max); }
		public static float Clamp01(float F){ return Math.Clamp(F, 0, 1); }
	}

	public static class Random {
		static System.Random Generator = new System.Random();
		// The upper bound is excluded for ints, as in the engine.
		public static int Range(int Min, int Max){ return Min >= Max ? Min : Generator.Next(Min, Max); }
		public static void InitState(int Seed){ Generator = new System.Random(Seed); }
	}

	// Kept in a file, so that the next start loads the save.
	public static class PlayerPrefs {
		public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "PlayerPrefs.txt");
		static Dictionary<string, int> Values;
		static Dictionary<string, int> Prefs {
			get {
				if(Values == null){
					Values = new Dictionary<string, int>();
					if(File.Exists(FilePath)){
						foreach(string Line in File.ReadAllLines(FilePath)){
							string[] Pair = Line.Split('=');
							Values[Pair[0]] = int.Parse(Pair[1]);
						}
					}
				}
				return Values;
			}
		}
		public static bool HasKey(string Key){ return Prefs.ContainsKey(Key); }
		public static int GetInt(string Key, int Default = 0){
			int Value;
			return Prefs.TryGetValue(Key, out Value) ? Value : Default;
		}
		public static void SetInt(string Key, int Value){ Prefs[Key] = Value; }
		public static void DeleteAll(){ Prefs.Clear(); }
		public static void Save(){
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, Prefs.Select(P => P.Key + "=" + P.Value));
		}
	}

	// Missing art: a blank placeholder of the type asked for, named after the path.
	public static class Resources {
		/// <summary>
		/// Unity returns null when no asset exists at the path; here every path gives an object.
		/// </summary>
		public static Object Load(string Path, Type T){
			string Name = Path.Substring(Path.LastIndexOf('/') + 1);
			if(T != typeof(GameObject)){
				Object Blank = (Object)Activator.CreateInstance(T);
				Blank.name = Name;
				return Blank;
			}
			GameObject Asset = new GameObject(Name);
			GameObject.All.Remove(Asset);
			return Asset;
		}
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static List<KeyCode> Pressed = new List<KeyCode>();
		public static bool GetKeyDown(KeyCode Key){ return Pressed.Contains(Key); }
		// The host presses a key for the next frame.
		public static void PressKey(KeyCode Key){ Pressed.Add(Key); }
	}

	public static class Time {
		/// <summary>
		/// deltaTime is fixed at 0.05, or twenty frames a second, whereas Unity measures each
		/// frame.
		/// </summary>
		public static float deltaTime = 0.05f, time;
	}

	public static class Debug {
		public static void Log(object Message){ Console.WriteLine(Message); }
	}

	public static class Application {
		public static bool QuitRequested;
		public static void OpenURL(string Url){ Debug.Log("Open URL: " + Url); }
		/// <summary>
		/// Only sets the flag that ends the host's command loop; Unity closes the player.
		/// </summary>
		public static void Quit(){ QuitRequested = true; }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1280 by 720; Unity reports the real window size.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public Vector3 WorldToScreenPoint(Vector3 Point){
			Vector3 Local = Quaternion.Inverse(transform.rotation) * (Point - transform.position);
			float Scale = Screen.height / 2f / Mathf.Tan(fieldOfView / 2 * Mathf.Deg2Rad) / Local.z;
			return new Vector3(Screen.width / 2f + Local.x * Scale, Screen.height / 2f + Local.y * Scale, Local.z);
		}
	}

	public class Texture2D : Object { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip Clip){ Debug.Log("Sound: " + Clip.name); }
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public void Play(){ isPlaying = true; }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> Bools = new Dictionary<string, bool>();
		public void SetBool(string Name, bool Value){ Bools[Name] = Value; }
	}

	public class WaitForSeconds {
		public float Seconds;
		public WaitForSeconds(float S){ Seconds = S; }
	}

	public class HideInInspector : Attribute { }

	public struct RaycastHit {
		public Vector3 point;
	}

	public static class Physics {
		// The ground is flat at y = 0.
		public static bool Raycast(Vector3 Origin, Vector3 Direction, out RaycastHit Hit){
			Hit = new RaycastHit();
			if(Origin.y < 0 || Direction.y >= 0){ return false; }
			Hit.point = Origin + Direction * (Origin.y / -Direction.y);
			return true;
		}
	}

	// The player loop that the host steps one frame at a time.
	public static class PlayerLoop {
		class Routine { public IEnumerator Body; public int Frame; public float Time; }
		static List<Routine> Routines = new List<Routine>();
		internal static List<GameObject> ToDestroy = new List<GameObject>();
		static int Frame;
		static Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();

		// Begins a new scene: the host then builds its objects.
		public static void NewScene(){
			GameObject.All.Clear();
			Routines.Clear();
			ToDestroy.Clear();
			Input.Pressed.Clear();
			Time.time = 0;
			Application.QuitRequested = false;
		}

		/// <summary>
		/// Only Awake, Start and Update are called; Unity also calls OnEnable, FixedUpdate,
		/// LateUpdate and other messages.
		/// </summary>
		public static void Step(){
			// Awake runs once, when an object is first active, and every Awake before any Start.
			for(bool More = true; More;){
				More = false;
				foreach(MonoBehaviour B in Behaviours()){
					if(!B.Awoken && B.gameObject.activeInHierarchy){
						B.Awoken = More = true;
						Call(B, "Awake");
					}
				}
			}
			foreach(MonoBehaviour B in Behaviours()){
				if(B.Awoken && !B.Started && B.enabled && B.gameObject.activeInHierarchy){
					B.Started = true;
					Call(B, "Start");
				}
			}
			foreach(MonoBehaviour B in Behaviours()){
				if(B.Started && B.enabled && B.gameObject.activeInHierarchy){ Call(B, "Update"); }
			}
			foreach(Routine R in Routines.ToArray()){
				if(Frame >= R.Frame && Time.time >= R.Time){ Resume(R); }
			}
			foreach(GameObject G in ToDestroy){ Destroy(G.transform); }
			ToDestroy.Clear();
			Input.Pressed.Clear();
			Time.time += Time.deltaTime;
			Frame++;
		}

		public static void Run(float Seconds){
			for(float End = Time.time + Seconds; Time.time < End;){ Step(); }
		}

		internal static void StartRoutine(IEnumerator Body){
			Routine R = new Routine{ Body = Body };
			Routines.Add(R);
			Resume(R);
		}

		// A coroutine resumes on the next frame, or after a WaitForSeconds of game time.
		static void Resume(Routine R){
			if(!R.Body.MoveNext()){
				Routines.Remove(R);
				return;
			}
			R.Frame = Frame + 1;
			R.Time = Time.time + (R.Body.Current is WaitForSeconds ? ((WaitForSeconds)R.Body.Current).Seconds : 0);
		}

		static IEnumerable<MonoBehaviour> Behaviours(){
			return GameObject.All.ToArray().SelectMany(G => G.Components.OfType<MonoBehaviour>().ToArray());
		}

		static void Call(MonoBehaviour B, string Name){
			string Key = B.GetType().FullName + "." + Name;
			MethodInfo Method;
			if(!Methods.TryGetValue(Key, out Method)){
				Methods[Key] = Method = B.GetType().GetMethod(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			}
			if(Method != null){ Method.Invoke(B, BindingFlags.DoNotWrapExceptions, null, null, null); }
		}

		static void Destroy(Transform T){
			T.gameObject.IsDestroyed = true;
			GameObject.All.Remove(T.gameObject);
			foreach(Transform Child in T.Children.ToArray()){ Destroy(Child); }
			T.parent = null;
		}
	}
}
