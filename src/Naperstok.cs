/*
 * Drives one cup of the three-cup game that MapControll.Poigrat spawns; S1 and S2 point at the
 * other two cups. After a three-second delay, the cup accepts a tap. The tap raises the pet's
 * Radost by 0.1, reveals the ball under this cup or under one of the other two, and locks the
 * other cups. One second later, the whole set is destroyed and the pet's igraem flag is cleared.
 */
using UnityEngine;

public class Naperstok : MonoBehaviour {
	public GameObject ball;
	private GameObject Pet;
	private float Timer = 3;
	private float DestroyTimer = 1;
	public bool Igra;
	private bool WaitingForTap = true;
	private int WinRoll;
	private int OtherCupRoll;
	public bool AZAZA;
	public bool ASASA;
	public GameObject Naperstki;
	public GameObject BallStakan1;
	public GameObject BallStakan2;
	public GameObject S1;
	public GameObject S2;
	bool ballFound;

	void Start ()
	{
		ballFound = false;
		// The pet is found by the Player tag, and MapControll must sit on that object.
		Pet = GameObject.FindWithTag("Player");
		ball.SetActive(false);
		Timer = 3;
		DestroyTimer = 1;
		Igra = false;
		// Random.Range with ints excludes the upper bound, so WinRoll and OtherCupRoll fall in 1..9;
		// WinRoll >= 6 hits on four of nine values.
		WinRoll = Random.Range(1, 10);
		OtherCupRoll = Random.Range(1, 10);
	}

	void Update ()
	{
		if(ballFound)
		{
			Pet.GetComponent<MapControll>().Anim.CrossFade("Happy");
		}
		else
		{
			Pet.GetComponent<MapControll>().Anim.Play("Idie");
		}
		Timer -=Time.deltaTime;
		// ASASA latches so the delay enables Igra only once. When another cup sets it, this cup
		// can no longer become tappable.
		if (Timer<=0 && !ASASA) 
		{
			Igra=true;
			ASASA=true;
		}

		// DestroyTimer only counts down after this cup was tapped, giving one second before the
		// whole cup set is destroyed.
		if(!WaitingForTap)
		{
			DestroyTimer -= Time.deltaTime;
		}

		if(DestroyTimer <= 0)
		{
			Pet.GetComponent<MapControll>().igraem = false;
			Destroy(Naperstki);
		}
	}

	void OnMouseDown()
	{
		if(NGameMenu.Instance.State == NGameMenu.States.Game && Igra)
		{
			SoundPlayer.Instance.Play("tap to animal3", 1);
			WaitingForTap = false;
			Pet.GetComponent<MapControll>().Radost += 0.1f;
			// On a miss, the ball is shown under BallStakan1 when OtherCupRoll is 1..4, which is
			// four of nine values; otherwise it is shown under BallStakan2.
			if(WinRoll >=6)
				{
				ball.SetActive(true);
				S1.GetComponent<Naperstok>().ASASA = true;
				S1.GetComponent<Naperstok>().Igra = false;
				S2.GetComponent<Naperstok>().ASASA = true;
				S2.GetComponent<Naperstok>().Igra = false;
				Destroy(BallStakan1);
				Destroy(BallStakan2);	
				ballFound = true;
				Igra = false;
				}
			else if(OtherCupRoll <=4 && !AZAZA)
			{
				S1.GetComponent<Naperstok>().ASASA = true;
				S1.GetComponent<Naperstok>().Igra = false;
				S2.GetComponent<Naperstok>().ASASA = true;
				S2.GetComponent<Naperstok>().Igra = false;
				BallStakan1.SetActive(true);
				Destroy(ball);
				Destroy(BallStakan2);
				AZAZA = true;
				Igra = false;
			}
			else
			{
				S1.GetComponent<Naperstok>().ASASA = true;
				S1.GetComponent<Naperstok>().Igra = false;
				S2.GetComponent<Naperstok>().ASASA = true;
				S2.GetComponent<Naperstok>().Igra = false;
				BallStakan2.SetActive(true);
				Destroy(ball);
				Destroy(BallStakan1);
				AZAZA = true;
				Igra = false;
			}
		}
	}
}
