/*
 * xUnit tests drive Example.Run with text commands and check both the printed lines and the live
 * MapControll fields and saved PlayerPrefs values. The Pet, Load and Clean helpers rebuild the
 * menu through Example.Start, enter a pet scene and optionally clear its litter, so each test
 * starts from a known scene. Time only moves through "wait" and the one frame that each command
 * runs.
 */
using Xunit;
using UnityEngine;

// The tests share the engine's one scene, so they stay in this one class and run one at a time.
public class GameTests
{
	/// <summary>
	/// PlayerPrefs reads the variable once, when its static fields are initialised, so it must be
	/// set before any test touches PlayerPrefs.
	/// </summary>
	static GameTests()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "pet-tests-prefs.txt"));
	}

	// Runs the example's commands and returns what it printed.
	static string Do(params string[] commands)
	{
		// A fresh writer on each call means the result holds only what these commands printed.
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		foreach(string command in commands)
		{
			Example.Run(command);
		}
		return output.ToString();
	}

	// From the menu into the cat's or the dog's scene, every bar saved at 0.5.
	static MapControll Pet(string scene = "CatScene")
	{
		// Both key sets are written: the cat's bars use the plain names and the dog's use the
		// names with a D suffix.
		foreach(string bar in new[] { "Eda", "Son", "Radost", "Zdorove" })
		{
			PlayerPrefs.SetFloat(bar, 0.5f);
			PlayerPrefs.SetFloat(bar + "D", 0.5f);
		}
		return Load(scene);
	}

	// From the menu into the cat's or the dog's scene, with the bars as saved.
	static MapControll Load(string scene)
	{
		Example.Start();
		Do("click " + scene);
		return GameObject.FindWithTag("Player").GetComponent<MapControll>();
	}

	/// <summary>
	/// Taps one pile per count in A, so no litter is left to block the care actions.
	/// </summary>
	static MapControll Clean(string scene = "CatScene")
	{
		MapControll pet = Pet(scene);
		Do(Enumerable.Repeat("tap Mysor", pet.A).ToArray());
		return pet;
	}

	[Fact]
	public void MenuShowsAndHidesTheChoiceAndLoadsThePetScenes()
	{
		Example.Start();
		// Example.Start is called again before the dog scene, because clicking CatScene has
		// replaced the menu with the cat's scene.
		Assert.Contains("cat button shown, dog button shown", Do("click PlayBut"));
		Assert.Contains("cat button hidden, dog button hidden", Do("key Escape"));
		Do("click PlayBut");
		Assert.Contains("cat button hidden, dog button hidden", Do("click Zakritie"));
		Assert.Contains("Cat: Eda", Do("click CatScene"));
		Example.Start();
		Assert.Contains("Dog: Eda", Do("click DogScene"));
	}

	[Fact]
	public void PetStartReadsItsOwnBarsAndSpawnsLitterThatCostsHealth()
	{
		PlayerPrefs.SetFloat("Eda", 0.2f);
		PlayerPrefs.SetFloat("Zdorove", 0.9f);
		PlayerPrefs.SetFloat("EdaD", 0.7f);
		PlayerPrefs.SetFloat("ZdoroveD", 1f);
		MapControll cat = Load("CatScene");
		Assert.Equal(0.2f, cat.Eda);
		Assert.Equal(cat.CPForTrash.Take(cat.A).Select(p => p.position), Engine.Active().Where(g => g.name == "Mysor").Select(g => g.transform.position));
		// Each litter pile costs 0.1 health, and the result is saved: with Zdorove 0.9 and A = 3,
		// it becomes 0.6.
		Assert.Equal(0.9f - 0.1f * cat.A, cat.Zdorove, 0.0001f);
		Assert.Equal(cat.Zdorove, PlayerPrefs.GetFloat("Zdorove", 0));
		MapControll dog = Load("DogScene");
		Assert.Equal(0.7f, dog.Eda);
		Assert.Equal(1f - 0.1f * dog.A, dog.Zdorove, 0.0001f);
		Assert.Equal(dog.Zdorove, PlayerPrefs.GetFloat("ZdoroveD", 0));
	}

	[Fact]
	public void TappingEveryPileCleansTheLitterAndUnlocksCare()
	{
		MapControll pet = Pet();
		int piles = pet.A;
		Do("tap Mysor");
		Assert.Equal(piles - 1, pet.A);
		Do(Enumerable.Repeat("tap Mysor", piles - 1).ToArray());
		Assert.DoesNotContain(Engine.Active(), g => g.name == "Mysor");
		// Two half-second waits give ten frames with no litter, after which the cleaning hint must
		// not be shown.
		Assert.DoesNotContain("hint shown", Do("wait 0.5", "wait 0.5"));
		Assert.Contains("bowl shown", Do("click Pokormit"));
	}

	[Fact]
	public void FeedingShowsTheBowlThenAddsFoodWithABark()
	{
		MapControll dog = Clean("DogScene");
		// At 4.5 s the bowl is shown but Eda is unchanged; one more second adds 0.1, plays the
		// bark and hides the bowl.
		Assert.Contains("bowl shown", Do("click Pokormit", "wait 4.5"));
		Assert.Equal(0.5f, dog.Eda);
		string fed = Do("wait 1");
		Assert.Contains("sound: bark1", fed);
		Assert.Contains("bowl hidden", fed);
		Assert.Equal(0.6f, dog.Eda, 0.001f);
		Assert.Equal(dog.Eda, PlayerPrefs.GetFloat("EdaD", 0));
	}

	[Fact]
	public void SleepAddsATenthEveryFiveSecondsUpToOne()
	{
		MapControll pet = Clean();
		pet.Son = 0.95f;
		// At 0.95 a gain of 0.1 would pass 1, so six seconds of sleep leave Son unchanged; from
		// 0.8, five seconds give 0.9, and ten more give 1.
		Do("click Pospat", "wait 6");
		Assert.Equal(0.95f, pet.Son);
		pet.Son = 0.8f;
		Do("click Pospat", "wait 5");
		Assert.Equal(0.9f, pet.Son, 0.001f);
		Assert.Equal(pet.Son, PlayerPrefs.GetFloat("Son", 0));
		Do("wait 10");
		Assert.Equal(1f, pet.Son, 0.001f);
	}

	[Fact]
	public void HealingShowsThePillsThenAddsHealthHeldAtOne()
	{
		MapControll pet = Clean();
		pet.Zdorove = 0.5f;
		Assert.Contains("pills shown", Do("click Polechit", "wait 4.5"));
		Do("wait 1");
		Assert.Equal(0.7f, pet.Zdorove, 0.001f);
		pet.Zdorove = 0.9f;
		// From 0.9 a gain of 0.2 is held at exactly 1, and the pills are hidden again after 5.5 s.
		Assert.Contains("pills hidden", Do("click Polechit", "wait 5.5"));
		Assert.Equal(1f, pet.Zdorove);
	}

	[Fact]
	public void ACupRoundShowsOneBallRaisesJoyThenClearsTheCups()
	{
		MapControll pet = Clean();
		Do("click Poigrat", "tap Naperstok1");
		// Tapping a cup places the cups' copy at SpownForGame; Radost rises by 0.1 only on a later
		// tap, once a single ball is left.
		Assert.Equal(pet.SpownForGame.position, Engine.Roots.Single(g => g.name == "Naperstki").transform.position);
		Assert.Equal(0.5f, pet.Radost);
		Do("wait 3", "tap Naperstok2");
		Assert.Single(Engine.Active(), g => g.name.StartsWith("Ball"));
		Assert.Equal(0.6f, pet.Radost, 0.001f);
		Do("wait 1");
		Assert.DoesNotContain(Engine.Active(), g => g.name.StartsWith("Naperstok"));
		Assert.Contains("bowl shown", Do("click Pokormit"));
	}

	[Fact]
	public void TheCatMeowsOnATapAtMostOnceInOneAndAHalfSecondsAndNotWhileEating()
	{
		Clean();
		Do("wait 3");
		Assert.Contains("sound: meow1", Do("tap Cat"));
		// A tap one second after a meow stays silent; clicking Gav meows, and a tap during feeding
		// does not.
		Assert.DoesNotContain("meow1", Do("tap Cat", "wait 1", "tap Cat"));
		Assert.Contains("sound: meow1", Do("click Gav"));
		Assert.DoesNotContain("meow1", Do("click Pokormit", "wait 2", "tap Cat"));
	}

	[Fact]
	public void EveryFortySecondsTheBarsDropButNotTheOneBeingGiven()
	{
		MapControll pet = Clean();
		// 37 s plus 3 s reaches the 40 s mark: Radost and Son drop from 0.5 to 0.4 while Eda,
		// being fed, stays at 0.5.
		Do("wait 37", "click Pokormit", "wait 3");
		Assert.Equal(0.4f, pet.Radost, 0.001f);
		Assert.Equal(0.4f, pet.Son, 0.001f);
		Assert.Equal(0.5f, pet.Eda);
	}

	/// <summary>
	/// The face is picked from the mean of the four bars: 0.4 gives XAP91, 0.5 gives XAP92 and 0.8
	/// gives XAP93.
	/// </summary>
	[Theory]
	[InlineData(0.4f, "XAP91")]
	[InlineData(0.5f, "XAP92")]
	[InlineData(0.8f, "XAP93")]
	public void TheFaceFollowsTheMeanOfTheBars(float bar, string face)
	{
		MapControll pet = Pet();
		pet.Eda = pet.Son = pet.Radost = pet.Zdorove = bar;
		Assert.Contains("face " + face, Do("wait 0.1"));
	}

	[Fact]
	public void CareIsRefusedWhileLitterRemainsOrAnotherActionRuns()
	{
		MapControll pet = Pet();
		string withLitter = Do("click Pokormit", "click Pospat", "click Poigrat", "click Polechit");
		Assert.DoesNotContain("bowl shown", withLitter);
		Assert.DoesNotContain("pills shown", withLitter);
		Assert.DoesNotContain("cups:", withLitter);
		Assert.False(pet.Anim.IsPlaying("Sleep"));
		Do(Enumerable.Repeat("tap Mysor", pet.A).ToArray());
		// Once the litter is gone, only the first click, feeding, takes effect: Son stays at 0.5,
		// while Eda reaches 0.6 within five seconds.
		string busy = Do("click Pokormit", "click Pospat", "click Poigrat", "click Polechit", "wait 5");
		Assert.DoesNotContain("pills shown", busy);
		Assert.DoesNotContain("cups:", busy);
		Assert.Equal(0.5f, pet.Son);
		Assert.Equal(0.6f, pet.Eda, 0.001f);
	}

	[Fact]
	public void BarsJustBelowZeroAreResetToZero()
	{
		MapControll pet = Pet();
		// One frame brings bars just below zero back up to exactly 0.
		pet.Zdorove = pet.Radost = pet.Son = -0.05f;
		Do("wait 0.1");
		Assert.Equal(new[] { 0f, 0f, 0f }, new[] { pet.Zdorove, pet.Radost, pet.Son });
	}
}
