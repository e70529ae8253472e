/*
 * Cycles this object's tk2dSprite through the imageName sprites. Each pass through the list takes
 * cycleTime seconds, and the passes repeat for as long as the sprite and a non-empty list exist.
 */
using UnityEngine;
using System.Collections;

public class MissileWingScript : MonoBehaviour
{
    public string[] imageName;
    public float cycleTime = 1f;

    private void Start()
    {
        this.StartCoroutine(this.Animate());
    }

    public IEnumerator Animate()
    {
        tk2dSprite image = this.GetComponent<tk2dSprite>();
        while (image != null && this.imageName != null && this.imageName.Length > 0)
        {
            int i = 0;
            while (i < this.imageName.Length)
            {
                image.SetSprite(this.imageName[i]);
                // Each frame gets an equal share of cycleTime; for example, four names with
                // cycleTime 1 show each frame for 0.25 seconds.
                yield return new WaitForSeconds(this.cycleTime / this.imageName.Length);
                i++;
            }
        }
    }
}
