/*
 * Tags a menu button with a boss customization category and switches its icon between on and off
 * sprites.
 */
using UnityEngine;

public class EnumBossCustomizationCategory : MonoBehaviour
{
    public BossCustomizationCategory category;
    public tk2dSprite spriteIcon;

    public void TurnButtonTo(bool On)
    {
        if (On)
        {
            // The sprite name is "menuBossCategory" plus the category's enum name plus "On" or
            // "Off".
            GHTool.ChangeSprite(spriteIcon, "menuBossCategory" + category + "On");
        }
        else
        {
            GHTool.ChangeSprite(spriteIcon, "menuBossCategory" + category + "Off");
        }
    }
}
