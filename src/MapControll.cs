/*
 * Runs a virtual pet's care loop for either a cat or a dog, chosen by Dog. The four bars Eda, Son,
 * Radost and Zdorove are loaded from PlayerPrefs in Start and written back by Save after each
 * change. Update drives the timed feeding, sleeping and healing that the public button methods
 * start, a 40-second decay, and a one-time trash spawn, and it refreshes the bar sprites, mood
 * faces and animations through ControlNastroenia. The action flags kormim, spim, igraem and lechim
 * are shared state: a button method sets its flag only when none of them is set, and igraem is
 * cleared by the cup game.
 */
using UnityEngine;

public class MapControll : MonoBehaviour
{
	public Transform[] CPForTrash;
	public Transform[] Trash;
	/// <summary>
	/// A is rolled in Start as 1..5 because the int upper bound is excluded, and it is the number
	/// of trash items to spawn. The care buttons act only while A is 0, and any value of 1 or more
	/// keeps the cleaning sprite blinking.
	/// </summary>
	public int A;
	public GameObject XAP91;
	public GameObject XAP92;
	public GameObject XAP93;
	public float Eda = 0.5f;
	public float Son = 0.5f;
	public float Radost = 0.5f;
	public float Zdorove = 0.5f;
	public UISprite EdaSprite;
	public UISprite SonSprite;
	public UISprite RadostSprite;
	public UISprite ZdoroveSprite;
	public GameObject SpriteYborki;
	private float TimerYborki = 1f;
	private bool kormim;
	private bool spim;
	public bool igraem;
	private bool lechim;
	private bool StartSceni = true;
	/// <summary>
	/// Countdowns in seconds for one feeding, one sleep step and one healing; each restarts at 5
	/// when it reaches 0.
	/// </summary>
	private float KormTime = 5;
	private float SonTime = 5;
	private float LechenieTime = 5;
	/// <summary>
	/// Seconds until the next decay of the bars; it restarts at 40.
	/// </summary>
	private float TimerNastroeniya = 40;
	public Transform NaperstkiDl9Igri;
	public Transform SpownForGame;
	public GameObject EdaGO;
	public GameObject KolesaGO;
	public Animation Anim;
	public bool Dog;
	/// <summary>
	/// Time.time of the last accepted tap. Because it starts at 1, the first tap sound needs
	/// Time.time above 2.5.
	/// </summary>
	private float CD = 1;
	void Start ()
	{
		Anim = GetComponent<Animation>();
		if(!Dog)
		{
			Eda = PlayerPrefs.GetFloat("Eda", 0.5f);
			Son = PlayerPrefs.GetFloat("Son", 0.5f);
			Radost = PlayerPrefs.GetFloat("Radost", 0.5f);
			Zdorove = PlayerPrefs.GetFloat("Zdorove", 0.5f);
		}
		else
		{
			Eda = PlayerPrefs.GetFloat("EdaD", 0.5f);
			Son = PlayerPrefs.GetFloat("SonD", 0.5f);
			Radost = PlayerPrefs.GetFloat("RadostD", 0.5f);
			Zdorove = PlayerPrefs.GetFloat("ZdoroveD", 0.5f);
		}
		A = Random.Range(1,6);
		Debug.Log(A);
	}
	
	void Update ()
	{
		ControlNastroenia();
		// Blinks the cleaning sprite with a one-second period: the timer runs from 1 to 0, the
		// sprite is hidden while the timer is at or above 0.5 and shown below that, and the timer
		// restarts at 1 on reaching 0.
		if(A >= 1)
		{
			TimerYborki -= Time.deltaTime;
		}
		else
		{
			TimerYborki = 1;
			SpriteYborki.SetActive(false);
		}
		if(TimerYborki >= 0.5)
		{
			SpriteYborki.SetActive(false);
		}
		else if(TimerYborki <0.5)
		{	
			SpriteYborki.SetActive(true);
		}
		if(TimerYborki <= 0)
		{
			TimerYborki = 1;
		}
		// Sleep adds 0.1 to Son every 5 seconds until Son reaches 1. For example, Son 0.5 needs at
		// least five steps, which is 25 seconds.
		if(spim)
		{
			SonTime -= Time.deltaTime;
		}
		if(SonTime <=0)
		{
			if(Son <1)
			{
				Son += 0.1f;
				SonTime = 5;
				Save();
			}
			else
			{
				SonTime = 5;
				spim = false;
			}
		}
		// Feeding is a single step: after 5 seconds of the Eat animation, Eda gains 0.1, the pet
		// makes its sound and kormim clears. If Eda is already above 1, feeding just ends.
		if(kormim)
		{
			KormTime -= Time.deltaTime;
			Anim.CrossFade("Eat");
		}
		if(KormTime <=0)
		{
			if(Eda <=1)
			{
				if(!Dog)
				{
					SoundPlayer.Instance.Play("meow1", 1);
				}
				else
				{
					SoundPlayer.Instance.Play("bark1", 1);
				}
				Debug.Log("222dsdsds");
				Eda += 0.1f;
				Save();
				kormim = false;
				KormTime = 5;
			}
			else
			{
				kormim = false;
				KormTime = 5;
			}
		}
		// Healing works the same way with EatPill, but it adds 0.2 to Zdorove.
		if(lechim)
		{
			LechenieTime -=Time.deltaTime;
			Anim.CrossFade("EatPill");
		}
		if(LechenieTime <=0)
		{
			if(Zdorove <= 1)
			{
				if(!Dog)
				{
					SoundPlayer.Instance.Play("meow1", 1);
				}
				else
				{
					SoundPlayer.Instance.Play("bark1", 1);
				}
				lechim = false;
				Zdorove += 0.2f;
				Save();
				LechenieTime = 5;
			}
			else
			{
				lechim = false;
				LechenieTime = 5;
			}
		}

		// Every 40 seconds, Radost, Eda and Son each drop by 0.1. A bar is skipped if its action
		// is running or if it is below 0.1, so the drop never takes a bar under zero: 0.15 becomes
		// 0.05, and 0.05 stays.
		TimerNastroeniya -=Time.deltaTime;
		if(TimerNastroeniya <=0)
		{
			if(Radost >=0.1f && !igraem)
			{
				Radost -= 0.1f;
				Save();
				TimerNastroeniya = 40;
			}
			else
			{
				TimerNastroeniya = 40;
			}
			
			if(Eda >= 0.1f && !kormim)
			{
				Eda -= 0.1f;
				Save();
			}
			if(Son >= 0.1f && !spim)
			{
				Son -= 0.1f;
				Save();
			}
		}

		// SpownMysora clears StartSceni when A is 1 to 5, so trash spawns once per scene load.
		if(StartSceni)
		{
			SpownMysora();
		}

		if(kormim)
		{
			EdaGO.SetActive(true);
		}
		else
		{
			EdaGO.SetActive(false);
		}

		if(lechim)
		{
			KolesaGO.SetActive(true);
		}
		else
		{
			KolesaGO.SetActive(false);
		}
	}
	public void Gav()
	{
		if(!Dog)
		{
			SoundPlayer.Instance.Play("meow1", 1);
		}
		else
		{
			SoundPlayer.Instance.Play("bark1", 1);
		}
	}
	
	/// <summary>
	/// Tapping the pet plays its sound unless it is sleeping, eating or taking a pill, and at most
	/// once per 1.5 seconds.
	/// </summary>
	void OnMouseDown()
	{
		if(!Anim.IsPlaying("Sleep") && !Anim.IsPlaying("Eat") && !Anim.IsPlaying("EatPill") && Time.time > CD + 1.5f)
		{
			Debug.Log("M9Y");
			CD = Time.time;
			if(!Dog)
			{
				SoundPlayer.Instance.Play("meow1", 1);
			}
			else
			{
				SoundPlayer.Instance.Play("bark1", 1);
			}
		}
	}

	/// <summary>
	/// Spawns A random trash prefabs at the first A points of CPForTrash and lowers Zdorove by 0.1
	/// per item, so A of 3 costs 0.3. CPForTrash needs at least A entries.
	/// </summary>
	private void SpownMysora()
	{
		Debug.Log("AAAAA");
		if(A == 1)
		{
			Zdorove -=0.1f;
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[0].transform.position, CPForTrash[0].transform.rotation);
			StartSceni = false;
			Save();
		}
		if(A == 2)
		{
			Zdorove -=0.2f;
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[0].transform.position, CPForTrash[0].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[1].transform.position, CPForTrash[1].transform.rotation);
			StartSceni = false;
			Save();
		}
		if(A == 3)
		{
			Zdorove -=0.3f;
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[0].transform.position, CPForTrash[0].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[1].transform.position, CPForTrash[1].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[2].transform.position, CPForTrash[2].transform.rotation);
			StartSceni = false;
			Save();
		}
		if(A == 4)
		{
			Zdorove -=0.4f;
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[0].transform.position, CPForTrash[0].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[1].transform.position, CPForTrash[1].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[2].transform.position, CPForTrash[2].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[3].transform.position, CPForTrash[3].transform.rotation);
			StartSceni = false;
			Save();
		}
		if(A == 5)
		{
			Zdorove -=0.5f;
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[0].transform.position, CPForTrash[0].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[1].transform.position, CPForTrash[1].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[2].transform.position, CPForTrash[2].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[3].transform.position, CPForTrash[3].transform.rotation);
			Instantiate(Trash[Random.Range(0,Trash.Length)], CPForTrash[4].transform.position, CPForTrash[4].transform.rotation);
			StartSceni = false;
			Save();
		}
	}
	
	private void ControlNastroenia()
	{
		// Runs at the start of every Update, so the sprites show the values left by the previous
		// frame's changes.
		EdaSprite.fillAmount = Eda;
		SonSprite.fillAmount = Son;
		RadostSprite.fillAmount = Radost;
		ZdoroveSprite.fillAmount = Zdorove;
		
			// Mood is the mean of the four bars, and it picks one of three faces: below 0.5, from
			// 0.5 up to 0.8, or 0.8 and above. For example, bars of 0.9, 0.9, 0.6 and 0.6 average
			// 0.75, which gives the middle face. A mood animation starts only when nothing else is
			// playing.
			float Nastr = (Eda + Son + Radost + Zdorove)/4;
			if(Nastr < 0.5)
			{
				XAP91.SetActive(true);
				XAP92.SetActive(false);
				XAP93.SetActive(false);
			if(!Anim.isPlaying)
				{
					Anim.CrossFade("Sadness");
				}
			}
			if(Nastr >= 0.5 && Nastr <0.8)
			{
				XAP91.SetActive(false);
				XAP92.SetActive(true);
				XAP93.SetActive(false);
			if(!Anim.isPlaying)
				{
					Anim.CrossFade("Idie");
				}
			}
			if(Nastr >= 0.8)
			{
				XAP91.SetActive(false);
				XAP92.SetActive(false);
				XAP93.SetActive(true);
			if(!Anim.isPlaying)
				{
					Anim.CrossFade("Idie");
				}
			}
			
			// A bar below 0 is reset to 0.
			if(Zdorove <0)
			{
				Zdorove = 0;
			}
			if(Zdorove >1)
			{
				Zdorove = 1;
			}
			
			if(Radost <0)
			{
				Radost = 0;
			}
			if(Son <0)
			{
				Son = 0;
			}
			if(Radost >1)
			{
				Radost = 1;
			}
	}

	public void Pokormit()
	{
		SoundPlayer.Instance.Play("tap to animal3", 1);
		Debug.Log("k");
		// Starts feeding only when no action is running and A is 0; the tap sound plays either
		// way.
		if(!kormim && !spim && !igraem && !lechim && A==0)
		{
			kormim = true;
		}
	}

	public void Pospat()
	{
		SoundPlayer.Instance.Play("tap to animal3", 1);
		Debug.Log("s");
		// Sleep also needs Son at or below 0.9.
		if(!kormim && !spim && !igraem && !lechim && Son <= 0.9 && A==0)
		{
			spim = true;
			Anim.CrossFade("Sleep");
		}
	}

	public void Poigrat()
	{
		SoundPlayer.Instance.Play("tap to animal3", 1);
		if(!kormim && !spim && !igraem && !lechim && A==0)
		{
			igraem = true;
			// Spawns the cup game; igraem stays set until a cup's Naperstok clears it.
			Instantiate(NaperstkiDl9Igri, SpownForGame.transform.position, SpownForGame.transform.rotation);
			Anim.CrossFade("Idie");
		}
	}

	public void Polechit()
	{
		SoundPlayer.Instance.Play("tap to animal3", 1);
		Debug.Log("l");
		if(!kormim && !spim && !igraem && !lechim && A==0)
		{
			lechim = true;
		}
	}

	/// <summary>
	/// Dog selects a separate key set with a D suffix, matching the keys read in Start, so the cat
	/// and the dog keep their own bars.
	/// </summary>
	private void Save()
	{
		if(!Dog)
		{
			PlayerPrefs.SetFloat("Eda", Eda);
			PlayerPrefs.SetFloat("Son", Son);
			PlayerPrefs.SetFloat("Radost", Radost);
			PlayerPrefs.SetFloat("Zdorove", Zdorove);
		}
		else
		{
			PlayerPrefs.SetFloat("EdaD", Eda);
			PlayerPrefs.SetFloat("SonD", Son);
			PlayerPrefs.SetFloat("RadostD", Radost);
			PlayerPrefs.SetFloat("ZdoroveD", Zdorove);
		}
	}

}
