/*
 * Holds references to three character parent objects; its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Starbar : MonoBehaviour
{
	public GameObject CharacterParent1;
	public GameObject CharacterParent2;
	public GameObject CharacterParent3;

	void Start ()
	{

	}

	void Update ()
	{

	}
}
