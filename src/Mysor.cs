using UnityEngine;

/// <summary>
/// A litter pile: a tap cleans it and lowers the pet's count of piles A.
/// </summary>
public class Mysor : MonoBehaviour {

	void OnMouseDown()
	{
		GameObject.FindWithTag("Player").GetComponent<MapControll>().A -= 1;
		Destroy(gameObject);
	}
}
