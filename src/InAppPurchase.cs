using UnityEngine;

/// <summary>
/// The garage's side of the car choice: CarsIndex is the bus chosen in the menu ("carIndex", the
/// key GamePlay reads), and the garage camera turns about its vertical axis while isCamRotate is on.
/// </summary>
public class InAppPurchase : MonoBehaviour {
	public Transform garageCamera;
	public float camRotateSpeed = 10;
	[HideInInspector]
	public int CarsIndex;
	[HideInInspector]
	public bool isCamRotate = true;

	void Awake()
	{
		CarsIndex = PlayerPrefs.GetInt ("carIndex");
	}

	void Update()
	{
		if (isCamRotate) 
		{
			garageCamera.Rotate (0, camRotateSpeed * Time.deltaTime, 0);
		}
	}
}
