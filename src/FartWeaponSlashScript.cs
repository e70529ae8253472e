/*
 * Fart slash weapon; adds nothing to SlashWeaponScript.
 */
using UnityEngine;

public class FartWeaponSlashScript : SlashWeaponScript {
}
