/*
 * Base for controllers that build UI views from prefabs in a Resources folder.
 * CreateReferenceDictionary indexes the prefabs by name, CreateViews then instantiates the named
 * ones under the canvas and stores their IView components by name, and Show and Hide look views up
 * by that name. Subclasses supply listener wiring through AddViewListeners.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractViewController : AbstractMessenger
{
	protected GameObject _canvasParent;
	protected Dictionary<string, GameObject> _viewReferenceDictionary;
	protected Dictionary<string, IView> _viewDictionary;
	protected string _viewsPath;

	public AbstractViewController (MessageManager messageManager, GameObject canvasParent, string viewsPath)
	:base(messageManager)
	{
		_canvasParent = canvasParent;
		_viewsPath = viewsPath;
		_viewReferenceDictionary = new Dictionary<string, GameObject>();
		_viewDictionary = new Dictionary<string, IView>();
	}
	
	/// <summary>
	/// Fills a new dictionary first and swaps it in only at the end, so an exception mid-load
	/// leaves the previous dictionary in place; two assets with the same name make Add throw.
	/// </summary>
	protected void CreateReferenceDictionary()
	{
		Dictionary<string, GameObject> tempDict = new Dictionary<string, GameObject>();
		Object[] tempObjs = Resources.LoadAll(_viewsPath);
		
		for(int i = 0; i < tempObjs.Length; i++)
		{
			GameObject viewGameObject = tempObjs[i] as GameObject;
			tempDict.Add(viewGameObject.name, viewGameObject);
		}
		
		_viewReferenceDictionary = tempDict;
	}
			
	protected IView CreateView(GameObject viewGameObject, Transform forceTransformParent = null)
	{
		GameObject tempView = GameObject.Instantiate(viewGameObject, Vector3.zero, Quaternion.identity);
		Transform tempTransform = (forceTransformParent == null) ? _canvasParent.transform : forceTransformParent;
		// Passing false keeps the prefab's local layout relative to the new parent rather than its
		// world position.
		tempView.transform.SetParent(tempTransform, false);
		RectTransform tempRectTransform = tempView.GetComponent<RectTransform>();
		tempRectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		IView tempIView = tempView.GetComponent<IView>();

		return tempIView;
	}
	
	/// <summary>
	/// Needs CreateReferenceDictionary to have run first; an unknown name throws
	/// KeyNotFoundException.
	/// </summary>
	protected void CreateViews (string[] viewsToBuild, bool buildAndHide = true)
	{
		for(int i = 0 ; i < viewsToBuild.Length; i++)
		{
			IView tempView = CreateView(_viewReferenceDictionary[viewsToBuild[i]]);
			
			if(buildAndHide)
			{
				tempView.Hide();
			}
			
			_viewDictionary.Add(viewsToBuild[i], tempView);
		}
	}
	
	protected abstract void AddViewListeners();
	
	protected void Show(string viewName)
	{
		_viewDictionary[viewName].Show();
	}
	
	protected void Hide(string viewName)
	{
		_viewDictionary[viewName].Hide();
	}		
}
