/*
 * Sprite store; the controllers fetch sticker sprites from it by id with GetValue.
 */
using UnityEngine;

public class SpriteManager : DataManager<Sprite>
{
}
