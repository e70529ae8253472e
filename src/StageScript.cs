using UnityEngine;

/// <summary>
/// Base of every stage: the floor, the side walls and the back wall that keep the boss and the
/// weapons in view. The side walls are kept just outside the edges of the main camera's view, so a
/// wider or narrower screen still shows the whole arena.
/// </summary>
public class StageScript : MonoBehaviour
{
	public GameObject bottomWall;
	public GameObject leftWall;
	public GameObject rightWall;
	public GameObject backWall;
	
	private float fittedHalfWidth = -1.0f;
	
	/// <summary>
	/// The side walls stand this share of the view's half width outside its edges, so what comes
	/// in from just off screen (a missile starts 1.2 half widths to the left) enters the arena.
	/// </summary>
	private const float SIDE_WALL_OUTSET_SHARE = 0.25f;
	
	virtual protected void Awake()
	{
		// Walls left unset in the prefab are found by their usual names.
		if (bottomWall == null)
			bottomWall = FindWall("BottomWall");
		if (leftWall == null)
			leftWall = FindWall("LeftWall");
		if (rightWall == null)
			rightWall = FindWall("RightWall");
		if (backWall == null)
			backWall = FindWall("BackWall");
	}
	
	virtual protected void Start()
	{
		FitSideWallsToCamera();
	}
	
	virtual protected void Update()
	{
		Camera mainCamera = GetMainCamera();
		
		if (mainCamera != null && mainCamera.orthographic)
		{
			float halfWidth = mainCamera.orthographicSize * mainCamera.aspect;
			
			// Refitted only when the view's width changed (screen size or zoom), not while the
			// camera shakes.
			if (!Mathf.Approximately(halfWidth, fittedHalfWidth))
			{
				FitSideWallsToCamera();
			}
		}
	}
	
	/// <summary>
	/// World y of the top of the floor.
	/// </summary>
	public float GetFloorY()
	{
		if (bottomWall == null || bottomWall.collider == null)
			return 0.0f;
		
		return bottomWall.collider.bounds.max.y;
	}
	
	private GameObject FindWall(string iName)
	{
		Transform wallTransform = transform.Find(iName);
		
		if (wallTransform == null)
			return null;
		
		return wallTransform.gameObject;
	}
	
	private Camera GetMainCamera()
	{
		if (PlayScene.instance != null && PlayScene.instance.mainCamera != null)
			return PlayScene.instance.mainCamera;
		
		return Camera.main;
	}
	
	/// <summary>
	/// Puts the inner face of each side wall just outside the matching edge of the view.
	/// </summary>
	private void FitSideWallsToCamera()
	{
		Camera mainCamera = GetMainCamera();
		
		if (mainCamera == null || !mainCamera.orthographic)
			return;
		
		float halfWidth = mainCamera.orthographicSize * mainCamera.aspect;
		float cameraX = mainCamera.transform.position.x;
		
		float wallFaceDistance = halfWidth * (1.0f + SIDE_WALL_OUTSET_SHARE);
		
		PlaceWallFaceAt(leftWall, cameraX - wallFaceDistance, -1.0f);
		PlaceWallFaceAt(rightWall, cameraX + wallFaceDistance, 1.0f);
		
		fittedHalfWidth = halfWidth;
	}
	
	private void PlaceWallFaceAt(GameObject iWall, float iFaceX, float iOutwardSign)
	{
		if (iWall == null || iWall.collider == null)
			return;
		
		Bounds bounds = iWall.collider.bounds;
		float centerOffset = iWall.transform.position.x - bounds.center.x;
		Vector3 position = iWall.transform.position;
		position.x = iFaceX + iOutwardSign * bounds.extents.x + centerOffset;
		iWall.transform.position = position;
	}
}
