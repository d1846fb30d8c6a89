/*
 * MonoBehaviour whose Start and Update are both empty.
 */
using UnityEngine;

public class Summary : MonoBehaviour
{
	void Start ()
	{

	}
	
	void Update ()
	{

	}

}
