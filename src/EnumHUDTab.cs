/*
 * Attaches a HUDTab value, set in the inspector, to its GameObject.
 */
using UnityEngine;

public class EnumHUDTab : MonoBehaviour
{
    public HUDTab hudTab;
}
