/*
 * Empty subclass that adds nothing to StageObjectLWFSprite.
 */
using UnityEngine;

public class RussiaObjectLWFSprite : StageObjectLWFSprite
{
};
