using UnityEngine;

/// <summary>
/// Removes its object destroyTime seconds after it starts (a detached smoke trail left to fade).
/// </summary>
public class destroyThisTimed : MonoBehaviour
{
	public float destroyTime = 1.0f;
	
	private void Start()
	{
		Destroy(gameObject, Mathf.Max(0.0f, destroyTime));
	}
}
