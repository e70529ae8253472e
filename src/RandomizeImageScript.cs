using UnityEngine;

public class RandomizeImageScript : MonoBehaviour {
	public string[] allImage;
	
	public bool weighted = false;	// Whether the probability of each image is weighted
	public float[] imageWeight;		// bigger = more likely
	
	// Use this for initialization
	void Start () 
	{
		if(allImage.Length > 0)
		{
			string imageName = string.Empty;
			
			if(weighted)
			{
				// Weights must pair one to one with images, otherwise nothing is set.
				if(allImage.Length != imageWeight.Length)
				{
					Debug.LogError("allImage.Length != imageWeight.Length. Please check prefab settings.");
					return;
				}
				
				// Sum of weight
				float sumWeight = 0;
				foreach(float weight in imageWeight) {
					sumWeight += weight;
				}
				
				// Random float
				float randomVal = Random.Range(0, sumWeight);

				for(int i = 0; i < allImage.Length; ++i) 
				{
					// Subtracts weights until the draw is used up; with weights 1 and 3 and a draw
					// of 2, the second image is picked.
					randomVal -= imageWeight[i];
					if(randomVal <= 0) {
						imageName = allImage[i];
						break;
					}
				}
			}
			else {
				// Regular random
				imageName = allImage[Random.Range(0, allImage.Length)];
			}
			
			tk2dSprite spriteComp = GetComponent<tk2dSprite>();
			if(spriteComp != null)
			{
				// If no image was picked, the empty name is still passed here.
				spriteComp.SetSprite(imageName);
			}
		}
	}
}
