// Stand-in for the tk2d sprite toolkit's sprites and collections (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite,
// tk2dSpriteCollectionData, tk2dSpriteCollection, tk2dBatchedSprite, tk2dStaticSpriteBatcher, tk2dTextMesh):
// they keep the sprite, colour and text the game sets; nothing is drawn.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	// Names of the collection's sprites by id; a blank placeholder collection (missing art) has none.
	public string[] spriteNames = new string[0];

	// As in tk2d, a name that isn't in the collection gives sprite 0.
	public int GetSpriteIdByName(string name)
	{
		int id = Array.IndexOf(spriteNames, name);
		return id < 0 ? 0 : id;
	}
}

public class tk2dSpriteCollection : MonoBehaviour
{
	public tk2dSpriteCollectionData spriteCollection;
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public Color color = Color.white;
	public int spriteId = 0;

	public int GetSpriteIdByName(string name) { return collection != null ? collection.GetSpriteIdByName(name) : 0; }

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}

	// Rebuilds the mesh in tk2d; there is no mesh here.
	public void Build() { }

	// The sprite's local bounds; a blank placeholder sprite has no size.
	public Bounds GetBounds() { return new Bounds(Vector3.zero, Vector3.zero); }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50f, 50f);
}

[Serializable]
public class tk2dBatchedSprite
{
	public int spriteId = 0;
}

public class tk2dStaticSpriteBatcher : MonoBehaviour
{
	public tk2dBatchedSprite[] batchedSprites = new tk2dBatchedSprite[0];

	public void Build() { }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	// Commits the text and colour to the mesh in tk2d; there is no mesh here.
	public void Commit() { }
}
