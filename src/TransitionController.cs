/*
 * Manages screen transition views by responding to app messages. When views are created, it builds
 * two named transition views once and announces completion. After the app finishes loading, each
 * view gets its "in" and "out" triggers, and its animation and sound events are relayed as
 * messages. A transition request plays the named view's "in" trigger and remembers that name, so a
 * later dismissal plays "out" on the same view.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransitionController : AbstractViewController {

	protected GameObject _transitionParent;

	/// <summary>
	/// Set by each transition request and read on dismissal, so a dismissal always reverses the
	/// most recently requested view.
	/// </summary>
	protected string _currentTransitionName;

	public TransitionController(MessageManager messageManager, 
				          string viewsPath, GameObject transitionParent) : base(messageManager, transitionParent, viewsPath) {

		_transitionParent = transitionParent;
		AddMessageSubscriptions();	
	}

	protected override void AddViewListeners() {
		foreach (KeyValuePair<string, IView> item in _viewDictionary) {
			TransitionView view = _viewDictionary[item.Key] as TransitionView;
			// Any animation event from any view is reported as transition readiness.
			view.OnAnimationEvent += OnTransitionReady;
			view.OnSoundEmission += OnSoundEmission;
		}
	}

	protected void AddMessageSubscriptions() {

		Subscribe(GameMessageConfig.CREATE_MAIN_VIEWS, OnCreateViews);
		Subscribe(GameMessageConfig.APP_LOAD_COMPLETE, OnAppLoadComplete);
		Subscribe(GameMessageConfig.SCREEN_TRANSITION_REQUESTED, OnTransitionRequested);
		Subscribe(GameMessageConfig.SCREEN_TRANSITION_DISMISSED, OnTransitionDismissed);
	}

	protected void SetupTransitionViews() {

		// These are the same trigger names that the request and dismissal handlers set.
		string[] triggers = new string[]{"in", "out"};

		foreach (KeyValuePair<string, IView> item in _viewDictionary) {
			TransitionView view = _viewDictionary[item.Key] as TransitionView;
			view.Initialize(triggers);
		}
	}

	protected void OnTransitionReady(string value) {
		SendMessage(GameMessageConfig.SCREEN_TRANSITION_READY, null);
	}

	protected void OnSoundEmission(string clipName) {
		SendMessage(GameMessageConfig.PLAY_SOUND, clipName);
	}

	protected void OnCreateViews(object data) {
		// Returning early once views exist keeps a repeated create message from building duplicate
		// views.
		if (_viewDictionary.Count > 0) return;

		CreateReferenceDictionary();

		string[] viewNames = new string[]{"TransitionCharacterWipe", "TransitionStickerBookOpen"};
		CreateViews(viewNames, false);
		SendMessage(GameMessageConfig.MAIN_VIEWS_CREATED, null);
	}

	protected void OnTransitionRequested(object data) {
		// The message data must be a string that names one of the created views.
		string name = (string)data;
		_currentTransitionName = name;
	
		TransitionView view = _viewDictionary[name] as TransitionView;
		view.SetTrigger("in");		
	}

	protected void OnTransitionDismissed(object data) {
		TransitionView view = _viewDictionary[_currentTransitionName] as TransitionView;
		view.SetTrigger("out");
	}

	protected void OnAppLoadComplete(object data) {
		SetupTransitionViews();
		AddViewListeners();
	}	
}
