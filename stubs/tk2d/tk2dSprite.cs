// Stand-in for the 2D Toolkit plug-in's tk2dSprite: the ordinary sprite component; everything it
// keeps (sprite name and id, colour, scale, flip) is in tk2dBaseSprite. No rendering.
public class tk2dSprite : tk2dBaseSprite
{
}
