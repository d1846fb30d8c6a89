/*
 * Downloads one file when the component starts and writes its bytes into
 * Application.persistentDataPath.
 */
using UnityEngine;
using System.Collections;

public class WebAssetLoader : MonoBehaviour {

	private string url = "https://misc-assets.example/silhouwhat/unityanimals";

	void Start () {
		StartCoroutine(Download ());
	}

	void Update () {
	
	}

	protected IEnumerator Download(){
		WWW www = new WWW(url);
		// Polls once per frame and logs progress as a percentage with two decimals; for example,
		// 0.5 logs 50.00%.
		while(!www.isDone) {
			Debug.Log("Downloading: " + (www.progress * 100f).ToString("F2")+"%");
			yield return null; 
		}
		// On error the request is disposed and nothing is written.
		if(!string.IsNullOrEmpty(www.error)) {
			Debug.Log("Download failed: " + www.error);
			www.Dispose();
			yield break;
		}
		Debug.Log("Download complete");
		// The file name comes from the last path segment of the URL.
		string testPath = Application.persistentDataPath + "/"+ url.Substring(url.LastIndexOf("/"));
		System.IO.File.WriteAllBytes(testPath, www.bytes);
		www.Dispose();
		Debug.Log("Local Save complete");
	}

}
