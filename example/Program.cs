// The host's part of Unity: it builds the scene, steps the player loop, routes each command of
// standard input to the scene, and prints what the screen shows after it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

GameManager GM = Scene.Build();
PlayerLoop.Step();
PrintScreen();
string Line;
while(!Application.QuitRequested && (Line = Console.ReadLine()) != null){
	Line = Line.Trim();
	if(Line == "" || Line.StartsWith("#")){ continue; }
	Console.WriteLine("> " + Line);
	try{
		Run(Line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
	}catch(Exception E){
		Console.WriteLine(E.GetType().Name + ": " + E.Message);
	}
	PrintScreen();
}

// key K: press a key for one frame; wait S: S seconds of frames; move X Y Z: walk or drive there;
// Type.Field = value: set a field, as a trigger would; Type.Method [arguments]: click a button.
void Run(string[] Words){
	if(Words[0] == "key"){
		Input.PressKey(Enum.Parse<KeyCode>(Words[1]));
	}else if(Words[0] == "wait"){
		PlayerLoop.Run(Number(Words[1]));
	}else if(Words[0] == "move"){
		Move(new Vector3(Number(Words[1]), Number(Words[2]), Number(Words[3])));
	}else{
		string[] Name = Words[0].Split('.');
		Type T = typeof(GameManager).Assembly.GetTypes().First(X => X.Name == Name[0]);
		object Target = UnityEngine.Object.FindObjectOfType(T, true);
		if(Words.Length == 3 && Words[1] == "="){
			FieldInfo F = T.GetField(Name[1]);
			F.SetValue(Target, Convert.ChangeType(Words[2], F.FieldType, CultureInfo.InvariantCulture));
		}else{
			MethodInfo M = T.GetMethods().First(X => X.Name == Name[1] && X.GetParameters().Length == Words.Length - 1);
			object[] Arguments = M.GetParameters().Select((P, i) => Convert.ChangeType(Words[i + 1], P.ParameterType, CultureInfo.InvariantCulture)).ToArray();
			M.Invoke(Target, BindingFlags.DoNotWrapExceptions, null, Arguments, null);
		}
	}
	PlayerLoop.Step();
}

float Number(string Word){
	return float.Parse(Word, CultureInfo.InvariantCulture);
}

// The player, the character or the car being driven, walks or drives there as the joystick would.
void Move(Vector3 Spot){
	Transform T = GM.PlayerGameObject.transform;
	Rigidbody Body = GM.PlayerGameObject.GetComponent<Rigidbody>();
	float Reach = (GM.PM.PlayerMovementMode == 2 ? 10 : 4) * Time.deltaTime;
	while(Vector3.Distance(T.position, Spot) > 0.01f){
		Vector3 Way = Spot - T.position;
		Vector3 Step = Way.magnitude > Reach ? Way.normalized * Reach : Way;
		T.rotation = Quaternion.LookRotation(new Vector3(Step.x, 0, Step.z));
		T.position += Step;
		Body.velocity = Step / Time.deltaTime;
		PlayerLoop.Step();
	}
	Body.velocity = Vector3.zero;
}

void PrintScreen(){
	List<string> Shown = new List<string>();
	Collect(Scene.UI.transform, Shown);
	Console.WriteLine("screen: " + string.Join(" | ", Shown));
}

// Each active object under the UI root, by name, with its label's text or its sprite's name.
void Collect(Transform Parent, List<string> Shown){
	for(int i = 0; i < Parent.childCount; i++){
		GameObject G = Parent.GetChild(i).gameObject;
		if(G.activeSelf){
			UILabel Text = G.GetComponent<UILabel>();
			UISprite Sprite = G.GetComponent<UISprite>();
			Shown.Add(G.name + (Text != null ? " \"" + Text.text.Replace("\n", " / ") + "\"" : Sprite != null ? " [" + Sprite.spriteName + "]" : ""));
			Collect(G.transform, Shown);
		}
	}
}
