/*
 * Fires the gold guilding animation trigger once on Start and again each time PlayAnims is called.
 */
using UnityEngine;

public class EndGameScreenView : ButtonContainerView
{
	//
	// PROPERTIES
	//
	public GameObject guilding;
	protected Animator _guildingAnim;
	/// <summary>
	/// Trigger hash computed once so the name is not hashed on every call.
	/// </summary>
	protected int _guildHash = Animator.StringToHash ("goldGuildingIn");


	//
	// LIFECYCLE
	//

	private void Start ()
	{
		_guildingAnim = guilding.GetComponent<Animator>();

		_guildingAnim.SetTrigger(_guildHash);
	}

	private void Update ()
	{
		
	}

	public void PlayAnims()
	{
		guilding.GetComponent<Animator>().SetTrigger (_guildHash);
	}
}
