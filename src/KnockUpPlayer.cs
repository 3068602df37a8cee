/*
 * When the in-game finish button is pressed, this sends the object flying. It moves toward
 * negative x, takes its height from the trajectory curve and spins in world space each frame.
 */
using UnityEngine;

public class KnockUpPlayer : MonoBehaviour {
   
    [SerializeField]
    private AnimationCurve trajectory;

    [SerializeField]
    private float speed;
    
    private float startTime;

    private float currentTime;

    public bool knocked;

    [SerializeField]
    private float rotationSpeed = 10f;

    private void OnEnable()
    {
        InGameMenuScreen.OnFinishButtonPress += OnFinishButtonPressed;
    }


    private void OnDisable()
    {
        InGameMenuScreen.OnFinishButtonPress -= OnFinishButtonPressed;

    }

    // Update is called once per frame
    void Update ()
    {
        if(knocked)
        {
            currentTime = Time.time - startTime;
            // x drops by currentTime*speed every frame, so horizontal speed grows with time, while
            // y is set outright from the curve.
            transform.position = new Vector3( transform.position.x - (currentTime * speed) ,
                                                  trajectory.Evaluate(currentTime),
                                                  transform.position.z);

            transform.Rotate(new Vector3(0, 0, transform.position.z - 1),  rotationSpeed * Time.deltaTime, Space.World);

        }
	}



    private void OnFinishButtonPressed()
    {
        startTime = Time.time;
        knocked = true;

    }
}
