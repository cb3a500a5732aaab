/*
 * Publishes its latest instance through Instance on Awake; State starts as Game.
 */
using UnityEngine;

public class NGameMenu : MonoBehaviour {

	public enum States
	{
		Game
	}
	public static NGameMenu Instance;
	public States State = States.Game;

	void Awake ()
	{
		Instance = this;
	}
}
