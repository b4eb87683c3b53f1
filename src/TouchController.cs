using UnityEngine;

public class TouchController : MonoBehaviour
{
    public FixedTouchField _FixedTouchField;
    public CameraLooks _CameraLook;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the touch drag value every frame, so both fields must be assigned.
        _CameraLook.LockAxis = _FixedTouchField.TouchDist;
    }
}
