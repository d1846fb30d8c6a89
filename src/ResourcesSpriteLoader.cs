using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads every sprite under Resources/Sprites, keyed by name.
/// </summary>
public class ResourcesSpriteLoader
{
    public Dictionary<string, Sprite> GetAllSprites()
    {
        Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in Resources.LoadAll<Sprite>("Sprites"))
        {
            sprites[sprite.name] = sprite;
        }
        return sprites;
    }
}
