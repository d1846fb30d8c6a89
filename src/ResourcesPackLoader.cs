/*
 * Reads every TextAsset in the Resources Packs folder and wraps each in PackData. It then parses
 * each one into a Pack keyed by name. Each stage runs once behind its own flag, and the resulting
 * dictionary is cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesPackLoader {

    private List<PackData> _packDatas;
    private Dictionary<string, Pack> _completedPacks;

    private bool _loadedjson;
    private bool _packsReady;
    protected TextAsset[] _jsons;
	
	public ResourcesPackLoader () {
        _completedPacks = new Dictionary<string, Pack>();
        _packDatas = new List<PackData>();
    }
	
	public Dictionary<string, Pack> GetPacks() {
        if (!_loadedjson) { LoadPacks(); }
        if (!_packsReady) { BuildPacks(); }
        return _completedPacks;
    }

    protected void LoadPacks() {
        // Files are read in the order Resources.LoadAll returns them.
        TextAsset[] _jsons = Resources.LoadAll<TextAsset>("Packs");
        for (int i = 0; i < _jsons.Length; i++) {
            string packJSON = _jsons[i].text;
            PackData packData = new PackData(packJSON);
            _packDatas.Add(packData);
        }
        _loadedjson = true;
    }

    private void BuildPacks() {
        foreach (PackData packData in _packDatas) {
            PackJSON packJSON = JsonUtility.FromJson<PackJSON>(packData.json);
            Pack pack = new Pack(packJSON);
            // Dictionary.Add throws if two packs share a name.
            _completedPacks.Add(pack.name, pack);
        }
        _packsReady = true;
    }

}
