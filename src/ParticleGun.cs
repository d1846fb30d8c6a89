/*
 * Fires coloured paintballs at a clicked point on a canvas collider, drawing each as a particle
 * burst plus a splat and consuming one paintball per shot. InitParticleGun loads the available
 * paintballs and replays earlier shots so a resumed session redraws the same paint;
 * currentSelected picks the next paintball. Each successful shot moves the id from the available
 * dictionary to the used list and raises PaintFired with the used list and the click point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ParticleGun : MonoBehaviour 
{
	
	#region EVENTS---------------------------------------------------------
	/// <summary>
	/// Listeners get the live used list, not a copy, and isResuming tells replayed shots apart from
	/// new clicks.
	/// </summary>
	public delegate void PaintAction(List<string> usedBallList, ClickPointJSON clickPoint, bool isResuming = false);
	public event PaintAction PaintFired;
	#endregion

	#region References-----------------------------------------------------
    [Header("References")]
	public ParticleSystem particles;
    public ParticleSystem particleSplat;
    #endregion

    #region Data Management-----------------------------------------------
    /// <summary>
    /// InitParticleGun assigns the same dictionary to this and to _paintballData, so shots that
    /// remove entries from one also remove them from the other.
    /// </summary>
    public Dictionary<string, PaintBallJSON> initialPaintballData;
    protected Dictionary<string, PaintBallJSON> _paintballData;
    protected bool _isActive;
    protected int _numMaxPaintballs;
    #endregion

    #region Properties-----------------------------------------------------
    public List<string> usedPaintballsList { get { return _usedPaintballList; }  }
    protected List<string> _usedPaintballList = new List<string>();

    public int numMaxPaintballs { get { return _numMaxPaintballs; } }
    public int numUsedPaintballs { get { return _usedPaintballList.Count; } }
    /// <summary>
    /// With 10 paintballs and 3 used this returns 7.
    /// </summary>
    public int numRemainingPaintballs { get { return _numMaxPaintballs - _usedPaintballList.Count; } }
    public Dictionary<string, PaintBallJSON> paintballData { get { return _paintballData; } }

    public string currentSelected = string.Empty;
    #endregion

    #region INPUT EVENTS---------------------------------------------------

    void Update()
	{
        // Clicks over UI are ignored: with touches the first touch's finger id is checked,
        // otherwise the mouse pointer.
        if(Input.touchCount > 0)
        {
            if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
        }
        else if(EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            FirePaint(Input.mousePosition);
        }
	}
    #endregion

    #region UTILITY METHODS------------------------------------------------

    public void InitParticleGun(
        Dictionary<string, PaintBallJSON> initialPBData, 
        List<string> usedPaintballs, 
        List<ClickPointJSON> clickPoints,
        float startSpeed,
        uint seed,
        float paintDistortion
        )
    {
        initialPaintballData = initialPBData;
        _usedPaintballList = new List<string>();
        _paintballData = initialPBData;
        // The maximum is counted from the dictionary before the replay below removes used entries.
        _numMaxPaintballs = initialPaintballData.Count;
        particles.Clear();
        particles.startSpeed = startSpeed;
        particles.randomSeed = seed;
        particles.GetComponent<Renderer>().material.SetFloat("_Warp", paintDistortion);

        // Replay pairs usedPaintballs[i] with clickPoints[i], so clickPoints needs at least as
        // many entries; each replay passes isResuming, so it fires even while the gun is inactive,
        // and re-adds ids to the freshly cleared used list.
        if(usedPaintballs.Count > 0)
        {
            for(int i = 0; i < usedPaintballs.Count; i++)
            {
                currentSelected = usedPaintballs[i];
                Vector3 firePos = new Vector3((clickPoints[i].x), (clickPoints[i].y), 0f);

                FirePaint(firePos, true);
            }
        }
    }
    public void FireAtPosition(Vector3 pos)
    {
        FirePaint(pos);
    }
    #endregion

    #region PUBLIC METHODS-------------------------------------------------

    // used to control if particle system is active or not
    public void SetActive(bool active)
    {
        _isActive = active;
    }

    public void ClearPaint()
    {
        particles.Clear();
    }

	protected void FirePaint(Vector3 clickPoint, bool isResuming = false)
	{
		// Only do the process if still have paintballs left
		if(_paintballData.Count > 0)
		{
            // New clicks need SetActive(true); replays bypass that check.
            if( _isActive || isResuming)
            {
                if (currentSelected != string.Empty)
                {
                    // Prepare variables needed for firing paint
                    PaintBallJSON pbData = getPBData();

                    // Null when currentSelected is not among the remaining paintballs, for example
                    // because it was already used.
                    if (pbData == null)
                    {
                        return;
                    }

                    Debug.Log("ParticleGun - using paintball " + pbData.id);

                    Ray ray = Camera.main.ScreenPointToRay(clickPoint);
                    RaycastHit hit;

                    if ( Physics.Raycast(ray, out hit))
                    {
                        // Only hits on objects tagged "Canvas" consume a paintball; misses or
                        // other colliders leave all state unchanged.
                        if (hit.collider.tag == "Canvas")
                        {
                            Vector3 targetPosition = Camera.main.ScreenToWorldPoint(clickPoint);
                            // Depth comes from the remaining count before this shot is recorded:
                            // with 10 max and 0 used z is 8, after 3 used it is 5, so each later
                            // splat sits one unit lower in z.
                            targetPosition.z = -2 + 1 * numRemainingPaintballs;
                            particles.transform.position = targetPosition;
                            particleSplat.transform.position = targetPosition;

                            int numParticles = 25;
                            Color newColor = new Color();
                            ColorUtility.TryParseHtmlString(pbData.hexCode, out newColor);
                            particles.startColor = newColor;
                            // The splat uses the same colour scaled by 1.1 on every channel.
                            particleSplat.startColor = newColor * 1.1f;
                            particles.Emit(numParticles);
                            particleSplat.Emit(15);
                            _usedPaintballList.Add(pbData.id);
                            _paintballData.Remove(pbData.id);

                            ClickPointJSON cPoint = new ClickPointJSON();
                            cPoint.x = clickPoint.x;
                            cPoint.y = clickPoint.y;

                            if (PaintFired != null)
                            {
                                PaintFired(_usedPaintballList, cPoint, isResuming);
                            }
                        }
                    }
                }
            }
            else
            {
                return;
            }
		}
	}

	/// <summary>
	/// Scans the keys for currentSelected and returns its data only if it is not already in the
	/// used list; otherwise null.
	/// </summary>
	protected PaintBallJSON getPBData()
	{
		foreach (var ball in _paintballData.Keys)
        {
			// Find matching id in paintball data
			if(ball == currentSelected)
			{
				// Making sure the paintball hasnt been used before
				if(_usedPaintballList.Contains(ball) == false)
				{
					return _paintballData[ball];
				}
			}
        }
		return null;
	}
	#endregion
}
