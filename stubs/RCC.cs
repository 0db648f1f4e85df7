// Stand-in for the car controller package: the four classes the game calls, with the members it
// calls. No driving physics: the engine is a flag, and the camera and dashboard keep their car.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
	public bool engineRunning;

	public void StartEngine()
	{
		engineRunning = true;
	}

	public void KillEngine()
	{
		engineRunning = false;
	}
}

public class RCC_Settings
{
	static RCC_Settings instance;
	public static RCC_Settings Instance { get { return instance ?? (instance = new RCC_Settings()); } }

	public bool useAccelerometerForSteering;
	public bool useSteeringWheelForSteering;
}

public class RCC_Camera : MonoBehaviour
{
	public GameObject playerCar;

	public void SetPlayerCar(GameObject player)
	{
		playerCar = player;
	}
}

public class RCC_DashboardInputs : MonoBehaviour
{
	public RCC_CarControllerV3 vehicle;

	public void GetVehicle(RCC_CarControllerV3 rcc)
	{
		vehicle = rcc;
	}
}
