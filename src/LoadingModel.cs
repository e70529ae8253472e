/*
 * Keeps one persistent loading overlay with a busy spinner across scene loads. At startup, if the
 * scene has no "GameModel" object, it loads "PlayScene" after a short delay. The spinner is
 * counted through ShowBusySpin and StopBusySpin, and a timed display keeps it on until its time
 * runs out even at a count of zero. DoneLoadingGame aligns the overlay with the HUD, then removes
 * the loading visuals shortly after.
 */
using UnityEngine;
using System.Collections;

public class LoadingModel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the instance reads null until then.
	/// </summary>
	private static LoadingModel sharedInstance = null;
	public static LoadingModel instance
	{
		get{ return sharedInstance; }
	}
	
    public GameObject busySpinGO;
	public GameObject loadingGO;
	
	private Transform theTransform;
	private GameState gameState;
	
	private Vector3 hiddenPos = new Vector3(0, 0, 2000);
	private Vector3 shownPos;
	
	private int busySpinCount = 0;
	
	private float currentZOffset = 0f;
	
	private bool isShowingBusySpinForDuration = false;
	bool isLoadingScene = true;
	
	void Awake()
	{
		sharedInstance = this;
		DontDestroyOnLoad(this.gameObject);
		
		theTransform = this.transform;
		theTransform.position = new Vector3(0, 0, -45);
        
        UpdateBusySpin();
		CheckIsLoadingScene();
	}
	
	// Use this for initialization
	void Start ()
	{
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// This flag was set in Awake from whether a "GameModel" object was found.
		if(isLoadingScene){
			StartCoroutine(LoadMainGameSoon());
		}
	}
	
	IEnumerator LoadMainGameSoon(){
		yield return new WaitForSeconds(0.1f);
        Application.LoadLevel("PlayScene");
	}
	
	void CheckIsLoadingScene(){
		bool isTempLoadingScene = false;
		
		GameObject gameModelGO = GameObject.Find("GameModel");
		if(gameModelGO == null){
			isTempLoadingScene = true;
		}
		
		isLoadingScene = isTempLoadingScene;
	}
	
	public void ShowBusySpin(){
        busySpinCount++;
        UpdateBusySpin();
	}
	
	public void StopBusySpin(){
        busySpinCount--;
        UpdateBusySpin();
	}
	
	public void ShowBusySpinForDuration(float iDuration){
		// A second timed request while one is running is ignored, not extended.
		if(isShowingBusySpinForDuration)return;
		isShowingBusySpinForDuration = true;
		
		StartCoroutine(ShowBusySpinForDurationAction(iDuration));
	}
	
	IEnumerator ShowBusySpinForDurationAction(float iDuration){
		busySpinGO.SetActive(true);
		yield return new WaitForSeconds(iDuration);
		
		isShowingBusySpinForDuration = false;
		// Once the timer ends, the spinner stays on only if the count is still above zero.
		UpdateBusySpin();
	}
	
	void UpdateBusySpin(){
        if (busySpinCount > 0) {
			busySpinGO.SetActive(true);
		} else {
			if (!isShowingBusySpinForDuration) {
				busySpinGO.SetActive(false);
			}
		}
	}
	
	public void SetPanelToFrontOfLoadingModel(Transform iPanelTransform){
        // Each call lowers z by 5 more, so with the overlay at z -45 the first panel lands at -54
        // and the second at -59.
        currentZOffset -= 5;
		
		Vector3 newPos = iPanelTransform.position;
		newPos.z = transform.position.z - 4 + currentZOffset;
		iPanelTransform.position = newPos;
	}
	
	void ShowLoadingPanel(bool iShow){
		if(iShow){
			theTransform.position = shownPos;
		}else{
			theTransform.position = hiddenPos;
		}
	}
	
	public void DoneLoadingGame(){
		// This takes the HUD's x and y but keeps its own z, and ShowLoadingPanel later reuses the
		// stored position.
		theTransform.position = new Vector3(HUD.instance.transform.position.x, HUD.instance.transform.position.y, theTransform.position.z);
		shownPos = theTransform.position;
		
		StartCoroutine(HideLoadingModelSoon());
	}
	
	IEnumerator HideLoadingModelSoon(){
		
		yield return new WaitForSeconds(0.1f);
		
		
		Destroy(loadingGO);
        busySpinGO.SetActive(false);
        
		Resources.UnloadUnusedAssets();
	}
}
