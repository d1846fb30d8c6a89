/*
 * Reads the game config and player profile JSON. It prefers encrypted copies in
 * Application.persistentDataPath and falls back to TextAssets under Resources/ExternalJSON. Both
 * are parsed together with JsonUtility on the first Get call and then cached. SaveJSON writes
 * encrypted text back to persistent storage, where later loads will find it first.
 */
using UnityEngine;
using System;
using System.IO;


public class ResourcesConfigLoader
{
    /// <summary>
    /// Public and never reset here; once true, the cached objects are returned even after SaveJSON
    /// writes new files.
    /// </summary>
    public bool isLoaded;
    public const string GAME_CONFIG_FILENAME = "gameConfig.json";
    public const string PLAYER_PROFILE_FILENAME = "playerProfile.json";
    protected GameConfigJSON gameConfigJSON;
    protected PlayerProfileJSON playerProfileJSON;
    protected string _encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";


    public ResourcesConfigLoader ()
    {
    }

    public GameConfigJSON GetGameConfig ()
    {
        if (!isLoaded) {
            LoadConfigs ();
        }
        return gameConfigJSON;
    }

    public PlayerProfileJSON GetPlayerProfile ()
    {
        if (!isLoaded) {
            LoadConfigs ();
        }
        return playerProfileJSON;
    }

    /// <summary>
    /// Only the two known file names are written, both encrypted; any other name is ignored.
    /// </summary>
    public void SaveJSON (string fileName, string jsonString)
    {
        if (fileName == PLAYER_PROFILE_FILENAME) {
            SaveJSONToPersistentStorage (fileName, jsonString, true);
        }
        if (fileName == GAME_CONFIG_FILENAME) {
            SaveJSONToPersistentStorage (fileName, jsonString, true);
        }
    }

    protected void LoadConfigs ()
    {
        string gameConfig = LoadJSON (GAME_CONFIG_FILENAME, true);
        string playerConfig = LoadJSON (PLAYER_PROFILE_FILENAME, true);
        gameConfigJSON = JsonUtility.FromJson<GameConfigJSON> (gameConfig);
        playerProfileJSON = JsonUtility.FromJson<PlayerProfileJSON> (playerConfig);
        isLoaded = true;
    }

    protected string LoadJSON (string fileName, bool useEncryption = false)
    {
        string packJSON;
        string path;
        // A saved file takes priority over the bundled one.
        if (File.Exists (Application.persistentDataPath + "/" + fileName)) {
            Debug.Log ("USING SAVED VERSION OF: " + fileName);
            path = Application.persistentDataPath + "/" + fileName;
            packJSON = File.ReadAllText (path);
            if (useEncryption) {
                try {
                    packJSON = Encryptor.Decrypt (packJSON, _encryptionKey);
                    Debug.Log ("SUCESSFULLY DECRYPTED [" + fileName + "] ");
                } catch (Exception e) {
                    Debug.Log ("DECRYPTION ERROR: " + e.Message);
                    Debug.Log ("READING [" + fileName + "] WITHOUT DECRYPTION");
                }
            }
        } else {
            Debug.Log ("USING INITIAL VERSION OF: " + fileName);
            // Resources paths omit the extension; for example, gameConfig.json becomes
            // ExternalJSON/gameConfig.
            path = "ExternalJSON/" + fileName.Replace (".json", string.Empty);
            TextAsset asset = Resources.Load<TextAsset> (path);
            packJSON = asset.text;
        }
        return packJSON;
    }

    protected void SaveJSONToPersistentStorage (string fileName, string jsonString, bool useEncryption = false)
    {
        if (useEncryption) {
            jsonString = Encryptor.Encrypt (jsonString, _encryptionKey);
        }
        File.WriteAllText (Application.persistentDataPath + "/" + fileName, jsonString);
    }


}
