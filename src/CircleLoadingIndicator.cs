/*
 * Spins the attached Image about its Z axis by speed degrees every physics step, turning clockwise
 * by default.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleLoadingIndicator : MonoBehaviour
{
    private Image loading;
    enum RotationDirection { Left, Right}

    [SerializeField]
    private RotationDirection direction = RotationDirection.Right;

    [SerializeField]
    private int speed = 5;
    // Start is called before the first frame update
    void Start()
    {
        loading = GetComponent<Image>();
    }

    void FixedUpdate()
    {
        // Left gives a positive angle, which is counterclockwise, and Right gives a negative one.
        int mod = (direction == RotationDirection.Left) ? 1 : -1;
        loading.transform.Rotate(0, 0, mod * speed);
    }
}
