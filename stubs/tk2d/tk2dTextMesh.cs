// Stand-in for the 2D Toolkit plug-in's tk2dTextMesh: keeps its colour; Commit, which rebuilds the
// text mesh in the plug-in, has nothing to rebuild here. No rendering.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public void Commit()
	{
	}
}
