/*
 * Lets the player tint the selected car's body material with three RGB sliders and stores the
 * choice in PlayerPrefs. Start reads the car index from the InAppPurchase component on the same
 * object and loads that car's saved colour. Update then writes R, G and B to the material and to
 * PlayerPrefs every frame. Slider changes pause the InAppPurchase camera rotation, which resumes a
 * second after the last change.
 */
using UnityEngine;

public class ChangeColor : MonoBehaviour
{
    [Header("Body:")]
    public Color Paint;
    [Tooltip("Body Material for each car. Ex: first car has first color, and etc...")]
    public Material[] Mat;

    [Header("RGB")]
    [Range(0, 1)]
    public float R;
    [Range(0, 1)]
    public float G;
    [Range(0, 1)]
    public float B;

    [Header("Details")]
    public int CarSelected = 0;
    public int PreviousCarSelected;

    InAppPurchase _inApp;
    void Start()
    {
        _inApp = GetComponent<InAppPurchase>();
        // The index must be set before LoadColor, which reads the saved colour for that car.
        CarSelected = _inApp.CarsIndex;
        LoadColor();
    }
    void Update()
    {
        //Applies the change to the material
        Paint = new Color(R, G, B);
        // Changing the Material asset recolours every renderer that shares it.
        Mat[CarSelected].SetColor("_Color", Paint);


        // Each key joins the car index and the channel; for example, car 2's red is stored under
        // 2RedMat.
        PlayerPrefs.SetFloat(CarSelected + "RedMat", R);
        PlayerPrefs.SetFloat(CarSelected + "GreenMat", G);
        PlayerPrefs.SetFloat(CarSelected + "BlueMat", B);
    }


    public void ConfirmColor()
    {
        Mat[CarSelected].SetColor("_Color", Paint);

        PlayerPrefs.SetFloat(CarSelected + "RedMat", R);
        PlayerPrefs.SetFloat(CarSelected + "GreenMat", G);
        PlayerPrefs.SetFloat(CarSelected + "BlueMat", B);
    }


    public void SetR(float red)
    {
        R = red;
        _inApp.isCamRotate = false;
        // Each slider change pauses the camera rotation and resumes it 1 second after the latest
        // change; the resume an earlier change scheduled is cancelled.
        CancelInvoke("RotateCamera");
        Invoke("RotateCamera", 1);
    }
    public void SetG(float green)
    {
        G = green;
        _inApp.isCamRotate = false;
        CancelInvoke("RotateCamera");
        Invoke("RotateCamera",1);
    }
    public void SetB(float blue)
    {
        B = blue;
        _inApp.isCamRotate = false;
        CancelInvoke("RotateCamera");
        Invoke("RotateCamera", 1);
    }

    void RotateCamera()
    {
        _inApp.isCamRotate = true;
    }
    void LoadColor()
    {
        // With no saved value, a car that was never painted keeps its material's colour.
        Color original = Mat[CarSelected].GetColor("_Color");
        R = PlayerPrefs.GetFloat(CarSelected+"RedMat", original.r);
        G = PlayerPrefs.GetFloat(CarSelected + "GreenMat", original.g);
        B = PlayerPrefs.GetFloat(CarSelected + "BlueMat", original.b);
    }

    public void AgainCamRotate()
    {
        // Resumes rotation at once; a RotateCamera still pending from a slider also only sets it
        // true.
        _inApp.isCamRotate = true;
    }
}
