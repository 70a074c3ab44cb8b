// Stand-in for the 2D Toolkit (tk2d) plug-in (not the real library): sprite collections and sprites.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite collection asset (made with new, kept by reference when sprites are copied): sprite names,
/// their ids being their indexes.
/// </summary>
public class tk2dSpriteCollectionData : Object
{
    public List<string> spriteNames = new List<string>();
    /// <summary>Pixel size per sprite id; sprites past its end have defaultSpriteSize.</summary>
    public List<Vector2> spriteSizes = new List<Vector2>();
    public Vector2 defaultSpriteSize = new Vector2(64f, 64f);

    /// <summary>The sprite's id, or -1 when the collection has no sprite of that name.</summary>
    public int GetSpriteIdByName(string name)
    {
        return spriteNames.IndexOf(name);
    }

    /// <summary>The definition of a sprite; one texel is one local unit.</summary>
    public tk2dSpriteDefinition GetDefinition(int id)
    {
        if (id < 0 || id >= spriteNames.Count) return null;
        var size = id < spriteSizes.Count ? spriteSizes[id] : defaultSpriteSize;
        return new tk2dSpriteDefinition
        {
            name = spriteNames[id],
            texelSize = new Vector2(1f, 1f),
            untrimmedBoundsData = new[] { new Vector3(0f, 0f, 0f), new Vector3(size.x, size.y, 0f) }
        };
    }
}

public class tk2dSpriteDefinition
{
    public string name;
    /// <summary>Local units per texel.</summary>
    public Vector2 texelSize;
    /// <summary>[0] the centre, [1] the size of the untrimmed sprite, in local units.</summary>
    public Vector3[] untrimmedBoundsData;
}

/// <summary>A sprite from a collection, with a colour and a mesh scale (separate from the transform).</summary>
public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] protected tk2dSpriteCollectionData collection;
    [SerializeField] protected int _spriteId;
    [SerializeField] protected Color _color = new Color(1f, 1f, 1f, 1f);
    [SerializeField] protected Vector3 _scale = new Vector3(1f, 1f, 1f);

    public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }

    public int spriteId { get { return _spriteId; } }

    public Color color { get { return _color; } set { _color = value; } }

    public Vector3 scale { get { return _scale; } set { _scale = value; } }

    /// <summary>The current sprite's definition; null without a collection.</summary>
    public tk2dSpriteDefinition CurrentSprite
    {
        get { return collection == null ? null : collection.GetDefinition(_spriteId); }
    }

    /// <summary>Switches to the named sprite of the current collection; an unknown name logs an error and keeps the sprite.</summary>
    public bool SetSprite(string spriteName)
    {
        return SetSprite(collection, spriteName);
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        int id = newCollection == null ? -1 : newCollection.GetSpriteIdByName(spriteName);
        if (id < 0)
        {
            Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
            return false;
        }
        return SetSprite(newCollection, id);
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        if (newCollection == null || newCollection.GetDefinition(newSpriteId) == null)
        {
            Debug.LogError("SetSprite - Invalid sprite id: " + newSpriteId);
            return false;
        }
        collection = newCollection;
        _spriteId = newSpriteId;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>A nine-sliced sprite drawn at the given dimensions (in pixels).</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] protected Vector2 _dimensions = new Vector2(50f, 50f);

    public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }
}
