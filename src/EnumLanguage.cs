/*
 * Attaches a Language value, set in the inspector, to its GameObject.
 */
using UnityEngine;

public class EnumLanguage : MonoBehaviour
{
	public Language language;
}
