using UnityEngine;

public class LockedCube : MonoBehaviour
{
    // Distance between two cubes of the carousel.
    public float Spacing = 4f;

    void Start()
    {
        Scale();
    }

    void Update()
    {
        Scale();
    }

    // Twice the size at the camera's centre, down to normal size one cube's spacing away.
    void Scale()
    {
        float _distance = Mathf.Abs(transform.position.x - Camera.main.transform.position.x);
        float _scale = 1f + Mathf.Max(0f, 1f - _distance / Spacing);
        transform.localScale = new Vector3(_scale, _scale, _scale);
    }
}
