// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite,
// tk2dTiledSprite, tk2dSpriteDefinition, tk2dSpriteCollectionData): they keep their sprite, colour, scale,
// size and clip; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    // The game's sprite collections don't ship here: a sprite name gets an id the first time it is used.
    static readonly List<string> spriteNames = new List<string>();

    public Color color { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;
    public int spriteId { get; set; }

    public int GetSpriteIdByName(string name)
    {
        int id = spriteNames.IndexOf(name);
        if (id < 0)
        {
            spriteNames.Add(name);
            id = spriteNames.Count - 1;
        }
        return id;
    }

    public void SetSprite(int newSpriteId)
    {
        spriteId = newSpriteId;
    }

    public bool SetSprite(string spriteName)
    {
        SetSprite(GetSpriteIdByName(spriteName));
        return true;
    }

    /// <summary>The definition of the current sprite; null when the id names no sprite.</summary>
    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        if (spriteId < 0 || spriteId >= spriteNames.Count)
            return null;
        return new tk2dSpriteDefinition { name = spriteNames[spriteId] };
    }
}

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions { get; set; } = new Vector2(50f, 50f);
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions { get; set; } = new Vector2(50f, 50f);
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
