// The start: does Unity's part for the game. It builds each level's scene in code, reads commands
// from standard input, runs frames of 0.1 s and prints the scene after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Numerics;
using UnityEngine;

public static class Example
{
	/// <summary>
	/// Seconds of game time in each step; Engine.Frame adds this to Time.time.
	/// </summary>
	const float Frame = 0.1f;

	/// <summary>
	/// Commands are read one per line until standard input ends.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			Run(line);
		}
	}

	/// <summary>
	/// BuildLevel is set before the first build because Engine.Frame calls it whenever a level is
	/// loaded; clearing Roots drops any earlier scene, so Start can be called again to go back to
	/// the menu (level 0).
	/// </summary>
	public static void Start()
	{
		Engine.BuildLevel = Build;
		Engine.Roots.Clear();
		Build(0);
	}

	public static void Run(string line)
	{
		// The split is at the first space only, so the argument keeps any spaces: "click CatScene"
		// gives the command "click" and the argument "CatScene".
		string[] words = line.Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch(words[0])
		{
			case "click":
				// A button is the first active object, parents before children, that has a
				// behaviour with a public method named arg; SendMessage then calls that name on
				// every behaviour of that object.
				GameObject button = Engine.Active().FirstOrDefault(g => g.GetComponents<MonoBehaviour>().Any(b => b.GetType().GetMethod(arg) != null));
				if(button == null)
				{
					Console.WriteLine("no button " + arg);
					return;
				}
				button.SendMessage(arg);
				Step();
				break;
			case "tap":
				// The match is on the exact object name, so "tap Mysor" hits the first of several
				// piles.
				GameObject target = Engine.Active().FirstOrDefault(g => g.name == arg);
				if(target == null)
				{
					Console.WriteLine("nothing to tap named " + arg);
					return;
				}
				target.SendMessage("OnMouseDown");
				Step();
				break;
			case "key":
				// The key is held for exactly one frame and then released; a name that is not a
				// KeyCode makes Enum.Parse throw.
				Input.Held.Add(Enum.Parse<KeyCode>(arg));
				Step();
				Input.Held.Clear();
				break;
			case "wait":
				// The do-while runs at least one frame, and it stops once at most half a frame is
				// left, so float rounding cannot add a frame: "wait 0.5" runs five frames, leaving
				// about 0.
				float left = float.Parse(arg, CultureInfo.InvariantCulture);
				do
				{
					Step();
					left -= Frame;
				}
				while(left > Frame / 2);
				break;
			default:
				// An unknown command returns before Print, so the scene is not printed.
				Console.WriteLine("unknown command: " + line);
				return;
		}
		Print();
	}

	// A frame that loads a level is followed by the new scene's first frame, as it shows on screen.
	static void Step()
	{
		if(Engine.Frame(Frame))
		{
			Engine.Frame(Frame);
		}
	}

	static void Print()
	{
		// Only active objects are searched, so each line appears only when its scene is loaded.
		MenuKostil menu = Find<MenuKostil>();
		MapControll pet = Find<MapControll>();
		if(menu != null)
		{
			Console.WriteLine("menu: cat button " + Shown(menu.CB) + ", dog button " + Shown(menu.DB));
		}
		if(pet != null)
		{
			// At least one of the three faces has to be active, since First throws otherwise.
			string face = new[] { pet.XAP91, pet.XAP92, pet.XAP93 }.First(f => f.activeSelf).name;
			// Invariant formatting keeps a dot as the decimal sign in any culture; 0.5 prints as
			// 0.50.
			Console.WriteLine(FormattableString.Invariant($"{pet.gameObject.name}: Eda {pet.Eda:0.00}, Son {pet.Son:0.00}, Radost {pet.Radost:0.00}, Zdorove {pet.Zdorove:0.00}; face {face}; litter {pet.A}; hint {Shown(pet.SpriteYborki)}, bowl {Shown(pet.EdaGO)}, pills {Shown(pet.KolesaGO)}"));
			// The prefab is kept out of Roots, so only cups and balls copied into the scene are
			// listed, and the line is skipped when there are none.
			string cups = string.Join(", ", Engine.Active().Where(g => g.name.StartsWith("Naperstok") || g.name.StartsWith("Ball")).Select(g => g.name));
			if(cups != "")
			{
				Console.WriteLine("cups: " + cups);
			}
		}
	}

	/// <summary>
	/// The first component of type T on an active object, in tree order, or the default value when
	/// there is none.
	/// </summary>
	static T Find<T>() => Engine.Active().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

	/// <summary>
	/// Only the object's own flag is read, not whether its parents are active.
	/// </summary>
	static string Shown(GameObject go) => go.activeSelf ? "shown" : "hidden";

	/// <summary>
	/// Level 1 builds the cat, and any other level above 0 builds an object named Dog, with the Dog
	/// flag set only for level 2. Awake runs inside AddComponent before the fields below are
	/// filled, while Start waits for the next frame.
	/// </summary>
	static void Build(int level)
	{
		if(level == 0)
		{
			MenuKostil menu = new GameObject("Menu").AddComponent<MenuKostil>();
			menu.CB = Hidden("CB");
			menu.DB = Hidden("DB");
			return;
		}
		// The Player tag is how Mysor and the tests find the pet.
		GameObject go = new GameObject(level == 1 ? "Cat" : "Dog") { tag = "Player" };
		go.AddComponent<Animation>();
		MapControll pet = go.AddComponent<MapControll>();
		pet.Dog = level == 2;
		// Five litter points at x = 1 to 5.
		pet.CPForTrash = Enumerable.Range(1, 5).Select(i => Point("CPForTrash" + i, i)).ToArray();
		GameObject mysor = Prefab("Mysor");
		mysor.AddComponent<Mysor>();
		pet.Trash = new[] { mysor.transform };
		pet.XAP91 = new GameObject("XAP91");
		pet.XAP92 = new GameObject("XAP92");
		pet.XAP93 = new GameObject("XAP93");
		pet.EdaSprite = new GameObject("EdaSprite").AddComponent<UISprite>();
		pet.SonSprite = new GameObject("SonSprite").AddComponent<UISprite>();
		pet.RadostSprite = new GameObject("RadostSprite").AddComponent<UISprite>();
		pet.ZdoroveSprite = new GameObject("ZdoroveSprite").AddComponent<UISprite>();
		pet.SpriteYborki = new GameObject("SpriteYborki");
		pet.NaperstkiDl9Igri = Naperstki().transform;
		// Marker at x = 6 where the cups are placed.
		pet.SpownForGame = Point("SpownForGame", 6);
		pet.EdaGO = new GameObject("EdaGO");
		pet.KolesaGO = new GameObject("KolesaGO");
		new GameObject("NGameMenu").AddComponent<NGameMenu>();
		GameObject sound = new GameObject("SoundPlayer");
		sound.AddComponent<AudioSource>();
		// Clips need only names, since SoundPlayer.Play finds them by name.
		sound.AddComponent<SoundPlayer>().Clips = new[] { "meow1", "bark1", "tap to animal3" }.Select(n => new AudioClip { name = n }).ToArray();
	}

	static GameObject Hidden(string name)
	{
		GameObject go = new GameObject(name);
		// An inactive object is skipped by Active() along with all its children.
		go.SetActive(false);
		return go;
	}

	static Transform Point(string name, float x)
	{
		Transform point = new GameObject(name).transform;
		point.position = new Vector3(x, 0, 0);
		return point;
	}

	// A prefab is kept out of the scene; Instantiate puts its copies in.
	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		Engine.Roots.Remove(go);
		return go;
	}

	// The cups prefab: three cups, each with its ball, each knowing its two siblings and their balls.
	static GameObject Naperstki()
	{
		GameObject set = Prefab("Naperstki");
		GameObject[] cups = new GameObject[3];
		GameObject[] balls = new GameObject[3];
		for(int i = 0; i < 3; i++)
		{
			cups[i] = new GameObject("Naperstok" + (i + 1));
			// Setting a parent also takes the child out of Roots, so only the set itself stays
			// outside the scene.
			cups[i].transform.parent = set.transform;
			balls[i] = new GameObject("Ball" + (i + 1));
			balls[i].transform.parent = cups[i].transform;
		}
		for(int i = 0; i < 3; i++)
		{
			Naperstok cup = cups[i].AddComponent<Naperstok>();
			cup.Naperstki = set;
			cup.ball = balls[i];
			// The indices (i + 1) % 3 and (i + 2) % 3 pick the other two cups: for i = 2 they give
			// 0 and 1. All of these links stay inside the prefab, so Instantiate points them at
			// the copies.
			cup.BallStakan1 = balls[(i + 1) % 3];
			cup.BallStakan2 = balls[(i + 2) % 3];
			cup.S1 = cups[(i + 1) % 3];
			cup.S2 = cups[(i + 2) % 3];
		}
		return set;
	}
}
