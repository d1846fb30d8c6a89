/*
 * Loads the appText JSON from Resources once, converts it through AppText into a dictionary of
 * text strings, and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesTextLoader {
    private Dictionary<string, string> _text;
    private bool _textReady;
    private string _textPath = "Text/appText";

    public ResourcesTextLoader() {
        _text = new Dictionary<string, string>();
    }


    public Dictionary<string, string> GetAppText() {
        if (!_textReady) LoadText();
        return _text;
    }

    private void LoadText() {
        TextAsset textJson = Resources.Load<TextAsset>(_textPath);
        TextJSON textJSON = JsonUtility.FromJson<TextJSON>(textJson.text);
        AppText appText = new AppText(textJSON);

        _text = appText.text;
        // A count mismatch throws before _textReady is set, so the next GetAppText call loads the
        // text again.
        if(textJSON.contents.Length != _text.Count) {
            throw new System.Exception("text json contents (" + textJSON.contents.Length + ") not equal to size of text loader dictionary (" + _text.Count + ")");
        }
        _textReady = true;
    }
}
