using UnityEngine;
public class AndroidInit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Set again every frame by Update as well as here at start.
        Screen.orientation = ScreenOrientation.AutoRotation;
        KindleFireUtilities.FixRotation();
    }

    // Update is called once per frame
    void Update()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;
        KindleFireUtilities.FixRotation();
    }
}
