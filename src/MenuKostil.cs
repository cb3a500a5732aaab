/*
 * Shows the two animal buttons CB and DB when Play is pressed and hides them on Escape or
 * Zakritie. The dog button loads scene index 2, and the cat button loads scene index 1.
 */
using UnityEngine;

public class MenuKostil : MonoBehaviour {

	public GameObject CB;
	public GameObject DB;
	void Start ()
	{
		
	}
	
	void Update ()
	{
		if(Input.GetKey(KeyCode.Escape))
		{
			CB.SetActive(false);
			DB.SetActive(false);
		}
	}
	public void PlayBut()
	{
		CB.SetActive(true);
		DB.SetActive(true);
	}
	public void DogScene()
	{
		Application.LoadLevel(2);
	}
	public void CatScene()
	{
		Application.LoadLevel(1);
	}
	public void Zakritie()
	{
		CB.SetActive(false);
		DB.SetActive(false);
	}
}
