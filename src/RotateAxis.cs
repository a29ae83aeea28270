/*
 * Spins its object every frame about a local axis chosen by name in Awake, at speed degrees per
 * second scaled by frame time.
 */
using UnityEngine;

public class RotateAxis : MonoBehaviour
{
    private Vector3 dir;
    private Transform transf;
    public int speed = 200;
    public string directon = "back";

    void Awake()
    {
        transf = transform;
        // Names are matched exactly and in lowercase. Any other string leaves dir at zero, so the
        // object does not rotate.
        switch (directon)
        {
            case "back":
                dir = Vector3.back;
                break;
            case "forward":
                dir = Vector3.forward;
                break;
            case "down":
                dir = Vector3.down;
                break;
            case "left":
                dir = Vector3.left;
                break;
            case "right":
                dir = Vector3.right;
                break;
            case "up":
                dir = Vector3.up;
                break;
        }
    }

    void Update()
    {
        transf.Rotate(dir * speed * Time.deltaTime);
    }
}
