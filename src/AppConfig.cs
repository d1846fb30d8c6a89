/*
 * Holds the loaded game config and player profile together and answers lookups into them. SetData
 * must be called first: it sets both objects and marks the config ready, and every lookup reads
 * them directly. The Get...String methods serialize either object to indented JSON. Profile
 * lookups search the progress lists by pack or silhouwhat name. The completion lookup appends an
 * entry when a pack has none, so reading progress can grow the profile. Level lookups walk
 * gameConfig.levels to map packs to levels and count completed packs.
 */
using System;
using System.Linq;
using UnityEngine;


public class AppConfig
{
    public bool isReady { get { return _isReady; } }
    /// <summary>
    /// Set only by SetData, so it stays false until both objects have been supplied.
    /// </summary>
    protected bool _isReady;

    public GameConfigJSON gameConfig;
    public PlayerProfileJSON playerProfile;
    
    /// <summary>
    /// Replaces both references in one step; neither argument is checked for null.
    /// </summary>
    public void SetData(GameConfigJSON gc, PlayerProfileJSON pp){
		gameConfig = gc;
		playerProfile = pp;
		_isReady = true;
	}
    
    
    /// <summary>
    /// JsonUtility with prettyPrint true gives indented JSON of the current gameConfig.
    /// </summary>
    public string GetGameConfigString(){
		string gameConfigJSON = JsonUtility.ToJson(gameConfig, true);
		return gameConfigJSON;
	}
	
	public string GetPlayerProfileString(){
		string playerjson = JsonUtility.ToJson(playerProfile, true);
		return playerjson;
	}
	
	/// <summary>
	/// Linear search by packName that returns the first match. When no entry matches, it creates
	/// one with an empty silhouwhatProgress list, appends it to the profile and returns it, so
	/// looking up an unseen pack adds it to the profile.
	/// </summary>
	public PackCompletionJSON GetCompletionJSONFromPackName(string packName){
		bool packAlreadyExists = false;
		// Declared outside the loop so that after the break it still holds the index of the match.
		int i = 0;
		
		var progs = playerProfile.packCompletion;
		for(i = 0; i < progs.Count; i++){
			if(progs[i].packName == packName){
				packAlreadyExists = true;
				break;
			}
		}
		
		if(packAlreadyExists){
			return progs[i];
		}
		
		PackCompletionJSON compJSON = new PackCompletionJSON();
		compJSON.packName = packName;
		compJSON.silhouwhatProgress = new System.Collections.Generic.List<SilhouwhatProgressJSON>();
		progs.Add(compJSON);
		return progs[progs.Count-1];
	}
	
	/// <summary>
	/// Returns null when the silhouwhat is not found, yet the pack's completion entry is still
	/// created if it was missing.
	/// </summary>
	public SilhouwhatProgressJSON GetSilhouwhatProgressJSONFromName(string packName, string silhouwhatName){
		PackCompletionJSON	packJSON = GetCompletionJSONFromPackName(packName);
		for(int i = 0; i < packJSON.silhouwhatProgress.Count; i++){
			if(packJSON.silhouwhatProgress[i].name == silhouwhatName) return packJSON.silhouwhatProgress[i];
		}
		return null;
	}
	
	/// <summary>
	/// Unlike the completion lookup, this never creates an entry and returns null when no pack
	/// matches.
	/// </summary>
	public InProgressJSON GetInProgressJSONFromPackName(string packName){
		int i = 0;
		var progs = playerProfile.inProgress;
		for(i = 0; i < progs.Count; i++){
			if(progs[i].packName == packName) {
				return progs[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the name of the first level whose packs include this pack, or string.Empty when no
	/// level lists it.
	/// </summary>
	public string GetLevelNameFromPackName(string a_packName){

		foreach(LevelJSON level in gameConfig.levels){
			if(level.packs.Contains<string>(a_packName)){
				return level.levelName;
			}
		}
		
		return string.Empty;
	}
	
	public int GetCompletedPacksFromLevelName(string a_levelName){
		
		// First throws InvalidOperationException when no level has this name.
		LevelJSON level = gameConfig.levels.First<LevelJSON>(a_level => a_level.levelName == a_levelName);
		// Counts packs flagged packAlreadyCompleted, and creates entries for packs that have none.
		// For example, packs A, B and C with only A completed give 1.
		int count = level.packs.Count<string>(a_packName => GetCompletionJSONFromPackName(a_packName).packAlreadyCompleted );
		return count;
	}
    
}
