/*
 * Flies the camera with the movement axes and, while the primary button is held after a press that
 * did not land on UI, turns it with mouse movement. Movement speeds up the longer a key stays
 * down. Angles are kept in fields, so each rotation adds to them rather than to read-back Euler
 * values.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraMovement : MonoBehaviour
{
    float yAxisAngle;
    float xAxisAngle;
    float horizontalStep, verticalStep, scale;
    bool startRotate;

    // Start is called before the first frame update
    void Start()
    {
        yAxisAngle = transform.localEulerAngles.y;
        xAxisAngle = transform.localEulerAngles.x;
        horizontalStep = 0.0f;
        verticalStep = 0.0f;
        scale = 10;
    }

    // Update is called once per frame
    void Update()
    {
        moveCamera();
        // A press over a UI element does not start rotation, but releasing the button anywhere
        // stops it.
        if(Input.GetButtonDown("Fire1") && !EventSystem.current.IsPointerOverGameObject())
        {
            startRotate = true;
        }
        if (Input.GetButtonUp("Fire1"))
        {
            startRotate = false;
        }
        if(startRotate)
        {
            rotateCamera();
        }
    }

    private void moveCamera()
    {
        if (Input.GetAxis("Horizontal") != 0.0f || Input.GetAxis("Vertical") != 0.0f)
        {
            horizontalStep = Input.GetAxisRaw("Horizontal") * Time.deltaTime * scale;
            // Multiplying by its own absolute value squares the step but keeps its sign: raw input
            // 1, deltaTime 0.02 and scale 10 give 0.2, which becomes 0.04. scale grows by one each
            // moving frame and resets to 10 once the keys are released.
            horizontalStep *= Mathf.Abs(horizontalStep);
            verticalStep = Input.GetAxisRaw("Vertical") * Time.deltaTime * scale;
            verticalStep *= Mathf.Abs(verticalStep);

            transform.Translate(Vector3.right * horizontalStep);
            transform.Translate(Vector3.forward * verticalStep);
            scale++;
        }
        else
        {
            scale = 10;
        }
    }

    private void rotateCamera()
    {
        yAxisAngle += 2 * Input.GetAxis("Mouse X");
        xAxisAngle -= 2 * Input.GetAxis("Mouse Y");
        transform.localEulerAngles = new Vector3(xAxisAngle, yAxisAngle, 0.0f);
    }
}
