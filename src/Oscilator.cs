using UnityEngine;

[DisallowMultipleComponent]
public class Oscilator : MonoBehaviour
{
    [SerializeField] Vector3 movementVector = new Vector3(90f, 0f, 0f);
    [SerializeField] float period = 2f;

    // lets us track the direction object is moving 
    int direction = -1;

    // Floating point numbers are numbers with decimal point
    float movementFactor;
    // we want to record position where our 
    // objects starts - Vector is a class on Unity
    // that stores 3 floating point nums. useful for
    // storing things like position, rotation, scale
    Vector3 startingPos;
    Vector3 currAng;

    // new values for rotation detection
    float pos1, pos2, pos3;

    float cycles;

    // Start is called before the first frame update
    void Start()
    {
        // store starting pos
        startingPos = transform.position;
    }

    void Update()
    {
        // this makes it so that we dont succumb to error: division by zero
        // if period = 0 then cycles = 0
        if (period <= Mathf.Epsilon)
        {
            // With a zero period the factor stays at 1, so the object holds at startingPos plus
            // movementVector.
            cycles = 0;
        }
        else
        {
            // Time.time is number of seconds since play started.
            cycles = Time.time / period;
        }
        // tau is a full circle.
        const float tau = Mathf.PI * 2;

        // gives a value in range from -1 to 1
        float rawCosine = Mathf.Cos(cycles * tau);

        // we want our factor to be some value between 0-1
        // can divide by 2 and add 0.5
        movementFactor = rawCosine / 2f + 0.5f;
        // Rotation is set before the position move, using the factor just computed this frame.
        ManageRotation();

        Vector3 offset = movementVector * movementFactor;
        transform.position = startingPos + offset;
    }

    /// <summary>
    /// Rotation is replaced outright each frame, so any rotation set in the editor is lost.
    /// </summary>
    void ManageRotation()
    {
        // detect sine wave direction

        DetectDirection();

        // check direction;
        if (direction == -1)
        {
            // Facing flips by 180 degrees about Y whenever the swing reverses.
            currAng = new Vector3(0f, -180, 0f);
        }
        else
        {
            currAng = new Vector3(0, 0, 0);
        }
        transform.localRotation = Quaternion.Euler(currAng);
    }

    /// <summary>
    /// Shifts a three-sample window of movementFactor each frame; a peak in the middle sample means
    /// the motion just turned back toward startingPos.
    /// </summary>
    void DetectDirection()
    {
        pos1 = pos2;
        pos2 = pos3;
        pos3 = movementFactor;
        // look for local min max in last 3 movement factor values.. 
        if (pos2 == Mathf.Max(pos1, pos2, pos3))
        {
            // if 2nd position is max then third needs to be less
            direction = -1;
        }
        // if 2nd position is min then third needs to be more
        if (pos2 == Mathf.Min(pos1, pos2, pos3))
        {
            // aka the sine wave changed direction
            direction = 1;
        }
    }
}
