// Stand-in for the 2D Toolkit plug-in's tk2dBaseSprite: keeps the sprite name and id, colour, scale and
// flip; no rendering. There is no sprite collection here, so every sprite name is known: the first
// lookup of a name gives it the next id (from 1, as id 0 is what callers read as "not found") and
// every later lookup of that name, on any sprite, gives the same id.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	// The stand-in's one sprite collection: id -> name (index 0 unused) and name -> id.
	static readonly List<string> spriteNamesById = new List<string> { null };
	static readonly Dictionary<string, int> spriteIdsByName = new Dictionary<string, int>();

	[SerializeField] int _spriteId;
	[SerializeField] string _spriteName;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] bool _flipX;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public bool FlipX
	{
		get { return _flipX; }
		set { _flipX = value; }
	}

	/// <summary>
	/// Setting the id also sets the sprite name that the id stands for.
	/// </summary>
	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			_spriteId = value;
			_spriteName = (value > 0 && value < spriteNamesById.Count) ? spriteNamesById[value] : null;
		}
	}

	public void SetSprite(string name)
	{
		spriteId = GetSpriteIdByName(name);
		_spriteName = name;
	}

	/// <summary>
	/// The stable id of a sprite name; 0 for a null or empty name.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		if (string.IsNullOrEmpty(name))
			return 0;
		lock (spriteIdsByName)
		{
			int id;
			if (!spriteIdsByName.TryGetValue(name, out id))
			{
				id = spriteNamesById.Count;
				spriteNamesById.Add(name);
				spriteIdsByName[name] = id;
			}
			return id;
		}
	}
}
