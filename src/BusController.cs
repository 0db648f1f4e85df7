/*
 * Runs the bus's gameplay state each frame and on physics contacts. Update drains the fuel bar
 * while the engine runs; when the bar falls to 0.2 it turns red, points the arrow at the nearer
 * fuel station, and ends the game once the bar is empty. Trigger zones fill a shared loading bar
 * at pick-up and drop-off stops, then start GamePlay's passenger coroutines and the action camera.
 * Other zones refuel the bus while it stays in a station and collect timed and plain checkpoints.
 * isFuelFilling is set on entering a station and cleared on leaving, and it pauses the drain; hard
 * collisions lower the damage bar and fail the level when it empties.
 */
using UnityEngine;
using UnityEngine.UI;

public class BusController : MonoBehaviour
{
    public GameObject door1, door2, dirctionalArrow, LevelUpStars, actionCamera, outOfFuel_pnl, outOfFuelWarrning_pnl, gamage_hint;
    public Transform sitPositionDoor1, sitPositionDoor2, passangerDesPoint1, PassangerDesPoint2, fuelStationPoint1, fuelStationPoint2, charactersParent;

    /// <summary>
    /// Targets the action camera glides toward; actionCamLerpIndex picks one, and both stop
    /// triggers set it to 0.
    /// </summary>
    public Transform[] actionCamLerpPositions;

    [HideInInspector]
    public int actionCamLerpIndex;

    [HideInInspector]
    public bool isBusCamRotate, isLoading, isFuelFilling, isCheckingDistance, isStation1;
    AudioSource audioS;

    /// <summary>
    /// Damage from the latest hard collision, as a fraction of the damage bar.
    /// </summary>
    float damageMultiply;

    public AudioClip busArriveBusStopSound, checkPointCollectSound, ClockCheckPointSound, busHitPassangeSound, fuelFillingSound;

    public Image fuel_bar, damage_bar, fuelCane_img;
    RCC_CarControllerV3 _carControl;
    [HideInInspector]
    public bool outOfFuel;

    // Start is called before the first frame update
    void Start()
    {
        audioS = GetComponent<AudioSource>();
        _carControl = GetComponent<RCC_CarControllerV3>();

        // The bus starts with 40% fuel; draining 1/200 per second, the 0.2 warning comes after
        // about 40 seconds of running.
        fuel_bar.fillAmount = 0.4f;
        fuelCane_img.fillAmount = 0;

        // The engine starts off, so Update drains no fuel until it runs.
        _carControl.KillEngine();
    }

    // Update is called once per frame
    void Update()
    {
        // Once a stop sets this flag, every frame keeps the bus camera off and eases the action
        // camera toward the chosen position while it looks at the active bus.
        if (isBusCamRotate)
        {
            GamePlay.ins.busCamera.SetActive(false);
           actionCamera.SetActive(true);

            actionCamera.transform.LookAt(GamePlay.ins.bus[GamePlay.ins.busIndex].transform.position);
            // Moving deltaTime*0.5 of the remaining gap each frame eases the camera in: at 60 fps
            // that is about 0.8% per frame, slowing as it nears the target.
            actionCamera.transform.position = Vector3.Lerp(actionCamera.transform.position, actionCamLerpPositions[actionCamLerpIndex].position, Time.deltaTime * 0.5f);
        }
        // All three branches need the engine running, fuel not finished and no refuelling; a bar
        // at exactly 0.2 still takes this green branch.
        if (_carControl.engineRunning == true && fuel_bar.fillAmount >= 0.2f && outOfFuel == false && isFuelFilling == false)
        {
            fuel_bar.fillAmount -= Time.deltaTime / 200;
            // Above the warning, so the next low-fuel warning chooses the nearer station again.
            isCheckingDistance = false;

            fuel_bar.GetComponent<Image>().color = Color.green;
        }
        else if(_carControl.engineRunning == true && fuel_bar.fillAmount <= 0.2f && fuel_bar.fillAmount > 0.01f && outOfFuel == false && isFuelFilling == false)
        {
            // Between 0.01 and 0.2 the bar keeps draining in red, about 38 more seconds, while the
            // arrow and warning are shown.
            fuel_bar.GetComponent<Image>().color = Color.red;
            fuel_bar.fillAmount -= Time.deltaTime / 200;
            dirctionalArrow.SetActive(true);
            outOfFuelWarrning_pnl.SetActive(true);

            // The nearer station is chosen once on entering this range, not every frame, so the
            // arrow keeps pointing at the same station as the bus moves.
            if(isCheckingDistance == false)
            {
                isCheckingDistance = true;
                FuelStationDistance();
            }
          
            if(isStation1 == true)
            {
                dirctionalArrow.transform.LookAt(fuelStationPoint1);
            }
            else
            {
                dirctionalArrow.transform.LookAt(fuelStationPoint2);
            }
        }

        else if (_carControl.engineRunning == true && (outOfFuel == false && isFuelFilling == false))
        {
            // Reached when the bar is at or below 0.01; setting outOfFuel and stopping the engine
            // in FuelIsFinished keep this from running twice.
            outOfFuel = true;
            fuel_bar.GetComponent<Image>().color = Color.red;
            fuel_bar.fillAmount = 0;
            FuelIsFinished();
        }
    }
    private void OnTriggerStay(Collider other)
    {
        // OnTriggerStay runs every physics step the bus stays in a zone, so the fills below grow
        // with the time spent there.
        if (other.gameObject.CompareTag("PickPoint"))
        {
            actionCamLerpIndex = 0;
            GamePlay.ins.loadingBar_img.gameObject.SetActive(true);
            // At 0.2 per second the bar reaches 0.99 after about 5 seconds inside the stop.
            GamePlay.ins.loadingBar_img.fillAmount += Time.deltaTime * 0.2f;
            if (GamePlay.ins.loadingBar_img.fillAmount >= 0.99f)
            {
                audioS.PlayOneShot(busArriveBusStopSound);
                // Disabling the stop ends further trigger calls from it, so the pick-up completes
                // once per stop.
                other.gameObject.SetActive(false);
                audioS.PlayOneShot(busArriveBusStopSound, 0.7f);
                GamePlay.ins.loadingBar_img.gameObject.SetActive(false);

                ActionCamRotations();

                // The coroutine runs on this bus component, and the bar is then reset for the next
                // stop.
                StartCoroutine(GamePlay.ins.PickUpPassangers());
                GamePlay.ins.loadingBar_img.fillAmount = 0;
            }
        }
        else if (other.gameObject.CompareTag("DropPoint"))
        {
            actionCamLerpIndex = 0;


            sitPositionDoor1.gameObject.tag = "Untagged";
            sitPositionDoor2.gameObject.tag = "Untagged";

            GamePlay.ins.loadingBar_img.gameObject.SetActive(true);
            GamePlay.ins.loadingBar_img.fillAmount += Time.deltaTime * 0.2f;

            if (GamePlay.ins.loadingBar_img.fillAmount >= 0.99)
            {
                audioS.PlayOneShot(busArriveBusStopSound);

                other.gameObject.SetActive(false);
                audioS.PlayOneShot(busArriveBusStopSound, 0.7f);
                GamePlay.ins.loadingBar_img.gameObject.SetActive(false);

                GamePlay.ins.loadingBar_img.fillAmount = 0;

                // Completes like a pick-up but starts the drop-off coroutine.
                StartCoroutine(GamePlay.ins.DropPassangers());



                ActionCamRotations();
            }
        }

        else if (other.gameObject.CompareTag("StationPoint"))
        {
            // Played once as the bus enters the station, not on every physics step it stays.
            if (isFuelFilling == false)
            {
                audioS.PlayOneShot(fuelFillingSound);
            }
            // While this flag is set, Update's draining branches do not run.
            isFuelFilling = true;
            fuelCane_img.gameObject.SetActive(true);
            dirctionalArrow.SetActive(false);

            // Refuels at 0.05 per second: from 0.2 the warning clears at 0.3 after 2 seconds, and
            // the bar is full after about 16; fillAmount stays within 0 to 1.
            fuel_bar.fillAmount += Time.deltaTime *0.05f;
            fuelCane_img.fillAmount += Time.deltaTime * 0.05f;

            if(fuel_bar.fillAmount >= 0.3f)
            {
                outOfFuelWarrning_pnl.SetActive(false);
                fuel_bar.GetComponent<Image>().color = Color.green;
            }

            if(fuel_bar.fillAmount >= 0.99f)
            {
                  // Once the tank is nearly full, the can image is held at 0 on each step.
                  fuelCane_img.fillAmount = 0;
            }
            
        }
        else if (other.gameObject.CompareTag("CheckPoint"))
        {
            audioS.PlayOneShot(checkPointCollectSound);
            // Disabling the checkpoint stops further stays, so it is collected once.
            other.gameObject.SetActive(false);
            audioS.PlayOneShot(checkPointCollectSound);
            GamePlay.ins.AfterCheckPointCollect();
        }
        else if (other.gameObject.CompareTag("ClockCheckPoint"))
        {
            audioS.PlayOneShot(checkPointCollectSound);
            other.gameObject.SetActive(false);
            audioS.PlayOneShot(ClockCheckPointSound);
            // levelNo counts from 1, so on level 1 this adds 10 to the timer of mission 0.
            GamePlay.ins._Missions[GamePlay.ins.levelNo - 1].myTimer += 10;
            GamePlay.ins.timePlusTXT.SetActive(true);
            GamePlay.ins.AfterCheckPointCollect();
            Invoke("TimePlusClose", 1f);
        }
        else if (other.gameObject.CompareTag("dummyClockCheckPoint"))
        {

            // Adds the same 10 seconds but skips AfterCheckPointCollect.
            audioS.PlayOneShot(ClockCheckPointSound);
            other.gameObject.SetActive(false);
            audioS.PlayOneShot(checkPointCollectSound);
            GamePlay.ins._Missions[GamePlay.ins.levelNo - 1].myTimer += 10;
            GamePlay.ins.timePlusTXT.SetActive(true);

            Invoke("TimePlusClose", 1f);
        }
    }
    void TimePlusClose()
    {
        GamePlay.ins.timePlusTXT.SetActive(false);
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("StationPoint"))
        {
            audioS.Pause();
            // Clearing the flag lets Update drain fuel again.
            isFuelFilling = false;
            fuelCane_img.gameObject.SetActive(false);
            dirctionalArrow.SetActive(true);
        }
    }
    public void ActionCamRotations()
    {
        // Only sets the flag and swaps cameras; Update does the easing each frame from then on.
        isBusCamRotate = true;
        actionCamera.SetActive(true);
        GamePlay.ins.busCamera.SetActive(false);
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Only impacts with relative speed above 10 damage the bus.
        if (collision.relativeVelocity.magnitude > 10)
        {
            audioS.PlayOneShot(busHitPassangeSound);
            gamage_hint.SetActive(true);
            // Enabling CameraShake makes its OnEnable restart the shake from the camera's current
            // local position.
            GamePlay.ins.busCamera.GetComponent<CameraShake>().enabled = true;

            // Each hit removes a hundredth of its speed from the bar: a hit at speed 20 removes 0.2.
            damageMultiply = (collision.relativeVelocity.magnitude / 100);
            damage_bar.fillAmount -= damageMultiply;

            // fillAmount cannot go below 0, so a hit larger than what is left lands here.
            if (damage_bar.fillAmount <= 0)
            {
                StartCoroutine(GamePlay.ins.LevelFail());
            }
        }

        // Scheduled after every collision, soft ones too, to hide the hint and stop the shake 2
        // seconds later.
        Invoke("AfterCollision", 2);
    }
    void AfterCollision()
    {
        gamage_hint.SetActive(false);
        GamePlay.ins.busCamera.GetComponent<CameraShake>().enabled = false;
    }
    public void FuelIsFinished()
    {
        outOfFuel = true;
        // Marks the game over in GamePlay and hides the driving controls.
        GamePlay.ins.gameEnd = true;
        outOfFuelWarrning_pnl.SetActive(false);
        dirctionalArrow.SetActive(false);
        outOfFuel_pnl.SetActive(true);
        GamePlay.ins.busControls.SetActive(false);
        // With engineRunning false, none of Update's fuel branches runs again.
        _carControl.engineRunning = false;
    }
    public void FuelStationDistance()
    {
        float station1Distance = Vector3.Distance(transform.position, fuelStationPoint1.position);

        float station2Distance = Vector3.Distance(transform.position, fuelStationPoint2.position);

        // Ties go to station 2; for example, distances of 50 and 80 choose station 1.
        if (station1Distance < station2Distance)
        {
            isStation1 = true;
        }
        else
        {
            isStation1 = false;
        }
    }
}
